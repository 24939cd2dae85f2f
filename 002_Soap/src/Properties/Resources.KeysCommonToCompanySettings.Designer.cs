namespace Soap.Properties {
    public partial class Resources {
        
        public static string Common_name_and_definition {
            get {
                return ResourceManager.GetString("Common_name_and_definition", resourceCulture);
            }
        }
        
        public static string Common_Name_with_Colon {
            get {
                return ResourceManager.GetString("Common_Name_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_New {
            get {
                return ResourceManager.GetString("Common_New", resourceCulture);
            }
        }
        
        public static string Common_No {
            get {
                return ResourceManager.GetString("Common_No", resourceCulture);
            }
        }
        
        public static string Common_No_duplicates_found {
            get {
                return ResourceManager.GetString("Common_No_duplicates_found", resourceCulture);
            }
        }
        
        public static string Common_No_history_found {
            get {
                return ResourceManager.GetString("Common_No_history_found", resourceCulture);
            }
        }
        
        public static string Common_No_Message_Submitted {
            get {
                return ResourceManager.GetString("Common_No_Message_Submitted", resourceCulture);
            }
        }
        
        public static string Common_No_parameters_available {
            get {
                return ResourceManager.GetString("Common_No_parameters_available", resourceCulture);
            }
        }
        
        public static string Common_No_protected_elements {
            get {
                return ResourceManager.GetString("Common_No_protected_elements", resourceCulture);
            }
        }
        
        public static string Common_No_system_family_items_found {
            get {
                return ResourceManager.GetString("Common_No_system_family_items_found", resourceCulture);
            }
        }
        
        public static string Common_No_warning_trackings {
            get {
                return ResourceManager.GetString("Common_No_warning_trackings", resourceCulture);
            }
        }
        
        public static string Common_NoInternet {
            get {
                return ResourceManager.GetString("Common_NoInternet", resourceCulture);
            }
        }
        
        public static string Common_NoInternetTitle {
            get {
                return ResourceManager.GetString("Common_NoInternetTitle", resourceCulture);
            }
        }
        
        public static string Common_Nomessagesfound {
            get {
                return ResourceManager.GetString("Common_Nomessagesfound", resourceCulture);
            }
        }
        
        public static string Common_None {
            get {
                return ResourceManager.GetString("Common_None", resourceCulture);
            }
        }
        
        public static string Common_Not_Available {
            get {
                return ResourceManager.GetString("Common_Not_Available", resourceCulture);
            }
        }
        
        public static string Common_Notifications_with_Colon {
            get {
                return ResourceManager.GetString("Common_Notifications_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_NotShared {
            get {
                return ResourceManager.GetString("Common_NotShared", resourceCulture);
            }
        }
        
        public static string Common_Objects {
            get {
                return ResourceManager.GetString("Common_Objects", resourceCulture);
            }
        }
        
        public static string Common_Ok {
            get {
                return ResourceManager.GetString("Common_Ok", resourceCulture);
            }
        }
        
        public static string Common_OnetimePassword {
            get {
                return ResourceManager.GetString("Common_OnetimePassword", resourceCulture);
            }
        }
        
        public static string Common_Organizing_data {
            get {
                return ResourceManager.GetString("Common_Organizing_data", resourceCulture);
            }
        }
        
        public static string Common_Parameter_Group {
            get {
                return ResourceManager.GetString("Common_Parameter_Group", resourceCulture);
            }
        }
        
        public static string Common_ParameterPrompts {
            get {
                return ResourceManager.GetString("Common_ParameterPrompts", resourceCulture);
            }
        }
        
        public static string Common_Parameters_with_Colon {
            get {
                return ResourceManager.GetString("Common_Parameters_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_PasswordDoNotMatch {
            get {
                return ResourceManager.GetString("Common_PasswordDoNotMatch", resourceCulture);
            }
        }
        
        public static string Common_PasswordInvalid {
            get {
                return ResourceManager.GetString("Common_PasswordInvalid", resourceCulture);
            }
        }
        
        public static string Common_PasswordTooShort {
            get {
                return ResourceManager.GetString("Common_PasswordTooShort", resourceCulture);
            }
        }
        
        public static string Common_Paste {
            get {
                return ResourceManager.GetString("Common_Paste", resourceCulture);
            }
        }
        
        public static string Common_PostableCommand {
            get {
                return ResourceManager.GetString("Common_PostableCommand", resourceCulture);
            }
        }
        
        public static string Common_Preview_As_User {
            get {
                return ResourceManager.GetString("Common_Preview_As_User", resourceCulture);
            }
        }
        
        public static string Common_Processed {
            get {
                return ResourceManager.GetString("Common_Processed", resourceCulture);
            }
        }
        
        public static string Common_Project {
            get {
                return ResourceManager.GetString("Common_Project", resourceCulture);
            }
        }
        
        public static string Common_Project_CaptionWithColon {
            get {
                return ResourceManager.GetString("Common_Project_CaptionWithColon", resourceCulture);
            }
        }
        
        public static string Common_Project_Central {
            get {
                return ResourceManager.GetString("Common_Project_Central", resourceCulture);
            }
        }
        
        public static string Common_Project_Configuration {
            get {
                return ResourceManager.GetString("Common_Project_Configuration", resourceCulture);
            }
        }
        
        public static string Common_Project_Group_with_Colon {
            get {
                return ResourceManager.GetString("Common_Project_Group_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_Project_Groups_with_Colon {
            get {
                return ResourceManager.GetString("Common_Project_Groups_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_project_lowercase {
            get {
                return ResourceManager.GetString("Common_project_lowercase", resourceCulture);
            }
        }
        
        public static string Common_Project_name_with_Colon {
            get {
                return ResourceManager.GetString("Common_Project_name_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_ProjectConfiguration_with_Colon {
            get {
                return ResourceManager.GetString("Common_ProjectConfiguration_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_ProjectConfigurations {
            get {
                return ResourceManager.GetString("Common_ProjectConfigurations", resourceCulture);
            }
        }
        
        public static string Common_ProjectFile_Extension {
            get {
                return ResourceManager.GetString("Common_ProjectFile_Extension", resourceCulture);
            }
        }
        
        public static string Common_ProjectsDialog {
            get {
                return ResourceManager.GetString("Common_ProjectsDialog", resourceCulture);
            }
        }
        
        public static string Common_ProjectSettings {
            get {
                return ResourceManager.GetString("Common_ProjectSettings", resourceCulture);
            }
        }
        
        public static string Common_ProjectSettingTooltip {
            get {
                return ResourceManager.GetString("Common_ProjectSettingTooltip", resourceCulture);
            }
        }
        
        public static string Common_Properties {
            get {
                return ResourceManager.GetString("Common_Properties", resourceCulture);
            }
        }
        
        public static string Common_ProtectedFamilies {
            get {
                return ResourceManager.GetString("Common_ProtectedFamilies", resourceCulture);
            }
        }
        
        public static string Common_ProtectedPins {
            get {
                return ResourceManager.GetString("Common_ProtectedPins", resourceCulture);
            }
        }
        
        public static string Common_ProtectedTemplates {
            get {
                return ResourceManager.GetString("Common_ProtectedTemplates", resourceCulture);
            }
        }
        
        public static string Common_ProtectedTypes {
            get {
                return ResourceManager.GetString("Common_ProtectedTypes", resourceCulture);
            }
        }
        
        public static string Common_ProtectedViewFilters {
            get {
                return ResourceManager.GetString("Common_ProtectedViewFilters", resourceCulture);
            }
        }
        
        public static string Common_ProvideFeedback {
            get {
                return ResourceManager.GetString("Common_ProvideFeedback", resourceCulture);
            }
        }
        
        public static string Common_Refresh {
            get {
                return ResourceManager.GetString("Common_Refresh", resourceCulture);
            }
        }
        
        public static string Common_RegisterFamily {
            get {
                return ResourceManager.GetString("Common_RegisterFamily", resourceCulture);
            }
        }
        
        public static string Common_RegisterProject {
            get {
                return ResourceManager.GetString("Common_RegisterProject", resourceCulture);
            }
        }
        
        public static string Common_Registration_Rules {
            get {
                return ResourceManager.GetString("Common_Registration_Rules", resourceCulture);
            }
        }
        
        public static string Common_Rename {
            get {
                return ResourceManager.GetString("Common_Rename", resourceCulture);
            }
        }
        
        public static string Common_Resend {
            get {
                return ResourceManager.GetString("Common_Resend", resourceCulture);
            }
        }
        
        public static string Common_Reset {
            get {
                return ResourceManager.GetString("Common_Reset", resourceCulture);
            }
        }
        
        public static string Common_ResetPasswordSent {
            get {
                return ResourceManager.GetString("Common_ResetPasswordSent", resourceCulture);
            }
        }
        
        public static string Common_Resources {
            get {
                return ResourceManager.GetString("Common_Resources", resourceCulture);
            }
        }
        
        public static string Common_Restore {
            get {
                return ResourceManager.GetString("Common_Restore", resourceCulture);
            }
        }
        
        public static string Common_ReviewChanges {
            get {
                return ResourceManager.GetString("Common_ReviewChanges", resourceCulture);
            }
        }
        
        public static string Common_Revit_Version {
            get {
                return ResourceManager.GetString("Common_Revit_Version", resourceCulture);
            }
        }
        
        public static string Common_Revit_Warnings {
            get {
                return ResourceManager.GetString("Common_Revit_Warnings", resourceCulture);
            }
        }
        
        public static string Common_Revit_Warnings_Tooltip {
            get {
                return ResourceManager.GetString("Common_Revit_Warnings_Tooltip", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_ActionsPanel {
            get {
                return ResourceManager.GetString("Common_Ribbon_ActionsPanel", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_GuardianPanel {
            get {
                return ResourceManager.GetString("Common_Ribbon_GuardianPanel", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_HelpPanel {
            get {
                return ResourceManager.GetString("Common_Ribbon_HelpPanel", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_ProjectCentral {
            get {
                return ResourceManager.GetString("Common_Ribbon_ProjectCentral", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_ProjectPanel {
            get {
                return ResourceManager.GetString("Common_Ribbon_ProjectPanel", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_PropertiesPanel {
            get {
                return ResourceManager.GetString("Common_Ribbon_PropertiesPanel", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_SettingsDropdown {
            get {
                return ResourceManager.GetString("Common_Ribbon_SettingsDropdown", resourceCulture);
            }
        }
        
        public static string Common_Ribbon_SettingsDropdownTooltip {
            get {
                return ResourceManager.GetString("Common_Ribbon_SettingsDropdownTooltip", resourceCulture);
            }
        }
        
        public static string Common_Root {
            get {
                return ResourceManager.GetString("Common_Root", resourceCulture);
            }
        }
        
        public static string Common_Rule {
            get {
                return ResourceManager.GetString("Common_Rule", resourceCulture);
            }
        }
        
        public static string Common_Rule_Name {
            get {
                return ResourceManager.GetString("Common_Rule_Name", resourceCulture);
            }
        }
        
        public static string Common_Rule_name_with_Colon {
            get {
                return ResourceManager.GetString("Common_Rule_name_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_Rules {
            get {
                return ResourceManager.GetString("Common_Rules", resourceCulture);
            }
        }
        
        public static string Common_Save {
            get {
                return ResourceManager.GetString("Common_Save", resourceCulture);
            }
        }
        
        public static string Common_Save_changes_to {
            get {
                return ResourceManager.GetString("Common_Save_changes_to", resourceCulture);
            }
        }
        
        public static string Common_Scanning_for_duplicates {
            get {
                return ResourceManager.GetString("Common_Scanning_for_duplicates", resourceCulture);
            }
        }
        
        public static string Common_Screenshot {
            get {
                return ResourceManager.GetString("Common_Screenshot", resourceCulture);
            }
        }
        
        public static string Common_Screenshot_WithColon {
            get {
                return ResourceManager.GetString("Common_Screenshot_WithColon", resourceCulture);
            }
        }
        
        public static string Common_Selected_Elements_Info {
            get {
                return ResourceManager.GetString("Common_Selected_Elements_Info", resourceCulture);
            }
        }
        
        public static string Common_Send {
            get {
                return ResourceManager.GetString("Common_Send", resourceCulture);
            }
        }
        
        public static string Common_Send_Message {
            get {
                return ResourceManager.GetString("Common_Send_Message", resourceCulture);
            }
        }
        
        public static string Common_Sessions {
            get {
                return ResourceManager.GetString("Common_Sessions", resourceCulture);
            }
        }
        
        public static string Common_Set {
            get {
                return ResourceManager.GetString("Common_Set", resourceCulture);
            }
        }
        
        public static string Common_Show_Unchecked {
            get {
                return ResourceManager.GetString("Common_Show_Unchecked", resourceCulture);
            }
        }
        
        public static string Common_Show_Unchecked_Categories {
            get {
                return ResourceManager.GetString("Common_Show_Unchecked_Categories", resourceCulture);
            }
        }
        
        public static string Common_Support {
            get {
                return ResourceManager.GetString("Common_Support", resourceCulture);
            }
        }
        
        public static string Common_Synchronize {
            get {
                return ResourceManager.GetString("Common_Synchronize", resourceCulture);
            }
        }
        
        public static string Common_TemplateFile_Extension {
            get {
                return ResourceManager.GetString("Common_TemplateFile_Extension", resourceCulture);
            }
        }
        
        public static string Common_The_Element_Id_Cannot_Be_Found {
            get {
                return ResourceManager.GetString("Common_The_Element_Id_Cannot_Be_Found", resourceCulture);
            }
        }
        
        public static string Common_The_View_With_The_Id_Cannot_Be_Found {
            get {
                return ResourceManager.GetString("Common_The_View_With_The_Id_Cannot_Be_Found", resourceCulture);
            }
        }
        
        public static string Common_Time {
            get {
                return ResourceManager.GetString("Common_Time", resourceCulture);
            }
        }
        
        public static string Common_Time_with_Colon {
            get {
                return ResourceManager.GetString("Common_Time_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_Timer {
            get {
                return ResourceManager.GetString("Common_Timer", resourceCulture);
            }
        }
        
        public static string Common_Today {
            get {
                return ResourceManager.GetString("Common_Today", resourceCulture);
            }
        }
        
        public static string Common_Tooltip_Include_Screenshot {
            get {
                return ResourceManager.GetString("Common_Tooltip_Include_Screenshot", resourceCulture);
            }
        }
        
        public static string Common_Type_protection {
            get {
                return ResourceManager.GetString("Common_Type_protection", resourceCulture);
            }
        }
        
        public static string Common_Undo {
            get {
                return ResourceManager.GetString("Common_Undo", resourceCulture);
            }
        }
        
        public static string Common_Units_Caption {
            get {
                return ResourceManager.GetString("Common_Units_Caption", resourceCulture);
            }
        }
        
        public static string Common_Update {
            get {
                return ResourceManager.GetString("Common_Update", resourceCulture);
            }
        }
        
        public static string Common_Upload {
            get {
                return ResourceManager.GetString("Common_Upload", resourceCulture);
            }
        }
        
        public static string Common_UploadAndSync {
            get {
                return ResourceManager.GetString("Common_UploadAndSync", resourceCulture);
            }
        }
        
        public static string Common_Usage_Caption {
            get {
                return ResourceManager.GetString("Common_Usage_Caption", resourceCulture);
            }
        }
        
        public static string Common_Use_Existing {
            get {
                return ResourceManager.GetString("Common_Use_Existing", resourceCulture);
            }
        }
        
        public static string Common_User_role_with_Colon {
            get {
                return ResourceManager.GetString("Common_User_role_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_User_with_Colon {
            get {
                return ResourceManager.GetString("Common_User_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_Username {
            get {
                return ResourceManager.GetString("Common_Username", resourceCulture);
            }
        }
        
        public static string Common_UserOverrides {
            get {
                return ResourceManager.GetString("Common_UserOverrides", resourceCulture);
            }
        }
        
        public static string Common_Version_WithColon {
            get {
                return ResourceManager.GetString("Common_Version_WithColon", resourceCulture);
            }
        }
        
        public static string Common_ViewFilter_protection {
            get {
                return ResourceManager.GetString("Common_ViewFilter_protection", resourceCulture);
            }
        }
        
        public static string Common_Viewport_Type {
            get {
                return ResourceManager.GetString("Common_Viewport_Type", resourceCulture);
            }
        }
        
        public static string Common_ViewportSelection {
            get {
                return ResourceManager.GetString("Common_ViewportSelection", resourceCulture);
            }
        }
        
        public static string Common_ViewTemplate_protection {
            get {
                return ResourceManager.GetString("Common_ViewTemplate_protection", resourceCulture);
            }
        }
        
        public static string Common_Warnings {
            get {
                return ResourceManager.GetString("Common_Warnings", resourceCulture);
            }
        }
        
        public static string Common_Workset_Set {
            get {
                return ResourceManager.GetString("Common_Workset_Set", resourceCulture);
            }
        }
        
        public static string Common_Workset_Set_with_Colon {
            get {
                return ResourceManager.GetString("Common_Workset_Set_with_Colon", resourceCulture);
            }
        }
        
        public static string Common_WorksetConfig {
            get {
                return ResourceManager.GetString("Common_WorksetConfig", resourceCulture);
            }
        }
        
        public static string Common_WorksetConfiguration {
            get {
                return ResourceManager.GetString("Common_WorksetConfiguration", resourceCulture);
            }
        }
        
        public static string Common_WorksetConfiguration_with_colon {
            get {
                return ResourceManager.GetString("Common_WorksetConfiguration_with_colon", resourceCulture);
            }
        }
        
        public static string Common_WorksetConfigurations_with_colon {
            get {
                return ResourceManager.GetString("Common_WorksetConfigurations_with_colon", resourceCulture);
            }
        }
        
        public static string Common_WorksetManager_Caption {
            get {
                return ResourceManager.GetString("Common_WorksetManager_Caption", resourceCulture);
            }
        }
        
        public static string Common_Yes {
            get {
                return ResourceManager.GetString("Common_Yes", resourceCulture);
            }
        }
        
        public static string Common_YouTube {
            get {
                return ResourceManager.GetString("Common_YouTube", resourceCulture);
            }
        }
        
        public static string Commoon_Types_Properties_Window_Name {
            get {
                return ResourceManager.GetString("Commoon_Types_Properties_Window_Name", resourceCulture);
            }
        }
        
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        public static string CompanyAdmin_Previlage {
            get {
                return ResourceManager.GetString("CompanyAdmin_Previlage", resourceCulture);
            }
        }
        
        public static string CompanyID_with_Colon {
            get {
                return ResourceManager.GetString("CompanyID_with_Colon", resourceCulture);
            }
        }
        
        public static string CompanyPropertiesView_Title {
            get {
                return ResourceManager.GetString("CompanyPropertiesView_Title", resourceCulture);
            }
        }
        
        public static string CompanySettingCommand_AdminOnlyPrompt {
            get {
                return ResourceManager.GetString("CompanySettingCommand_AdminOnlyPrompt", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_AllowPause_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_AllowPause_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_AllowPause_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_AllowPause_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_AllowProjectCentralAccess_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_AllowProjectCentralAccess_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_AllowProjectCentralAccess_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_AllowProjectCentralAccess_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_EnableMessagingForIndividualUsers_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_EnableMessagingForIndividualUsers_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_EnableMessagingForIndividualUsers_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_EnableMessagingForIndividualUsers_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_FileOpening_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_FileOpening_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_FileOpening_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_FileOpening_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_MonitorAllCommandsForAdmin_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_MonitorAllCommandsForAdmin_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_MonitorAllCommandsForAdmin_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_MonitorAllCommandsForAdmin_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_OpenCentralFile_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_OpenCentralFile_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_OpenCentralFile_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_OpenCentralFile_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_SaveOnEarlyVersion_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_SaveOnEarlyVersion_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_SaveOnEarlyVersion_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_SaveOnEarlyVersion_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_UpgradeFile_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_UpgradeFile_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettings_CustomInteraction_UpgradeFile_Desc {
            get {
                return ResourceManager.GetString("CompanySettings_CustomInteraction_UpgradeFile_Desc", resourceCulture);
            }
        }
        
        public static string CompanySettings_OpenCentralFile_CommandMessage {
            get {
                return ResourceManager.GetString("CompanySettings_OpenCentralFile_CommandMessage", resourceCulture);
            }
        }
        
        public static string CompanySettings_OpenCentralFile_Description {
            get {
                return ResourceManager.GetString("CompanySettings_OpenCentralFile_Description", resourceCulture);
            }
        }
        
        public static string CompanySettings_OpenCentralFile_Title {
            get {
                return ResourceManager.GetString("CompanySettings_OpenCentralFile_Title", resourceCulture);
            }
        }
        
        public static string CompanySettings_PauseGuardian_CommandMessage {
            get {
                return ResourceManager.GetString("CompanySettings_PauseGuardian_CommandMessage", resourceCulture);
            }
        }
        
        public static string CompanySettings_PauseGuardian_Description {
            get {
                return ResourceManager.GetString("CompanySettings_PauseGuardian_Description", resourceCulture);
            }
        }
        
        public static string CompanySettings_PauseGuardian_Title {
            get {
                return ResourceManager.GetString("CompanySettings_PauseGuardian_Title", resourceCulture);
            }
        }
        
        public static string CompanySettings_SaveOnEarlierFileVersion_CommandMessage {
            get {
                return ResourceManager.GetString("CompanySettings_SaveOnEarlierFileVersion_CommandMessage", resourceCulture);
            }
        }
        
        public static string CompanySettings_SaveOnEarlierFileVersion_Description {
            get {
                return ResourceManager.GetString("CompanySettings_SaveOnEarlierFileVersion_Description", resourceCulture);
            }
        }
        
        public static string CompanySettings_SaveOnEarlierFileVersion_Title {
            get {
                return ResourceManager.GetString("CompanySettings_SaveOnEarlierFileVersion_Title", resourceCulture);
            }
        }
        
        public static string CompanySettings_UpgradeSettings_CommandMessage {
            get {
                return ResourceManager.GetString("CompanySettings_UpgradeSettings_CommandMessage", resourceCulture);
            }
        }
        
        public static string CompanySettings_UpgradeSettings_Description {
            get {
                return ResourceManager.GetString("CompanySettings_UpgradeSettings_Description", resourceCulture);
            }
        }
        
        public static string CompanySettings_UpgradeSettings_Title {
            get {
                return ResourceManager.GetString("CompanySettings_UpgradeSettings_Title", resourceCulture);
            }
        }
        
        public static string CompanySettings_UserBehavior_CommandsGroupBox {
            get {
                return ResourceManager.GetString("CompanySettings_UserBehavior_CommandsGroupBox", resourceCulture);
            }
        }
        
        public static string CompanySettings_UserBehavior_UserPrompts {
            get {
                return ResourceManager.GetString("CompanySettings_UserBehavior_UserPrompts", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Admin_DeleteLastAdminPrevention_Error_Message {
            get {
                return ResourceManager.GetString("CompanySettingsView_Admin_DeleteLastAdminPrevention_Error_Message", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Admin_DeleteSelfAdminPrevention_Error_Message {
            get {
                return ResourceManager.GetString("CompanySettingsView_Admin_DeleteSelfAdminPrevention_Error_Message", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Admin_TotalLicenseText {
            get {
                return ResourceManager.GetString("CompanySettingsView_Admin_TotalLicenseText", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AdminTypeColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AdminTypeColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AdminTypeColumnValueForProjectAdmin {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AdminTypeColumnValueForProjectAdmin", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AllowAddAdminColumn_Tooltip {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AllowAddAdminColumn_Tooltip", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AllowAddAdminColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AllowAddAdminColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AutoAddAdminColumn_Tooltip {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AutoAddAdminColumn_Tooltip", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_AutoAddAdminColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_AutoAddAdminColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_DateAddedColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_DateAddedColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_DateColumn_ToBeAdded_Text {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_DateColumn_ToBeAdded_Text", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_EmailColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_EmailColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_FirstNameColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_FirstNameColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdminGrid_LastNameColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdminGrid_LastNameColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Administrators_AddAdminButton_DisableTooltip {
            get {
                return ResourceManager.GetString("CompanySettingsView_Administrators_AddAdminButton_DisableTooltip", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Administrators_AddAdminToProject_Checkbox {
            get {
                return ResourceManager.GetString("CompanySettingsView_Administrators_AddAdminToProject_Checkbox", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AdministratorsTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_AdministratorsTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ApplyExistingMapset {
            get {
                return ResourceManager.GetString("CompanySettingsView_ApplyExistingMapset", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ApplySpecificMapset {
            get {
                return ResourceManager.GetString("CompanySettingsView_ApplySpecificMapset", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AutoRegisterProjectTypeHeader {
            get {
                return ResourceManager.GetString("CompanySettingsView_AutoRegisterProjectTypeHeader", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AutoRegistrationGroupBox {
            get {
                return ResourceManager.GetString("CompanySettingsView_AutoRegistrationGroupBox", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_AutoRegMapsetExplanation {
            get {
                return ResourceManager.GetString("CompanySettingsView_AutoRegMapsetExplanation", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandFrequency {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandFrequency", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandOverride_AllowNeverColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandOverride_AllowNeverColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandOverride_CommandColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandOverride_CommandColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandOverride_Info_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandOverride_Info_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandOverride_SnoozeSettingColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandOverride_SnoozeSettingColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_CommandOverride_UserCanEditColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_CommandOverride_UserCanEditColumnName", resourceCulture);
            }
        }
    }
}
