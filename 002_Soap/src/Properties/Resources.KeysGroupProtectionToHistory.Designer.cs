namespace Soap.Properties {
    public partial class Resources {
        
        public static string GroupProtectionSettingsView_Info_Tooltip {
            get {
                return ResourceManager.GetString("GroupProtectionSettingsView_Info_Tooltip", resourceCulture);
            }
        }
        
        public static string GroupProtectionSettingView_Caption {
            get {
                return ResourceManager.GetString("GroupProtectionSettingView_Caption", resourceCulture);
            }
        }
        
        public static string GroupProtectionSettingView_Title {
            get {
                return ResourceManager.GetString("GroupProtectionSettingView_Title", resourceCulture);
            }
        }
        
        public static string Guardian {
            get {
                return ResourceManager.GetString("Guardian", resourceCulture);
            }
        }
        
        public static string Guardian_Scanning_ScanningFamilies {
            get {
                return ResourceManager.GetString("Guardian_Scanning_ScanningFamilies", resourceCulture);
            }
        }
        
        public static string Guardian_Scanning_TakingMoreTime {
            get {
                return ResourceManager.GetString("Guardian_Scanning_TakingMoreTime", resourceCulture);
            }
        }
        
        public static string Guardian_SyncTM {
            get {
                return ResourceManager.GetString("Guardian_SyncTM", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_CleanupAssets {
            get {
                return ResourceManager.GetString("Guardian_Transaction_CleanupAssets", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_CleanupElements {
            get {
                return ResourceManager.GetString("Guardian_Transaction_CleanupElements", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_CleanupFamily {
            get {
                return ResourceManager.GetString("Guardian_Transaction_CleanupFamily", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_CloudSync {
            get {
                return ResourceManager.GetString("Guardian_Transaction_CloudSync", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_FillPatterns {
            get {
                return ResourceManager.GetString("Guardian_Transaction_FillPatterns", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_GuardianFillPatterns {
            get {
                return ResourceManager.GetString("Guardian_Transaction_GuardianFillPatterns", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_GuardianLinePatterns {
            get {
                return ResourceManager.GetString("Guardian_Transaction_GuardianLinePatterns", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_GuardianLineStyles {
            get {
                return ResourceManager.GetString("Guardian_Transaction_GuardianLineStyles", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_GuardianSystemFamilyType {
            get {
                return ResourceManager.GetString("Guardian_Transaction_GuardianSystemFamilyType", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_GuardianViewFilters {
            get {
                return ResourceManager.GetString("Guardian_Transaction_GuardianViewFilters", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_LinePattern {
            get {
                return ResourceManager.GetString("Guardian_Transaction_LinePattern", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_LineStyles {
            get {
                return ResourceManager.GetString("Guardian_Transaction_LineStyles", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_ModifyTypeAttributes {
            get {
                return ResourceManager.GetString("Guardian_Transaction_ModifyTypeAttributes", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_PinProtection {
            get {
                return ResourceManager.GetString("Guardian_Transaction_PinProtection", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_ProcessingMappings {
            get {
                return ResourceManager.GetString("Guardian_Transaction_ProcessingMappings", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_ReloadFamily {
            get {
                return ResourceManager.GetString("Guardian_Transaction_ReloadFamily", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_RenameFamily {
            get {
                return ResourceManager.GetString("Guardian_Transaction_RenameFamily", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_SettingupCookie {
            get {
                return ResourceManager.GetString("Guardian_Transaction_SettingupCookie", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_SharedParameters {
            get {
                return ResourceManager.GetString("Guardian_Transaction_SharedParameters", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_SystemFamilyTypes {
            get {
                return ResourceManager.GetString("Guardian_Transaction_SystemFamilyTypes", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_UndoRenameFamily {
            get {
                return ResourceManager.GetString("Guardian_Transaction_UndoRenameFamily", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_UnregisterGuardian {
            get {
                return ResourceManager.GetString("Guardian_Transaction_UnregisterGuardian", resourceCulture);
            }
        }
        
        public static string Guardian_Transaction_ViewFilters {
            get {
                return ResourceManager.GetString("Guardian_Transaction_ViewFilters", resourceCulture);
            }
        }
        
        public static string Guardian_TransactionGroup_Cleanup {
            get {
                return ResourceManager.GetString("Guardian_TransactionGroup_Cleanup", resourceCulture);
            }
        }
        
        public static string Guardian_TransactionGroup_ReadingFamilyDetails {
            get {
                return ResourceManager.GetString("Guardian_TransactionGroup_ReadingFamilyDetails", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtection_No_Allow_Users_To_Unpin {
            get {
                return ResourceManager.GetString("GuardianElementPinProtection_No_Allow_Users_To_Unpin", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_AllowToUnpin_Button {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_AllowToUnpin_Button", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_PinProtectionMessage_Plural {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_PinProtectionMessage_Plural", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_PinProtectionMessage_Singular {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_PinProtectionMessage_Singular", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_Subtitle {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_Subtitle", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_Title {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_Title", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_WarnToUnpin_Button {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_WarnToUnpin_Button", resourceCulture);
            }
        }
        
        public static string GuardianElementPinProtectionView_Yes_Protect_This_Elements {
            get {
                return ResourceManager.GetString("GuardianElementPinProtectionView_Yes_Protect_This_Elements", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_CopyErrorDetails_Button {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_CopyErrorDetails_Button", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_EmailAddressTextbox_Watermark_Text {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_EmailAddressTextbox_Watermark_Text", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_SendAnEmail_Textblock {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_SendAnEmail_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_ShowDetails_Expander {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_ShowDetails_Expander", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_Submit_Button {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_Submit_Button", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_Title {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_Title", resourceCulture);
            }
        }
        
        public static string GuardianExceptionDialogView_WatermarkTextbox_Info_Textblock {
            get {
                return ResourceManager.GetString("GuardianExceptionDialogView_WatermarkTextbox_Info_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianFamilyProtection_TransactionName {
            get {
                return ResourceManager.GetString("GuardianFamilyProtection_TransactionName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_BindLink {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_BindLink", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_CopyInPlaceFamily {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_CopyInPlaceFamily", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_CreateGroup {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_CreateGroup", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_EditFamily {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_EditFamily", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_ExplodeCAD {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_ExplodeCAD", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_FamilyFromNonApprovedLocation {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_FamilyFromNonApprovedLocation", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_FamilyMirrorProtection {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_FamilyMirrorProtection", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_ImportCAD {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_ImportCAD", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_LinkRevit {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_LinkRevit", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_ModelInPlace {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_ModelInPlace", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_PurgeUnused {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_PurgeUnused", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_TPS {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_TPS", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_Unpin {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_Unpin", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandMessage_Unpin_Singular {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandMessage_Unpin_Singular", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_BindLink {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_BindLink", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_CreateGroup {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_CreateGroup", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_ExplodeCAD {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_ExplodeCAD", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_ImportCAD {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_ImportCAD", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_LinkRevit {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_LinkRevit", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_ModelInPlace {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_ModelInPlace", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_PurgeUnused {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_PurgeUnused", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_TPS {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_TPS", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommandName_Unpin {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommandName_Unpin", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Comment_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Comment_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommentOptional_Watermark_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommentOptional_Watermark_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_CommentRequired_Watermark_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_CommentRequired_Watermark_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_DeleteDependents_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionView_DeleteDependents_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_InvalidUrl_Message {
            get {
                return ResourceManager.GetString("GuardianInterventionView_InvalidUrl_Message", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_InvalidUrl_Message_Title {
            get {
                return ResourceManager.GetString("GuardianInterventionView_InvalidUrl_Message_Title", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Message_Every3Days {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Message_Every3Days", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Message_Every7Days {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Message_Every7Days", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Message_Everytime {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Message_Everytime", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Message_OncePerSession {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Message_OncePerSession", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_MessageFromAdminLabel {
            get {
                return ResourceManager.GetString("GuardianInterventionView_MessageFromAdminLabel", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Password_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Password_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_RemindMe_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_RemindMe_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Required_Watermark_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Required_Watermark_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Showme_Textblock {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Showme_Textblock", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_Title {
            get {
                return ResourceManager.GetString("GuardianInterventionView_Title", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_UserSnoozePreferences_Everytime {
            get {
                return ResourceManager.GetString("GuardianInterventionView_UserSnoozePreferences_Everytime", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_UserSnoozePreferences_In3Days {
            get {
                return ResourceManager.GetString("GuardianInterventionView_UserSnoozePreferences_In3Days", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_UserSnoozePreferences_In7Days {
            get {
                return ResourceManager.GetString("GuardianInterventionView_UserSnoozePreferences_In7Days", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_UserSnoozePreferences_Never {
            get {
                return ResourceManager.GetString("GuardianInterventionView_UserSnoozePreferences_Never", resourceCulture);
            }
        }
        
        public static string GuardianInterventionView_UserSnoozePreferences_NextSession {
            get {
                return ResourceManager.GetString("GuardianInterventionView_UserSnoozePreferences_NextSession", resourceCulture);
            }
        }
        
        public static string GuardianInterventionViewModel_Copy_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionViewModel_Copy_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionViewModel_EditFamily_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionViewModel_EditFamily_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionViewModel_FamilyLibSettings_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionViewModel_FamilyLibSettings_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionViewModel_MirrorDrawAxis_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionViewModel_MirrorDrawAxis_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianInterventionViewModel_MirrorPickAxis_CommandName {
            get {
                return ResourceManager.GetString("GuardianInterventionViewModel_MirrorPickAxis_CommandName", resourceCulture);
            }
        }
        
        public static string GuardianMirrorProtection_TransactionName {
            get {
                return ResourceManager.GetString("GuardianMirrorProtection_TransactionName", resourceCulture);
            }
        }
        
        public static string GuardianPinProtection_Email_DialogInfo_Monitor {
            get {
                return ResourceManager.GetString("GuardianPinProtection_Email_DialogInfo_Monitor", resourceCulture);
            }
        }
        
        public static string GuardianPinProtection_Email_DialogInfo_Password {
            get {
                return ResourceManager.GetString("GuardianPinProtection_Email_DialogInfo_Password", resourceCulture);
            }
        }
        
        public static string GuardianPinProtection_Email_DialogInfo_Warning {
            get {
                return ResourceManager.GetString("GuardianPinProtection_Email_DialogInfo_Warning", resourceCulture);
            }
        }
        
        public static string GuardianProgressView_CancellationRequested {
            get {
                return ResourceManager.GetString("GuardianProgressView_CancellationRequested", resourceCulture);
            }
        }
        
        public static string GuardianProgressView_Processcancelled {
            get {
                return ResourceManager.GetString("GuardianProgressView_Processcancelled", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Automatically_setting_sync_relationships {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Automatically_setting_sync_relationships", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Cleaning_up_families {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Cleaning_up_families", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Cleaning_up_nested_shared_families {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Cleaning_up_nested_shared_families", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Finalizing_changes {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Finalizing_changes", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Gathering_data {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Gathering_data", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_active_document {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_active_document", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_families {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_families", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Loading_Changes {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Loading_Changes", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Preparing_for_family_cleanup_mappings {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Preparing_for_family_cleanup_mappings", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Preparing_for_related_mappings {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Preparing_for_related_mappings", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Renaming_families {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Renaming_families", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Renaming_project_properties {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Renaming_project_properties", resourceCulture);
            }
        }
        
        public static string GuardianProjectProcessingManager_Saving_families {
            get {
                return ResourceManager.GetString("GuardianProjectProcessingManager_Saving_families", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Analyzing_project_properties {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Analyzing_project_properties", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Applying_Mappings {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Applying_Mappings", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Initializing_project_properties {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Initializing_project_properties", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Scanning_family_properties {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Scanning_family_properties", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Scanning_incoming_properties {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Scanning_incoming_properties", resourceCulture);
            }
        }
        
        public static string GuardianProjectPropertyManager_Waiting_for_Mappings {
            get {
                return ResourceManager.GetString("GuardianProjectPropertyManager_Waiting_for_Mappings", resourceCulture);
            }
        }
        
        public static string GuardianPropertyManager_CleaningupFamilyProperties {
            get {
                return ResourceManager.GetString("GuardianPropertyManager_CleaningupFamilyProperties", resourceCulture);
            }
        }
        
        public static string GuardianPropertyManager_MappingRemovedMessage {
            get {
                return ResourceManager.GetString("GuardianPropertyManager_MappingRemovedMessage", resourceCulture);
            }
        }
        
        public static string GuardianSync_Automatically_synchronizing_properties {
            get {
                return ResourceManager.GetString("GuardianSync_Automatically_synchronizing_properties", resourceCulture);
            }
        }
        
        public static string GuardianSync_ChangesForCloudPropertyFailed {
            get {
                return ResourceManager.GetString("GuardianSync_ChangesForCloudPropertyFailed", resourceCulture);
            }
        }
        
        public static string GuardianSync_CheckingProperties {
            get {
                return ResourceManager.GetString("GuardianSync_CheckingProperties", resourceCulture);
            }
        }
        
        public static string GuardianSync_CheckingPropertiesForProject {
            get {
                return ResourceManager.GetString("GuardianSync_CheckingPropertiesForProject", resourceCulture);
            }
        }
        
        public static string GuardianSync_Cloud_to_project {
            get {
                return ResourceManager.GetString("GuardianSync_Cloud_to_project", resourceCulture);
            }
        }
        
        public static string GuardianSync_Currently_synced_with {
            get {
                return ResourceManager.GetString("GuardianSync_Currently_synced_with", resourceCulture);
            }
        }
        
        public static string GuardianSync_Download_and_keep_synchronized {
            get {
                return ResourceManager.GetString("GuardianSync_Download_and_keep_synchronized", resourceCulture);
            }
        }
        
        public static string GuardianSync_Download_only {
            get {
                return ResourceManager.GetString("GuardianSync_Download_only", resourceCulture);
            }
        }
        
        public static string GuardianSync_Gathering_properties_to_be_updated {
            get {
                return ResourceManager.GetString("GuardianSync_Gathering_properties_to_be_updated", resourceCulture);
            }
        }
        
        public static string GuardianSync_Gathering_property_details {
            get {
                return ResourceManager.GetString("GuardianSync_Gathering_property_details", resourceCulture);
            }
        }
        
        public static string GuardianSync_Project_to_cloud {
            get {
                return ResourceManager.GetString("GuardianSync_Project_to_cloud", resourceCulture);
            }
        }
        
        public static string GuardianSync_PropertyCheckedOut {
            get {
                return ResourceManager.GetString("GuardianSync_PropertyCheckedOut", resourceCulture);
            }
        }
        
        public static string GuardianSync_PropertyNameExists {
            get {
                return ResourceManager.GetString("GuardianSync_PropertyNameExists", resourceCulture);
            }
        }
        
        public static string GuardianSync_Setting_up_sync_for {
            get {
                return ResourceManager.GetString("GuardianSync_Setting_up_sync_for", resourceCulture);
            }
        }
        
        public static string GuardianSync_Show_possible_matches {
            get {
                return ResourceManager.GetString("GuardianSync_Show_possible_matches", resourceCulture);
            }
        }
        
        public static string GuardianSync_Synchronizing_properties {
            get {
                return ResourceManager.GetString("GuardianSync_Synchronizing_properties", resourceCulture);
            }
        }
        
        public static string GuardianSync_The_properties_are_out_of_sync {
            get {
                return ResourceManager.GetString("GuardianSync_The_properties_are_out_of_sync", resourceCulture);
            }
        }
        
        public static string GuardianSync_The_properties_are_same {
            get {
                return ResourceManager.GetString("GuardianSync_The_properties_are_same", resourceCulture);
            }
        }
        
        public static string GuardianSync_The_properties_are_synchronized {
            get {
                return ResourceManager.GetString("GuardianSync_The_properties_are_synchronized", resourceCulture);
            }
        }
        
        public static string GuardianSync_The_property_names_match_but_are_different {
            get {
                return ResourceManager.GetString("GuardianSync_The_property_names_match_but_are_different", resourceCulture);
            }
        }
        
        public static string GuardianSync_Updating_synchronized_properties {
            get {
                return ResourceManager.GetString("GuardianSync_Updating_synchronized_properties", resourceCulture);
            }
        }
        
        public static string GuardianSync_Updating_synchronized_properties_caption {
            get {
                return ResourceManager.GetString("GuardianSync_Updating_synchronized_properties_caption", resourceCulture);
            }
        }
        
        public static string GuardianSync_Upload_and_keep_synchronized {
            get {
                return ResourceManager.GetString("GuardianSync_Upload_and_keep_synchronized", resourceCulture);
            }
        }
        
        public static string GuardianSync_Upload_only {
            get {
                return ResourceManager.GetString("GuardianSync_Upload_only", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_AutomaticSyncSetting_Checkbox_Content {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_AutomaticSyncSetting_Checkbox_Content", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_AutomaticSyncSetting_Info_Tooltip {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_AutomaticSyncSetting_Info_Tooltip", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_Group_Header {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_Group_Header", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_Automatic_Info_Tooltip {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_Automatic_Info_Tooltip", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_Automatic_Radio_Content {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_Automatic_Radio_Content", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_DoNotDoNothing_Radio_Content {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_DoNotDoNothing_Radio_Content", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_Manual_Info_Tooltip {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_Manual_Info_Tooltip", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_Manual_Radio_Content {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_Manual_Radio_Content", resourceCulture);
            }
        }
        
        public static string GuardianSyncSetting_UpdateSyncItem_RadionGroup_Content {
            get {
                return ResourceManager.GetString("GuardianSyncSetting_UpdateSyncItem_RadionGroup_Content", resourceCulture);
            }
        }
        
        public static string GuardianTypeProtection_TransactionName {
            get {
                return ResourceManager.GetString("GuardianTypeProtection_TransactionName", resourceCulture);
            }
        }
        
        public static string GuardianViewFilterProtection_TransactionName {
            get {
                return ResourceManager.GetString("GuardianViewFilterProtection_TransactionName", resourceCulture);
            }
        }
        
        public static string GuardianViewTemplateProtection_TransactionName {
            get {
                return ResourceManager.GetString("GuardianViewTemplateProtection_TransactionName", resourceCulture);
            }
        }

        public static string HighPressure {
            get {
                return ResourceManager.GetString("HighPressure", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap history16 {
            get {
                object obj = ResourceManager.GetObject("history16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap history32 {
            get {
                object obj = ResourceManager.GetObject("history32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap historyGreen16 {
            get {
                object obj = ResourceManager.GetObject("historyGreen16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
