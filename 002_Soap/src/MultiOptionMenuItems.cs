/*
 * Lists the pause menu entries; each has a LocalizedDescription key, and the type-level attribute
 * routes display text through the generic enum description type converter.
 */
using System.ComponentModel;

using Soap;
using Soap.Models.Enums;

namespace Soap
{
    [TypeConverter(typeof(Soap.MVVM.Converters.GenericEnumDescriptionTypeConverter))]
    public enum MultiOptionMenuItems
    {
        /// <summary>
        /// PauseMenuTitle is -1, outside the 0 to 6 run of the other members, so
        /// default(MultiOptionMenuItems) is IncomingScanningAndProcessing and not the title.
        /// </summary>
        [LocalizedDescription("PauseMenu_Selections_below_will_be_paused")]
        PauseMenuTitle = -1,

        [LocalizedDescription("PauseMenu_Incoming_Scanning_and_Processing")]
        IncomingScanningAndProcessing = 0,

        [LocalizedDescription("PauseMenu_Messages_and_Prompts")]
        MessagesAndPrompts = 1,

        [LocalizedDescription("PauseMenu_Workset_Manager_Rules")]
        WorksetManagerRules = 2,

        [LocalizedDescription("PauseMenu_Sync_with_Central_Traffic_Control")]
        SyncWithCentralTrafficControl = 3,

        [LocalizedDescription("PauseMenu_Viewport_Automation")]
        ViewportAutomation = 4,

        [LocalizedDescription("Common_File_Registration")]
        FileRegistration = 5,

        [LocalizedDescription("PauseMenu_SyncProperties_Automation")]
        SyncPropertiesAutomation = 6
    }
}
