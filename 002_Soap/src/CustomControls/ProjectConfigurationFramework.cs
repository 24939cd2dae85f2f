/*
 * Holds two enums for project configuration. The first eleven members of ProjectConfigSettingsType
 * share names and values 0 to 10 with UserMessageSettingsType, so a value in that range casts
 * between the two with the same meaning. Members after that cover project config settings and run
 * up to ViewFilter at 27.
 */
using Newtonsoft.Json.Linq;
using System.Windows;
using Soap;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;


namespace Soap.CustomControls
{
    public enum ProjectConfigSettingsType
    {
        //user message settings
        MirrorFamily = 0,
        EditFamily = 1,
        CopyInPlace = 2,
        DeleteDependents = 3,
        WarningTracking = 4,
        UpgradeSettings = 5,
        OpenCentralFile = 6,
        SaveOnEarlierFileVersion = 7,
        PinProtection = 8,
        PauseGuardian = 9,
        ProjectCentral = 10,

        //project config settings
        ParameterPrompts = 11,
        ViewportSelectionTool = 12,
        /// <summary>
        /// Group has no explicit value but follows 12, so it is 13, which agrees with the explicit
        /// 14 after it.
        /// </summary>
        Group,
        HideElementsInView = 14,
        FamilyLibrary = 15,
        /// <summary>
        /// From here on every member is implicit and counts up from FamilyLibrary's 15: this one is
        /// 16, and ViewFilter ends the list at 27.
        /// </summary>
        AskToRememberOnRenameFamily,
        AutoMergeIncomingDupFamilies,
        PromptForUserDuplicates,
        RunWorkSetAutomatically,

        SetActiveWorkset,
        WorksetManagerTool,
        SuppressPromptOnRenameLevel,
        SuppressPromptOnRenameView,
        SyncManagement,

        FamilyType,
        ViewTemplate,
        ViewFilter
    }

    public enum UserMessageSettingsType
    {
        /// <summary>
        /// Repeats members 0 to 10 of ProjectConfigSettingsType, by both name and value.
        /// </summary>
        MirrorFamily = 0,
        EditFamily = 1,
        CopyInPlace = 2,
        DeleteDependents = 3,
        WarningTracking = 4,
        UpgradeSettings = 5,
        OpenCentralFile = 6,
        SaveOnEarlierFileVersion = 7,
        PinProtection = 8,
        PauseGuardian = 9,
        ProjectCentral = 10
    }
}
