/*
 * Five small enums for project configuration dialogs, each with explicit values from 0 so stored
 * numbers keep their meaning.
 */
namespace Soap.ProjectConfigs
{
    public enum ChangeSelectionAction
    {
        ChangeToSelected = 0,
        KeepExisting = 1,
    }
    public enum ChangeSelectionDialogType
    {
        ForProjectConfig = 0,
        ForMappingConfig = 1,
    }
    public enum OpenDialogForConfigSettingsAction
    {
        OpenSettingConfig = 0,
        OpenProjectSetting = 1,
    }
    public enum ProjectConfigDialogType
    {
        New = 0,
        Rename = 1,
        Duplicate = 2,
    }
    /// <summary>
    /// Holds its own KeepExisting, valued 2 here but 1 in ChangeSelectionAction, so the two cannot
    /// be swapped by number.
    /// </summary>
    public enum UpdateProjectConfigAction
    {
        None = 0,
        UpdateConfig = 1,
        KeepExisting = 2,
    }
}
