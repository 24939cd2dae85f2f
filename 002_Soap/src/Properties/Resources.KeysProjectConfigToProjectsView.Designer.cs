namespace Soap.Properties {
    public partial class Resources {
        public static string ProjectConfig_applied_to_other_projects {
            get {
                return ResourceManager.GetString("ProjectConfig_applied_to_other_projects",resourceCulture);
            }
        }
        public static string ProjectConfig_configuration_is_locked {
            get {
                return ResourceManager.GetString("ProjectConfig_configuration_is_locked",resourceCulture);
            }
        }
        public static string ProjectConfig_Continue_With_Local {
            get {
                return ResourceManager.GetString("ProjectConfig_Continue_With_Local",resourceCulture);
            }
        }
        public static string ProjectConfig_Do_not_allow_to_modify {
            get {
                return ResourceManager.GetString("ProjectConfig_Do_not_allow_to_modify",resourceCulture);
            }
        }
        public static string ProjectConfig_InUserView_ChooseCaption {
            get {
                return ResourceManager.GetString("ProjectConfig_InUserView_ChooseCaption",resourceCulture);
            }
        }
        public static string ProjectConfig_InUseView_Caption {
            get {
                return ResourceManager.GetString("ProjectConfig_InUseView_Caption",resourceCulture);
            }
        }
        public static string ProjectConfig_LatestCopy_Available {
            get {
                return ResourceManager.GetString("ProjectConfig_LatestCopy_Available",resourceCulture);
            }
        }
        public static string ProjectConfig_LatestCopy_ForMany {
            get {
                return ResourceManager.GetString("ProjectConfig_LatestCopy_ForMany",resourceCulture);
            }
        }
        public static string ProjectConfig_ModifiedMessage {
            get {
                return ResourceManager.GetString("ProjectConfig_ModifiedMessage",resourceCulture);
            }
        }
        public static string ProjectConfig_Protect_from_being_edited {
            get {
                return ResourceManager.GetString("ProjectConfig_Protect_from_being_edited",resourceCulture);
            }
        }
        public static string ProjectConfig_Screenshots_are_included {
            get {
                return ResourceManager.GetString("ProjectConfig_Screenshots_are_included",resourceCulture);
            }
        }
        public static string ProjectConfig_SendEmails_WithComment {
            get {
                return ResourceManager.GetString("ProjectConfig_SendEmails_WithComment",resourceCulture);
            }
        }
        public static string ProjectConfig_UpdateSession_With_LatestConfig {
            get {
                return ResourceManager.GetString("ProjectConfig_UpdateSession_With_LatestConfig",resourceCulture);
            }
        }
        public static string ProjectConfigInUseDialog_MainMessage {
            get {
                return ResourceManager.GetString("ProjectConfigInUseDialog_MainMessage",resourceCulture);
            }
        }
        public static string ProjectConfigInUseView_Replace_Project_Config {
            get {
                return ResourceManager.GetString("ProjectConfigInUseView_Replace_Project_Config",resourceCulture);
            }
        }
        public static string ProjectConfigView_Admin_Tab_Description {
            get {
                return ResourceManager.GetString("ProjectConfigView_Admin_Tab_Description",resourceCulture);
            }
        }
        public static string ProjectDialog_DropDownAddLabelMenuCaption {
            get {
                return ResourceManager.GetString("ProjectDialog_DropDownAddLabelMenuCaption",resourceCulture);
            }
        }
        public static string ProjectDialog_DropDownAddLabelMenuManageButtonToolTip {
            get {
                return ResourceManager.GetString("ProjectDialog_DropDownAddLabelMenuManageButtonToolTip",resourceCulture);
            }
        }
        public static string ProjectDialog_DropDownEditLabelMenuCaption {
            get {
                return ResourceManager.GetString("ProjectDialog_DropDownEditLabelMenuCaption",resourceCulture);
            }
        }
        public static string ProjectDialog_FilteredModelsContent {
            get {
                return ResourceManager.GetString("ProjectDialog_FilteredModelsContent",resourceCulture);
            }
        }
        public static string ProjectDialog_TabRename_Select {
            get {
                return ResourceManager.GetString("ProjectDialog_TabRename_Select",resourceCulture);
            }
        }
        public static string ProjectDialog_TotalModelsContent {
            get {
                return ResourceManager.GetString("ProjectDialog_TotalModelsContent",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_FileSize_0MB_50MB {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_FileSize_0MB_50MB",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_FileSize_100MB_500MB {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_FileSize_100MB_500MB",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_FileSize_500MB_Plus {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_FileSize_500MB_Plus",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_FileSize_50MB_100MB {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_FileSize_50MB_100MB",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_IsWorkshared_NonWorkshared {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_IsWorkshared_NonWorkshared",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_IsWorkshared_Workshared {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_IsWorkshared_Workshared",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_OverrideProject {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_OverrideProject",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2017 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2017",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2018 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2018",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2019_AndEarlier {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2019_AndEarlier",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2020 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2020",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2021 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2021",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2022 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2022",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2023 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2023",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2024 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2024",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2025 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2025",resourceCulture);
            }
        }
        public static string ProjectFeed_Filter_RevitVersion_2026 {
            get {
                return ResourceManager.GetString("ProjectFeed_Filter_RevitVersion_2026",resourceCulture);
            }
        }
        public static string ProjectFeed_PersonalTab_Suffix {
            get {
                return ResourceManager.GetString("ProjectFeed_PersonalTab_Suffix",resourceCulture);
            }
        }
        public static string ProjectFeed_ProjectFile_Extension {
            get {
                return ResourceManager.GetString("ProjectFeed_ProjectFile_Extension",resourceCulture);
            }
        }
        public static string ProjectFeed_Tab_Private {
            get {
                return ResourceManager.GetString("ProjectFeed_Tab_Private",resourceCulture);
            }
        }
        public static string ProjectFeed_TemplateFile_Extension {
            get {
                return ResourceManager.GetString("ProjectFeed_TemplateFile_Extension",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_NewestToOldest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_NewestToOldest",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_OldestToNewest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_OldestToNewest",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_SortEarliestToLatest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_SortEarliestToLatest",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_SortLargestToSmallest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_SortLargestToSmallest",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_SortLatestToEarliest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_SortLatestToEarliest",resourceCulture);
            }
        }
        public static string ProjectFeedFilterControl_SortSmallestToLargest {
            get {
                return ResourceManager.GetString("ProjectFeedFilterControl_SortSmallestToLargest",resourceCulture);
            }
        }
        public static string ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option {
            get {
                return ResourceManager.GetString("ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option",resourceCulture);
            }
        }
        public static string ProjectFillPatternView_InCloud_Textblock {
            get {
                return ResourceManager.GetString("ProjectFillPatternView_InCloud_Textblock",resourceCulture);
            }
        }
        public static string ProjectFillPatternView_NameInCloud_Textblock_Tooltip {
            get {
                return ResourceManager.GetString("ProjectFillPatternView_NameInCloud_Textblock_Tooltip",resourceCulture);
            }
        }
        public static string ProjectGlance_Name_Header {
            get {
                return ResourceManager.GetString("ProjectGlance_Name_Header",resourceCulture);
            }
        }
        public static string ProjectGroup {
            get {
                return ResourceManager.GetString("ProjectGroup",resourceCulture);
            }
        }
        public static string ProjectGroup_Add_To_Group {
            get {
                return ResourceManager.GetString("ProjectGroup_Add_To_Group",resourceCulture);
            }
        }
        public static string ProjectGroup_AddProjectToGroup_Caption {
            get {
                return ResourceManager.GetString("ProjectGroup_AddProjectToGroup_Caption",resourceCulture);
            }
        }
        public static string ProjectGroup_Collapse_All_Groups_In_This_Tab {
            get {
                return ResourceManager.GetString("ProjectGroup_Collapse_All_Groups_In_This_Tab",resourceCulture);
            }
        }
        public static string ProjectGroup_DeleteGroup {
            get {
                return ResourceManager.GetString("ProjectGroup_DeleteGroup",resourceCulture);
            }
        }
        public static string ProjectGroup_DeleteProjectGroup_Caption {
            get {
                return ResourceManager.GetString("ProjectGroup_DeleteProjectGroup_Caption",resourceCulture);
            }
        }
        public static string ProjectGroup_Expand_All_Groups_In_This_Tab {
            get {
                return ResourceManager.GetString("ProjectGroup_Expand_All_Groups_In_This_Tab",resourceCulture);
            }
        }
        public static string ProjectGroup_GroupAlreadyExists {
            get {
                return ResourceManager.GetString("ProjectGroup_GroupAlreadyExists",resourceCulture);
            }
        }
        public static string ProjectGroup_NewGroup_Title {
            get {
                return ResourceManager.GetString("ProjectGroup_NewGroup_Title",resourceCulture);
            }
        }
        public static string ProjectGroup_ProjectSelection_Caption {
            get {
                return ResourceManager.GetString("ProjectGroup_ProjectSelection_Caption",resourceCulture);
            }
        }
        public static string ProjectGroup_Remove_From_Group {
            get {
                return ResourceManager.GetString("ProjectGroup_Remove_From_Group",resourceCulture);
            }
        }
        public static string ProjectGroup_RemoveProjectFromGroup_Caption {
            get {
                return ResourceManager.GetString("ProjectGroup_RemoveProjectFromGroup_Caption",resourceCulture);
            }
        }
        public static string ProjectGroup_RenameGroup_Title {
            get {
                return ResourceManager.GetString("ProjectGroup_RenameGroup_Title",resourceCulture);
            }
        }
        public static string ProjectInfo_Model_MapsetNone {
            get {
                return ResourceManager.GetString("ProjectInfo_Model_MapsetNone",resourceCulture);
            }
        }
        public static string ProjectInfo_Model_Workshared {
            get {
                return ResourceManager.GetString("ProjectInfo_Model_Workshared",resourceCulture);
            }
        }
        public static string ProjectInsight_Create_Ticket {
            get {
                return ResourceManager.GetString("ProjectInsight_Create_Ticket",resourceCulture);
            }
        }
        public static string ProjectInsight_Request_Content {
            get {
                return ResourceManager.GetString("ProjectInsight_Request_Content",resourceCulture);
            }
        }
        public static string ProjectInsightView_OpenOnStartupCaption {
            get {
                return ResourceManager.GetString("ProjectInsightView_OpenOnStartupCaption",resourceCulture);
            }
        }
        public static string ProjectionMethod_Orthographic {
            get {
                return ResourceManager.GetString("ProjectionMethod_Orthographic",resourceCulture);
            }
        }
        public static string ProjectionMethod_Perspective {
            get {
                return ResourceManager.GetString("ProjectionMethod_Perspective",resourceCulture);
            }
        }
        public static string ProjectOrFamilyRegistrationSettingOverviewControl_Registration_Settings {
            get {
                return ResourceManager.GetString("ProjectOrFamilyRegistrationSettingOverviewControl_Registration_Settings",resourceCulture);
            }
        }
        public static string ProjectParameters {
            get {
                return ResourceManager.GetString("ProjectParameters",resourceCulture);
            }
        }
        public static string ProjectParameters_NotPresent {
            get {
                return ResourceManager.GetString("ProjectParameters_NotPresent",resourceCulture);
            }
        }
        public static string ProjectProtectionsAndCommands_Caption {
            get {
                return ResourceManager.GetString("ProjectProtectionsAndCommands_Caption",resourceCulture);
            }
        }
        public static string ProjectRegistrationSettingsView_Title {
            get {
                return ResourceManager.GetString("ProjectRegistrationSettingsView_Title",resourceCulture);
            }
        }
        public static string ProjectsDialog_ConfigOverride {
            get {
                return ResourceManager.GetString("ProjectsDialog_ConfigOverride",resourceCulture);
            }
        }
        public static string ProjectsDialog_Tab_BulkRename_NotSupported {
            get {
                return ResourceManager.GetString("ProjectsDialog_Tab_BulkRename_NotSupported",resourceCulture);
            }
        }
        public static string ProjectsDialog_Tab_NoRename_ToolTip {
            get {
                return ResourceManager.GetString("ProjectsDialog_Tab_NoRename_ToolTip",resourceCulture);
            }
        }
        public static string ProjectsDialog_TotalActiveModelInRevit {
            get {
                return ResourceManager.GetString("ProjectsDialog_TotalActiveModelInRevit",resourceCulture);
            }
        }
        public static string ProjectsDialog_TotalActiveModelsInRevit {
            get {
                return ResourceManager.GetString("ProjectsDialog_TotalActiveModelsInRevit",resourceCulture);
            }
        }
        public static string ProjectsDialog_TotalActiveUserInRevit {
            get {
                return ResourceManager.GetString("ProjectsDialog_TotalActiveUserInRevit",resourceCulture);
            }
        }
        public static string ProjectsDialog_TotalActiveUsersInRevit {
            get {
                return ResourceManager.GetString("ProjectsDialog_TotalActiveUsersInRevit",resourceCulture);
            }
        }
        public static string ProjectSettingCommand_AdminOnlyPrompt {
            get {
                return ResourceManager.GetString("ProjectSettingCommand_AdminOnlyPrompt",resourceCulture);
            }
        }
        public static string ProjectSettingCommand_CompanyAdminOnlyPrompt {
            get {
                return ResourceManager.GetString("ProjectSettingCommand_CompanyAdminOnlyPrompt",resourceCulture);
            }
        }
        public static string ProjectSettings_CreateNewConfig {
            get {
                return ResourceManager.GetString("ProjectSettings_CreateNewConfig",resourceCulture);
            }
        }
        public static string ProjectSettings_RemoveOverride {
            get {
                return ResourceManager.GetString("ProjectSettings_RemoveOverride",resourceCulture);
            }
        }
        public static string ProjectSettings_UpdateConfig {
            get {
                return ResourceManager.GetString("ProjectSettings_UpdateConfig",resourceCulture);
            }
        }
        public static string ProjectSettingsChoice_MakeNew {
            get {
                return ResourceManager.GetString("ProjectSettingsChoice_MakeNew",resourceCulture);
            }
        }
        public static string ProjectSettingsChoice_Override {
            get {
                return ResourceManager.GetString("ProjectSettingsChoice_Override",resourceCulture);
            }
        }
        public static string ProjectSettingsChoice_UpdateConfig {
            get {
                return ResourceManager.GetString("ProjectSettingsChoice_UpdateConfig",resourceCulture);
            }
        }
        public static string ProjectSettingsView_BlueHelptextTextBlock {
            get {
                return ResourceManager.GetString("ProjectSettingsView_BlueHelptextTextBlock",resourceCulture);
            }
        }
        public static string ProjectSettingsView_InfoTextblock {
            get {
                return ResourceManager.GetString("ProjectSettingsView_InfoTextblock",resourceCulture);
            }
        }
        public static string ProjectSettingsView_RestoreDefaults {
            get {
                return ResourceManager.GetString("ProjectSettingsView_RestoreDefaults",resourceCulture);
            }
        }
        public static string ProjectSettingsView_Title {
            get {
                return ResourceManager.GetString("ProjectSettingsView_Title",resourceCulture);
            }
        }
        public static string ProjectSettingsView_Title_MultipleProjects {
            get {
                return ResourceManager.GetString("ProjectSettingsView_Title_MultipleProjects",resourceCulture);
            }
        }
        public static string ProjectsView_ACC_Project_Can_Not_Be_Removed {
            get {
                return ResourceManager.GetString("ProjectsView_ACC_Project_Can_Not_Be_Removed",resourceCulture);
            }
        }
        public static string ProjectsView_Already_Administrator {
            get {
                return ResourceManager.GetString("ProjectsView_Already_Administrator",resourceCulture);
            }
        }
        public static string ProjectsView_Archive {
            get {
                return ResourceManager.GetString("ProjectsView_Archive",resourceCulture);
            }
        }
        public static string ProjectsView_Archive_Model {
            get {
                return ResourceManager.GetString("ProjectsView_Archive_Model",resourceCulture);
            }
        }
        public static string ProjectsView_ArchiveProject_WarningMessage {
            get {
                return ResourceManager.GetString("ProjectsView_ArchiveProject_WarningMessage",resourceCulture);
            }
        }
        public static string ProjectsView_ConfirmRemoveGroup {
            get {
                return ResourceManager.GetString("ProjectsView_ConfirmRemoveGroup",resourceCulture);
            }
        }
        public static string ProjectsView_ConfirmRemoveProjectFromGroup {
            get {
                return ResourceManager.GetString("ProjectsView_ConfirmRemoveProjectFromGroup",resourceCulture);
            }
        }
        public static string ProjectsView_CurrentProjectGroupbox {
            get {
                return ResourceManager.GetString("ProjectsView_CurrentProjectGroupbox",resourceCulture);
            }
        }
        public static string ProjectsView_Date_Filters {
            get {
                return ResourceManager.GetString("ProjectsView_Date_Filters",resourceCulture);
            }
        }
        public static string ProjectsView_Edit_Settings {
            get {
                return ResourceManager.GetString("ProjectsView_Edit_Settings",resourceCulture);
            }
        }
        public static string ProjectsView_FamilyNotSavedYet {
            get {
                return ResourceManager.GetString("ProjectsView_FamilyNotSavedYet",resourceCulture);
            }
        }
        public static string ProjectsView_File_Size_Filters {
            get {
                return ResourceManager.GetString("ProjectsView_File_Size_Filters",resourceCulture);
            }
        }
        public static string ProjectsView_Filename {
            get {
                return ResourceManager.GetString("ProjectsView_Filename",resourceCulture);
            }
        }
        public static string ProjectsView_FileSize_Trend_6Week_Trend {
            get {
                return ResourceManager.GetString("ProjectsView_FileSize_Trend_6Week_Trend",resourceCulture);
            }
        }
        public static string ProjectsView_Filter_ShowArchivedProjects {
            get {
                return ResourceManager.GetString("ProjectsView_Filter_ShowArchivedProjects",resourceCulture);
            }
        }
        public static string ProjectsView_Filter_ShowOnlyMyProjects {
            get {
                return ResourceManager.GetString("ProjectsView_Filter_ShowOnlyMyProjects",resourceCulture);
            }
        }
        public static string ProjectsView_Filters_Size_Range {
            get {
                return ResourceManager.GetString("ProjectsView_Filters_Size_Range",resourceCulture);
            }
        }
        public static string ProjectsView_Filters_Trend {
            get {
                return ResourceManager.GetString("ProjectsView_Filters_Trend",resourceCulture);
            }
        }
        public static string ProjectsView_InfoBanner_Message {
            get {
                return ResourceManager.GetString("ProjectsView_InfoBanner_Message",resourceCulture);
            }
        }
        public static string ProjectsView_Location {
            get {
                return ResourceManager.GetString("ProjectsView_Location",resourceCulture);
            }
        }
        public static string ProjectsView_LocationColumn {
            get {
                return ResourceManager.GetString("ProjectsView_LocationColumn",resourceCulture);
            }
        }
        public static string ProjectsView_MakeMeAdmin_Button {
            get {
                return ResourceManager.GetString("ProjectsView_MakeMeAdmin_Button",resourceCulture);
            }
        }
        public static string ProjectsView_ManageTabs_DeleteTab_Confirmation_Message {
            get {
                return ResourceManager.GetString("ProjectsView_ManageTabs_DeleteTab_Confirmation_Message",resourceCulture);
            }
        }
        public static string ProjectsView_ManageTabs_DeleteTabs_Confirmation_Message {
            get {
                return ResourceManager.GetString("ProjectsView_ManageTabs_DeleteTabs_Confirmation_Message",resourceCulture);
            }
        }
        public static string ProjectsView_ManageTabs_NameValidation_Message {
            get {
                return ResourceManager.GetString("ProjectsView_ManageTabs_NameValidation_Message",resourceCulture);
            }
        }
        public static string ProjectsView_ManageTabs_ProjectAction_Title {
            get {
                return ResourceManager.GetString("ProjectsView_ManageTabs_ProjectAction_Title",resourceCulture);
            }
        }
        public static string ProjectsView_ManageTabs_TemplateAction_Title {
            get {
                return ResourceManager.GetString("ProjectsView_ManageTabs_TemplateAction_Title",resourceCulture);
            }
        }
        public static string ProjectsView_MappingConfig {
            get {
                return ResourceManager.GetString("ProjectsView_MappingConfig",resourceCulture);
            }
        }
        public static string ProjectsView_Mapset_None {
            get {
                return ResourceManager.GetString("ProjectsView_Mapset_None",resourceCulture);
            }
        }
        public static string ProjectsView_MapsetColumn {
            get {
                return ResourceManager.GetString("ProjectsView_MapsetColumn",resourceCulture);
            }
        }
        public static string ProjectsView_NoOpenProject {
            get {
                return ResourceManager.GetString("ProjectsView_NoOpenProject",resourceCulture);
            }
        }
        public static string ProjectsView_Only_Available_For_Workshared {
            get {
                return ResourceManager.GetString("ProjectsView_Only_Available_For_Workshared",resourceCulture);
            }
        }
        public static string ProjectsView_Open_Manage_Tabs {
            get {
                return ResourceManager.GetString("ProjectsView_Open_Manage_Tabs",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectAdministratorColumn {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectAdministratorColumn",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectColumn {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectColumn",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectConfigColumn {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectConfigColumn",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectNotSavedYet {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectNotSavedYet",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectOpenNone {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectOpenNone",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectsTabTitle {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectsTabTitle",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectTemplateColumn {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectTemplateColumn",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectTemplatesTabTitle {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectTemplatesTabTitle",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectWillNotAppearUntilSaved {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectWillNotAppearUntilSaved",resourceCulture);
            }
        }
        public static string ProjectsView_ProjectWillNotAppearUntilSynced {
            get {
                return ResourceManager.GetString("ProjectsView_ProjectWillNotAppearUntilSynced",resourceCulture);
            }
        }
        public static string ProjectsView_RegisterCurrentFamilyText {
            get {
                return ResourceManager.GetString("ProjectsView_RegisterCurrentFamilyText",resourceCulture);
            }
        }
        public static string ProjectsView_RegisterCurrentFamilyTooltip {
            get {
                return ResourceManager.GetString("ProjectsView_RegisterCurrentFamilyTooltip",resourceCulture);
            }
        }
        public static string ProjectsView_RegisterCurrentProjectText {
            get {
                return ResourceManager.GetString("ProjectsView_RegisterCurrentProjectText",resourceCulture);
            }
        }
        public static string ProjectsView_RegisterCurrentProjectTooltip {
            get {
                return ResourceManager.GetString("ProjectsView_RegisterCurrentProjectTooltip",resourceCulture);
            }
        }
        public static string ProjectsView_RegisterdBy {
            get {
                return ResourceManager.GetString("ProjectsView_RegisterdBy",resourceCulture);
            }
        }
        public static string ProjectsView_RegisteredByColumn {
            get {
                return ResourceManager.GetString("ProjectsView_RegisteredByColumn",resourceCulture);
            }
        }
        public static string ProjectsView_RegisteredDateColumn {
            get {
                return ResourceManager.GetString("ProjectsView_RegisteredDateColumn",resourceCulture);
            }
        }
        public static string ProjectsView_Rename_Delete_Project_Group_DisabledTooltip {
            get {
                return ResourceManager.GetString("ProjectsView_Rename_Delete_Project_Group_DisabledTooltip",resourceCulture);
            }
        }
        public static string ProjectsView_ReregisterCurrentFamilyText {
            get {
                return ResourceManager.GetString("ProjectsView_ReregisterCurrentFamilyText",resourceCulture);
            }
        }
        public static string ProjectsView_ReregisterCurrentProjectText {
            get {
                return ResourceManager.GetString("ProjectsView_ReregisterCurrentProjectText",resourceCulture);
            }
        }
        public static string ProjectsView_Search_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Search_Watermark",resourceCulture);
            }
        }
        public static string ProjectsView_Settings {
            get {
                return ResourceManager.GetString("ProjectsView_Settings",resourceCulture);
            }
        }
        public static string ProjectsView_ShowArchive {
            get {
                return ResourceManager.GetString("ProjectsView_ShowArchive",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_Administrator {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_Administrator",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_Administrator_All {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_Administrator_All",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_Administrator_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_Administrator_Watermark",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ExpanderHeader {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ExpanderHeader",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_LastSavedBy {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_LastSavedBy",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_LastSavedBy_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_LastSavedBy_Watermark",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig_All {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig_All",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig_Watermark",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ModelName {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ModelName",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ModelName_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ModelName_Watermark",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_All {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_All",resourceCulture);
            }
        }
        public static string ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_Watermark",resourceCulture);
            }
        }
    }
}
