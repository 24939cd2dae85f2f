namespace Soap.Properties {
    
    
    public partial class Resources {
        
        public static string SpecifiedLightingLoadValues {
            get {
                return ResourceManager.GetString("SpecifiedLightingLoadValues", resourceCulture);
            }
        }
        
        public static string SpotCoordinates {
            get {
                return ResourceManager.GetString("SpotCoordinates", resourceCulture);
            }
        }
        
        public static string SpotElevations {
            get {
                return ResourceManager.GetString("SpotElevations", resourceCulture);
            }
        }
        
        public static string SpotSlopes {
            get {
                return ResourceManager.GetString("SpotSlopes", resourceCulture);
            }
        }
        
        public static string SpotTextLocationType_AboveLeader {
            get {
                return ResourceManager.GetString("SpotTextLocationType_AboveLeader", resourceCulture);
            }
        }
        
        public static string SpotTextLocationType_BelowLeader {
            get {
                return ResourceManager.GetString("SpotTextLocationType_BelowLeader", resourceCulture);
            }
        }
        
        public static string SpotTextLocationType_In_linewithLeader {
            get {
                return ResourceManager.GetString("SpotTextLocationType_In-linewithLeader", resourceCulture);
            }
        }
        
        public static string Standard {
            get {
                return ResourceManager.GetString("Standard", resourceCulture);
            }
        }
        
        public static string StirrupTieAttachmentType_ExteriorFace {
            get {
                return ResourceManager.GetString("StirrupTieAttachmentType_ExteriorFace", resourceCulture);
            }
        }
        
        public static string StirrupTieAttachmentType_InteriorFace {
            get {
                return ResourceManager.GetString("StirrupTieAttachmentType_InteriorFace", resourceCulture);
            }
        }
        
        public static string StructuralColumn_ColumnStyle_SlantedAngleDriven {
            get {
                return ResourceManager.GetString("StructuralColumn_ColumnStyle_SlantedAngleDriven", resourceCulture);
            }
        }
        
        public static string StructuralColumn_ColumnStyle_SlantedEndPointDriven {
            get {
                return ResourceManager.GetString("StructuralColumn_ColumnStyle_SlantedEndPointDriven", resourceCulture);
            }
        }
        
        public static string StructuralColumn_ColumnStyle_Vertical {
            get {
                return ResourceManager.GetString("StructuralColumn_ColumnStyle_Vertical", resourceCulture);
            }
        }
        
        public static string StructuralConnectionCodeCheckingStatus_CheckingFailed {
            get {
                return ResourceManager.GetString("StructuralConnectionCodeCheckingStatus_CheckingFailed", resourceCulture);
            }
        }
        
        public static string StructuralConnectionCodeCheckingStatus_NotCalculated {
            get {
                return ResourceManager.GetString("StructuralConnectionCodeCheckingStatus_NotCalculated", resourceCulture);
            }
        }
        
        public static string StructuralConnectionCodeCheckingStatus_OkChecked {
            get {
                return ResourceManager.GetString("StructuralConnectionCodeCheckingStatus_OkChecked", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Chord {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Chord", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_KickerBracing {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_KickerBracing", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Other {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Other", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_PlanBracing {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_PlanBracing", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Primary {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Primary", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Secondary {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Secondary", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Tertiary {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Tertiary", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_VerticalBracing {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_VerticalBracing", resourceCulture);
            }
        }
        
        public static string StructuralFramingStructuralUsage_Web {
            get {
                return ResourceManager.GetString("StructuralFramingStructuralUsage_Web", resourceCulture);
            }
        }
        
        public static string StructuralRebar {
            get {
                return ResourceManager.GetString("StructuralRebar", resourceCulture);
            }
        }
        
        public static string StructuralRole_Beam {
            get {
                return ResourceManager.GetString("StructuralRole_Beam", resourceCulture);
            }
        }
        
        public static string StructuralRole_Column {
            get {
                return ResourceManager.GetString("StructuralRole_Column", resourceCulture);
            }
        }
        
        public static string StructuralRole_Floor {
            get {
                return ResourceManager.GetString("StructuralRole_Floor", resourceCulture);
            }
        }
        
        public static string StructuralRole_Member {
            get {
                return ResourceManager.GetString("StructuralRole_Member", resourceCulture);
            }
        }
        
        public static string StructuralRole_Panel {
            get {
                return ResourceManager.GetString("StructuralRole_Panel", resourceCulture);
            }
        }
        
        public static string StructuralRole_Primary {
            get {
                return ResourceManager.GetString("StructuralRole_Primary", resourceCulture);
            }
        }
        
        public static string StructuralRole_Wall {
            get {
                return ResourceManager.GetString("StructuralRole_Wall", resourceCulture);
            }
        }
        
        public static string StructuralWallUsage_Bearing {
            get {
                return ResourceManager.GetString("StructuralWallUsage_Bearing", resourceCulture);
            }
        }
        
        public static string StructuralWallUsage_Combined {
            get {
                return ResourceManager.GetString("StructuralWallUsage_Combined", resourceCulture);
            }
        }
        
        public static string StructuralWallUsage_NonBearing {
            get {
                return ResourceManager.GetString("StructuralWallUsage_NonBearing", resourceCulture);
            }
        }
        
        public static string StructuralWallUsage_Shear {
            get {
                return ResourceManager.GetString("StructuralWallUsage_Shear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap substraction16 {
            get {
                object obj = ResourceManager.GetObject("substraction16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap substractionDisabled16 {
            get {
                object obj = ResourceManager.GetObject("substractionDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Suggestion_Rule_MapSimilarEntitiesToOne_MessageTemplate {
            get {
                return ResourceManager.GetString("Suggestion_Rule_MapSimilarEntitiesToOne_MessageTemplate", resourceCulture);
            }
        }
        
        public static string Suggestion_Rule_MapSimilarEntitiesToOne_Title {
            get {
                return ResourceManager.GetString("Suggestion_Rule_MapSimilarEntitiesToOne_Title", resourceCulture);
            }
        }
        
        public static string Suggestion_Rule_RemoveUnusedRenameEntities_MessageTemplate {
            get {
                return ResourceManager.GetString("Suggestion_Rule_RemoveUnusedRenameEntities_MessageTemplate", resourceCulture);
            }
        }
        
        public static string Suggestion_Rule_RemoveUnusedRenameEntities_Title {
            get {
                return ResourceManager.GetString("Suggestion_Rule_RemoveUnusedRenameEntities_Title", resourceCulture);
            }
        }
        
        public static string Suggestion_View_ApplyAndContinue {
            get {
                return ResourceManager.GetString("Suggestion_View_ApplyAndContinue", resourceCulture);
            }
        }
        
        public static string Suggestion_View_SkipThisSuggestion {
            get {
                return ResourceManager.GetString("Suggestion_View_SkipThisSuggestion", resourceCulture);
            }
        }
        
        public static string Suggestion_View_Title {
            get {
                return ResourceManager.GetString("Suggestion_View_Title", resourceCulture);
            }
        }
        
        public static string SymbolLocation_AfterValue {
            get {
                return ResourceManager.GetString("SymbolLocation_AfterValue", resourceCulture);
            }
        }
        
        public static string SymbolLocation_BeforeValue {
            get {
                return ResourceManager.GetString("SymbolLocation_BeforeValue", resourceCulture);
            }
        }
        
        public static string SymbolLocation_None {
            get {
                return ResourceManager.GetString("SymbolLocation_None", resourceCulture);
            }
        }
        
        public static string Sync_AssociatedFillPatternUploadNotSupported {
            get {
                return ResourceManager.GetString("Sync_AssociatedFillPatternUploadNotSupported", resourceCulture);
            }
        }
        
        public static string Sync_CannotDownloadModelfillPatternToFamily {
            get {
                return ResourceManager.GetString("Sync_CannotDownloadModelfillPatternToFamily", resourceCulture);
            }
        }
        
        public static string Sync_FillPatternUploadNotSupported {
            get {
                return ResourceManager.GetString("Sync_FillPatternUploadNotSupported", resourceCulture);
            }
        }
        
        public static string SyncAction_Fixsyncrelationship {
            get {
                return ResourceManager.GetString("SyncAction_Fixsyncrelationship", resourceCulture);
            }
        }
        
        public static string SyncAction_Keepsynchronized {
            get {
                return ResourceManager.GetString("SyncAction_Keepsynchronized", resourceCulture);
            }
        }
        
        public static string SyncAction_Makethesethesame {
            get {
                return ResourceManager.GetString("SyncAction_Makethesethesame", resourceCulture);
            }
        }
        
        public static string SyncAction_Removesyncrelationship {
            get {
                return ResourceManager.GetString("SyncAction_Removesyncrelationship", resourceCulture);
            }
        }
        
        public static string SyncAction_Synctoadifferentproperty {
            get {
                return ResourceManager.GetString("SyncAction_Synctoadifferentproperty", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Add_to_queue {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Add_to_queue", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_AfterSyncSettingsText {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_AfterSyncSettingsText", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_AutomaticallyCancelIn {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_AutomaticallyCancelIn", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_AutomaticallySnoozeIn {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_AutomaticallySnoozeIn", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_AutomaticallySynchronizeIn {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_AutomaticallySynchronizeIn", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Borrowed_Elements {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Borrowed_Elements", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Clear_user_from_queue {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Clear_user_from_queue", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_CommandMessage {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_CommandMessage", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Comment {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Comment", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Compact_Central_Model_slow {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Compact_Central_Model_slow", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Family_Worksets {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Family_Worksets", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_InvalidPassword {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_InvalidPassword", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_LetNextUserSync {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_LetNextUserSync", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_MultipleUsersCurrentlySynchronizing {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_MultipleUsersCurrentlySynchronizing", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Password {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Password", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Project_Standard_Worksets {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Project_Standard_Worksets", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_ReservePlaceInQueue {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_ReservePlaceInQueue", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Save_Local_File_before_and_after_sync_with_central {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Save_Local_File_before_and_after_sync_with_central", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Snooze {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Snooze", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Snooze5Minutes {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Snooze5Minutes", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_SnoozePwd {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_SnoozePwd", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_SyncConflictwithUser {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_SyncConflictwithUser", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_SynchronizeWithCentral {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_SynchronizeWithCentral", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_SyncReminder {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_SyncReminder", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_SyncReminderProject {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_SyncReminderProject", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_TheQueueIsNowFree {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_TheQueueIsNowFree", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_TheSyncAppearsToBeBlocked {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_TheSyncAppearsToBeBlocked", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_TheUserHasBeenSyncingFor {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_TheUserHasBeenSyncingFor", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_Title {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_Title", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_User_created_Worksets {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_User_created_Worksets", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_UserCurrentlySynchronizing {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_UserCurrentlySynchronizing", resourceCulture);
            }
        }
        
        public static string SyncAndModifySettingsView_View_Worksets {
            get {
                return ResourceManager.GetString("SyncAndModifySettingsView_View_Worksets", resourceCulture);
            }
        }
        
        public static string SyncDifference_Edit {
            get {
                return ResourceManager.GetString("SyncDifference_Edit", resourceCulture);
            }
        }
        
        public static string SyncDifference_Rename {
            get {
                return ResourceManager.GetString("SyncDifference_Rename", resourceCulture);
            }
        }
        
        public static string SyncDifference_RenameAndEdit {
            get {
                return ResourceManager.GetString("SyncDifference_RenameAndEdit", resourceCulture);
            }
        }
        
        public static string SyncDifferenceResolution_Caption {
            get {
                return ResourceManager.GetString("SyncDifferenceResolution_Caption", resourceCulture);
            }
        }
        
        public static string SyncDifferenceResolution_Title {
            get {
                return ResourceManager.GetString("SyncDifferenceResolution_Title", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_AngularDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_AngularDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_Arrowhead_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_Arrowhead_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_DiameterDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_DiameterDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_FillPattern_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_FillPattern_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_LinearDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_LinearDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_LinePattern_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_LinePattern_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_LineStyle_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_LineStyle_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_RadialDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_RadialDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_SpotCoordinateDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_SpotCoordinateDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_SpotElevationDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_SpotElevationDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_SpotSlopeDimension_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_SpotSlopeDimension_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncExistingPropertyView_ViewFilter_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SyncExistingPropertyView_ViewFilter_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Automatically_synchronize_caption {
            get {
                return ResourceManager.GetString("SyncMonitor_Automatically_synchronize_caption", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Average_Sync_Time {
            get {
                return ResourceManager.GetString("SyncMonitor_Average_Sync_Time", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Average_Time_Between_Syncs {
            get {
                return ResourceManager.GetString("SyncMonitor_Average_Time_Between_Syncs", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Cancel_the_place_reserved {
            get {
                return ResourceManager.GetString("SyncMonitor_Cancel_the_place_reserved", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Enable_the_Compact_model_option {
            get {
                return ResourceManager.GetString("SyncMonitor_Enable_the_Compact_model_option", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Last_Sync_Open {
            get {
                return ResourceManager.GetString("SyncMonitor_Last_Sync_Open", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Next_Reminder_Status {
            get {
                return ResourceManager.GetString("SyncMonitor_Next_Reminder_Status", resourceCulture);
            }
        }
        
        public static string SyncMonitor_option_to_add_themselves_to_a_queue {
            get {
                return ResourceManager.GetString("SyncMonitor_option_to_add_themselves_to_a_queue", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Prevent_users_from_snoozing {
            get {
                return ResourceManager.GetString("SyncMonitor_Prevent_users_from_snoozing", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Remind_users_to_synchronize {
            get {
                return ResourceManager.GetString("SyncMonitor_Remind_users_to_synchronize", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Reminders_and_queue_prompts_will_time_out_every {
            get {
                return ResourceManager.GetString("SyncMonitor_Reminders_and_queue_prompts_will_time_out_every", resourceCulture);
            }
        }
        
        public static string SyncMonitor_RemindToSync {
            get {
                return ResourceManager.GetString("SyncMonitor_RemindToSync", resourceCulture);
            }
        }
        
        public static string SyncMonitor_Set_user_as_next_to_sync {
            get {
                return ResourceManager.GetString("SyncMonitor_Set_user_as_next_to_sync", resourceCulture);
            }
        }
        
        public static string SyncMonitor_syncs {
            get {
                return ResourceManager.GetString("SyncMonitor_syncs", resourceCulture);
            }
        }
        
        public static string SyncMonitor_SyncWarning {
            get {
                return ResourceManager.GetString("SyncMonitor_SyncWarning", resourceCulture);
            }
        }
        
        public static string SyncMonitor_then {
            get {
                return ResourceManager.GetString("SyncMonitor_then", resourceCulture);
            }
        }
        
        public static string SyncMonitor_then_repeat_every {
            get {
                return ResourceManager.GetString("SyncMonitor_then_repeat_every", resourceCulture);
            }
        }
        
        public static string SyncMonitorInteractionSettingsView_Sync_Conflict_Protection_Mode_Info_Caption {
            get {
                return ResourceManager.GetString("SyncMonitorInteractionSettingsView_Sync_Conflict_Protection_Mode_Info_Caption", resourceCulture);
            }
        }
        
        public static string SyncMonitorView_SignedOut {
            get {
                return ResourceManager.GetString("SyncMonitorView_SignedOut", resourceCulture);
            }
        }
        
        public static string SyncPropertiesView_Download_All_Remaining {
            get {
                return ResourceManager.GetString("SyncPropertiesView_Download_All_Remaining", resourceCulture);
            }
        }
        
        public static string SyncPropertiesView_Upload_All_Remaining {
            get {
                return ResourceManager.GetString("SyncPropertiesView_Upload_All_Remaining", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InCloud {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InCloud", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InCloudBroken {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InCloudBroken", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InCloudSync {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InCloudSync", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InProject {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InProject", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InProjectBroken {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InProjectBroken", resourceCulture);
            }
        }
        
        public static string SyncStatusButton_Tooltip_InProjectSync {
            get {
                return ResourceManager.GetString("SyncStatusButton_Tooltip_InProjectSync", resourceCulture);
            }
        }
        
        public static string SyncToExistingProperty_Choose_a_property_to_sync_with {
            get {
                return ResourceManager.GetString("SyncToExistingProperty_Choose_a_property_to_sync_with", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Continue_until_Available {
            get {
                return ResourceManager.GetString("SyncTraffic_Continue_until_Available", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Snooze_Fifteen_Minutes {
            get {
                return ResourceManager.GetString("SyncTraffic_Snooze_Fifteen_Minutes", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Snooze_Five_Minutes {
            get {
                return ResourceManager.GetString("SyncTraffic_Snooze_Five_Minutes", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Snooze_One_Hour {
            get {
                return ResourceManager.GetString("SyncTraffic_Snooze_One_Hour", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Snooze_Thirty_Minutes {
            get {
                return ResourceManager.GetString("SyncTraffic_Snooze_Thirty_Minutes", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Snooze_Two_Hours {
            get {
                return ResourceManager.GetString("SyncTraffic_Snooze_Two_Hours", resourceCulture);
            }
        }
        
        public static string SyncTraffic_Sync_with_Revit {
            get {
                return ResourceManager.GetString("SyncTraffic_Sync_with_Revit", resourceCulture);
            }
        }
        
        public static string SyncTrafficControl_PreApprovalReceived_UserSeemsBusy {
            get {
                return ResourceManager.GetString("SyncTrafficControl_PreApprovalReceived_UserSeemsBusy", resourceCulture);
            }
        }
        
        public static string SystemFamily_AssembledStair {
            get {
                return ResourceManager.GetString("SystemFamily_AssembledStair", resourceCulture);
            }
        }
        
        public static string SystemFamily_BasicCeiling {
            get {
                return ResourceManager.GetString("SystemFamily_BasicCeiling", resourceCulture);
            }
        }
        
        public static string SystemFamily_BasicRoof {
            get {
                return ResourceManager.GetString("SystemFamily_BasicRoof", resourceCulture);
            }
        }
        
        public static string SystemFamily_BasicWall {
            get {
                return ResourceManager.GetString("SystemFamily_BasicWall", resourceCulture);
            }
        }
        
        public static string SystemFamily_CableTraywithFittings {
            get {
                return ResourceManager.GetString("SystemFamily_CableTraywithFittings", resourceCulture);
            }
        }
        
        public static string SystemFamily_CableTraywithoutFittings {
            get {
                return ResourceManager.GetString("SystemFamily_CableTraywithoutFittings", resourceCulture);
            }
        }
        
        public static string SystemFamily_Cast_In_PlaceStair {
            get {
                return ResourceManager.GetString("SystemFamily_Cast-In-PlaceStair", resourceCulture);
            }
        }
        
        public static string SystemFamily_CircularMullion {
            get {
                return ResourceManager.GetString("SystemFamily_CircularMullion", resourceCulture);
            }
        }
        
        public static string SystemFamily_CompoundCeiling {
            get {
                return ResourceManager.GetString("SystemFamily_CompoundCeiling", resourceCulture);
            }
        }
        
        public static string SystemFamily_ConduitwithFittings {
            get {
                return ResourceManager.GetString("SystemFamily_ConduitwithFittings", resourceCulture);
            }
        }
        
        public static string SystemFamily_ConduitwithoutFittings {
            get {
                return ResourceManager.GetString("SystemFamily_ConduitwithoutFittings", resourceCulture);
            }
        }
        
        public static string SystemFamily_CurtainWall {
            get {
                return ResourceManager.GetString("SystemFamily_CurtainWall", resourceCulture);
            }
        }
        
        public static string SystemFamily_Floor {
            get {
                return ResourceManager.GetString("SystemFamily_Floor", resourceCulture);
            }
        }
        
        public static string SystemFamily_LCornerMullion {
            get {
                return ResourceManager.GetString("SystemFamily_LCornerMullion", resourceCulture);
            }
        }
        
        public static string SystemFamily_OvalDuct {
            get {
                return ResourceManager.GetString("SystemFamily_OvalDuct", resourceCulture);
            }
        }
        
        public static string SystemFamily_PipeTypes {
            get {
                return ResourceManager.GetString("SystemFamily_PipeTypes", resourceCulture);
            }
        }
        
        public static string SystemFamily_PrecastStair {
            get {
                return ResourceManager.GetString("SystemFamily_PrecastStair", resourceCulture);
            }
        }
        
        public static string SystemFamily_QuadCornerMullion {
            get {
                return ResourceManager.GetString("SystemFamily_QuadCornerMullion", resourceCulture);
            }
        }
        
        public static string SystemFamily_Railing {
            get {
                return ResourceManager.GetString("SystemFamily_Railing", resourceCulture);
            }
        }
        
        public static string SystemFamily_Ramp {
            get {
                return ResourceManager.GetString("SystemFamily_Ramp", resourceCulture);
            }
        }
        
        public static string SystemFamily_RectangularDuct {
            get {
                return ResourceManager.GetString("SystemFamily_RectangularDuct", resourceCulture);
            }
        }
        
        public static string SystemFamily_RectangularMullion {
            get {
                return ResourceManager.GetString("SystemFamily_RectangularMullion", resourceCulture);
            }
        }
        
        public static string SystemFamily_RoundDuct {
            get {
                return ResourceManager.GetString("SystemFamily_RoundDuct", resourceCulture);
            }
        }
        
        public static string SystemFamily_SlopedGlazing {
            get {
                return ResourceManager.GetString("SystemFamily_SlopedGlazing", resourceCulture);
            }
        }
        
        public static string SystemFamily_Stair {
            get {
                return ResourceManager.GetString("SystemFamily_Stair", resourceCulture);
            }
        }
        
        public static string SystemFamily_TrapezoidCornerMullion {
            get {
                return ResourceManager.GetString("SystemFamily_TrapezoidCornerMullion", resourceCulture);
            }
        }
        
        public static string SystemFamily_VCornerMullion {
            get {
                return ResourceManager.GetString("SystemFamily_VCornerMullion", resourceCulture);
            }
        }
        
        public static string SystemFamilyParameters {
            get {
                return ResourceManager.GetString("SystemFamilyParameters", resourceCulture);
            }
        }
        
        public static string SystemFamilyTypesCompareView_Title {
            get {
                return ResourceManager.GetString("SystemFamilyTypesCompareView_Title", resourceCulture);
            }
        }
        
        public static string SystemFamilyTypeView_SwitchButton_Content {
            get {
                return ResourceManager.GetString("SystemFamilyTypeView_SwitchButton_Content", resourceCulture);
            }
        }
        
        public static string TagLabel {
            get {
                return ResourceManager.GetString("TagLabel", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextBackgroundType_Opaque {
            get {
                return ResourceManager.GetString("TextBackgroundType_Opaque", resourceCulture);
            }
        }
    }
}
