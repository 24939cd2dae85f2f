/*
 * Holds the outcomes of a mapping prompt and the actions offered for a property sync, each with
 * explicit values starting at zero.
 */
namespace Soap.GuardianProperties.TaskDialogs
{
    public enum MappingPromptAction
    {
        None = 0,
        ProcessMapping = 1,
        CloseAndSaveRules = 2,
        SaveMappingRulesLater = 3,
        CloseWithoutSaving = 4,
        Cancel = 5
    }

    public enum SyncAction
    {
        SyncToDifferent = 0,
        RemoveRelation = 1,
        FixSync = 2,
        DownloadOnly = 3,
        DownloadAndSync = 4,
        UploadOnly = 5,
        UploadAndSync = 6,
        KeepSync = 7,
        MakeSame = 8
    }
}
