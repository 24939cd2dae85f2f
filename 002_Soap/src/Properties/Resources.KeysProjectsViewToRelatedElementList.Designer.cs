namespace Soap.Properties {
    public partial class Resources {

        public static string ProjectsView_Tab_Filter_AdvancedFilters_RegisteredBy {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_RegisteredBy", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_AdvancedFilters_RegisteredBy_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_RegisteredBy_Watermark", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_AdvancedFilters_SavedPath {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_SavedPath", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_AdvancedFilters_SavedPath_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_AdvancedFilters_SavedPath_Watermark", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Archived {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Archived", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Archived_Tooltip {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Archived_Tooltip", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_DateFilter_QuickRange_2Days {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_DateFilter_QuickRange_2Days", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_DateFilter_QuickRange_30Days {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_DateFilter_QuickRange_30Days", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_DateFilter_QuickRange_7Days {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_DateFilter_QuickRange_7Days", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_DateFilter_QuickRange_90Days {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_DateFilter_QuickRange_90Days", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_DateFilter_QuickRange_Content {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_DateFilter_QuickRange_Content", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Group {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Group", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Group_Watermark {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Group_Watermark", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Label_ExpanderHeader {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Label_ExpanderHeader", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Location {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Location", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_MyProjects {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_MyProjects", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_MyProjects_Tooltip {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_MyProjects_Tooltip", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Open {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Open", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Open_Tooltip {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Open_Tooltip", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Overridden {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Overridden", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_Overridden_Tooltip {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_Overridden_Tooltip", resourceCulture);
            }
        }

        public static string ProjectsView_Tab_Filter_RevitVersion {
            get {
                return ResourceManager.GetString("ProjectsView_Tab_Filter_RevitVersion", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_Administrator {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_Administrator", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_FileSize {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_FileSize", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_IsWorkshared {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_IsWorkshared", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_LastSavedBy {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_LastSavedBy", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_LastSavedDate {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_LastSavedDate", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_Location {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_Location", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_MappingConfig {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_MappingConfig", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_ProjectConfig {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_ProjectConfig", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_ProjectName {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_ProjectName", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_RegisteredBy {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_RegisteredBy", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_RegisteredDate {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_RegisteredDate", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_RevitVersion {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_RevitVersion", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_SavedPath {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_SavedPath", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_Status {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_Status", resourceCulture);
            }
        }

        public static string ProjectsView_TreeListView_ColumnHeader_Tags {
            get {
                return ResourceManager.GetString("ProjectsView_TreeListView_ColumnHeader_Tags", resourceCulture);
            }
        }

        public static string ProjectsView_Unarchive {
            get {
                return ResourceManager.GetString("ProjectsView_Unarchive", resourceCulture);
            }
        }

        public static string ProjectsView_Unregister {
            get {
                return ResourceManager.GetString("ProjectsView_Unregister", resourceCulture);
            }
        }

        public static string ProjectsView_Unregister_Model {
            get {
                return ResourceManager.GetString("ProjectsView_Unregister_Model", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterCurrentFamilyText {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterCurrentFamilyText", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterCurrentFamilyTooltip {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterCurrentFamilyTooltip", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterCurrentProjectText {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterCurrentProjectText", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterCurrentProjectTooltip {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterCurrentProjectTooltip", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterdBy {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterdBy", resourceCulture);
            }
        }

        public static string ProjectsView_UnregisterProject_WarningMessage {
            get {
                return ResourceManager.GetString("ProjectsView_UnregisterProject_WarningMessage", resourceCulture);
            }
        }
        
        public static string ProjectsView_You_Must_Be_Assigned_As_Admin {
            get {
                return ResourceManager.GetString("ProjectsView_You_Must_Be_Assigned_As_Admin", resourceCulture);
            }
        }

        public static string ProjectView_CustomSettingIndication_Textblock {
            get {
                return ResourceManager.GetString("ProjectView_CustomSettingIndication_Textblock", resourceCulture);
            }
        }

        public static string ProjectView_CustomTab_SaveButton_Tooltip {
            get {
                return ResourceManager.GetString("ProjectView_CustomTab_SaveButton_Tooltip", resourceCulture);
            }
        }

        public static string ProjectView_GuardianTab_SaveButton_Tooltip {
            get {
                return ResourceManager.GetString("ProjectView_GuardianTab_SaveButton_Tooltip", resourceCulture);
            }
        }

        public static string ProjectView_ManageTab_DefaultTab_RenameAndDelete_Tooltip {
            get {
                return ResourceManager.GetString("ProjectView_ManageTab_DefaultTab_RenameAndDelete_Tooltip", resourceCulture);
            }
        }

        public static string ProjectView_ManageTab_MakePersonal {
            get {
                return ResourceManager.GetString("ProjectView_ManageTab_MakePersonal", resourceCulture);
            }
        }

        public static string ProjectView_ManageTab_Tabs_NotFound {
            get {
                return ResourceManager.GetString("ProjectView_ManageTab_Tabs_NotFound", resourceCulture);
            }
        }

        public static string ProjectView_ManageTab_Title {
            get {
                return ResourceManager.GetString("ProjectView_ManageTab_Title", resourceCulture);
            }
        }

        public static string ProjectView_Tab_AllModels {
            get {
                return ResourceManager.GetString("ProjectView_Tab_AllModels", resourceCulture);
            }
        }

        public static string ProjectView_Tab_AllTemplates {
            get {
                return ResourceManager.GetString("ProjectView_Tab_AllTemplates", resourceCulture);
            }
        }

        public static string ProjectView_Tab_CloudModels {
            get {
                return ResourceManager.GetString("ProjectView_Tab_CloudModels", resourceCulture);
            }
        }

        public static string ProjectView_Tab_CurrentlyOpened {
            get {
                return ResourceManager.GetString("ProjectView_Tab_CurrentlyOpened", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileLocation_Cloud {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileLocation_Cloud", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileLocation_Local {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileLocation_Local", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileLocation_Network {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileLocation_Network", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileSizeTrend_GradualDecrease {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileSizeTrend_GradualDecrease", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileSizeTrend_GradualIncrease {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileSizeTrend_GradualIncrease", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileSizeTrend_RapidDecrease {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileSizeTrend_RapidDecrease", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileSizeTrend_RapidIncrease {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileSizeTrend_RapidIncrease", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_FileSizeTrend_Stable {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_FileSizeTrend_Stable", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_Group_AllGroups {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_Group_AllGroups", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_Group_UngroupedProject {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_Group_UngroupedProject", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_Label_MatchAll {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_Label_MatchAll", resourceCulture);
            }
        }

        public static string ProjectView_Tab_Filter_Label_MatchAny {
            get {
                return ResourceManager.GetString("ProjectView_Tab_Filter_Label_MatchAny", resourceCulture);
            }
        }

        public static string ProjectView_Tab_LocalModels {
            get {
                return ResourceManager.GetString("ProjectView_Tab_LocalModels", resourceCulture);
            }
        }

        public static string ProjectView_Tab_ManageTab_Prebuild_PersonalTooltip {
            get {
                return ResourceManager.GetString("ProjectView_Tab_ManageTab_Prebuild_PersonalTooltip", resourceCulture);
            }
        }

        public static string ProjectView_Tab_ManageTabs {
            get {
                return ResourceManager.GetString("ProjectView_Tab_ManageTabs", resourceCulture);
            }
        }

        public static string ProjectView_Tab_MyProjects {
            get {
                return ResourceManager.GetString("ProjectView_Tab_MyProjects", resourceCulture);
            }
        }

        public static string ProjectView_Tab_OverriddenProjects {
            get {
                return ResourceManager.GetString("ProjectView_Tab_OverriddenProjects", resourceCulture);
            }
        }

        public static string PropagateConfig_Confirmation {
            get {
                return ResourceManager.GetString("PropagateConfig_Confirmation", resourceCulture);
            }
        }

        public static string PropertyHistoryView_Title {
            get {
                return ResourceManager.GetString("PropertyHistoryView_Title", resourceCulture);
            }
        }

        public static string PropertyItemUsageSummaryControl_ReadonlyUsage_WarningMessage {
            get {
                return ResourceManager.GetString("PropertyItemUsageSummaryControl_ReadonlyUsage_WarningMessage", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_CreatedBy {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_CreatedBy", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_CreatedDate {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_CreatedDate", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_DestProperty {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_DestProperty", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_ModifiedBy {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_ModifiedBy", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_ModifiedDate {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_ModifiedDate", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_OriginalProperty {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_OriginalProperty", resourceCulture);
            }
        }

        public static string PropertyMapsetEditCtrl_VersionNo {
            get {
                return ResourceManager.GetString("PropertyMapsetEditCtrl_VersionNo", resourceCulture);
            }
        }

        public static string PropertyUsageView_Caption {
            get {
                return ResourceManager.GetString("PropertyUsageView_Caption", resourceCulture);
            }
        }

        public static string PropertyUsageView_Title {
            get {
                return ResourceManager.GetString("PropertyUsageView_Title", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap protected_families16 {
            get {
                object obj = ResourceManager.GetObject("protected_families16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_families32 {
            get {
                object obj = ResourceManager.GetObject("protected_families32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_families64 {
            get {
                object obj = ResourceManager.GetObject("protected_families64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_templates16 {
            get {
                object obj = ResourceManager.GetObject("protected_templates16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_templates32 {
            get {
                object obj = ResourceManager.GetObject("protected_templates32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_types16 {
            get {
                object obj = ResourceManager.GetObject("protected_types16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap protected_types32 {
            get {
                object obj = ResourceManager.GetObject("protected_types32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string ProtectedElementInfoSchema_ProtectedElementFieldName {
            get {
                return ResourceManager.GetString("ProtectedElementInfoSchema_ProtectedElementFieldName", resourceCulture);
            }
        }

        public static string ProtectedElementInfoSchema_SchemaGuid {
            get {
                return ResourceManager.GetString("ProtectedElementInfoSchema_SchemaGuid", resourceCulture);
            }
        }

        public static string ProtectedFamiliesViewModel_FamilyProtection_Description {
            get {
                return ResourceManager.GetString("ProtectedFamiliesViewModel_FamilyProtection_Description", resourceCulture);
            }
        }

        public static string ProtectedFamiliesViewModel_FamilyProtection_Title {
            get {
                return ResourceManager.GetString("ProtectedFamiliesViewModel_FamilyProtection_Title", resourceCulture);
            }
        }

        public static string ProtectedFamiliesViewModel_MirrorProtection_Description {
            get {
                return ResourceManager.GetString("ProtectedFamiliesViewModel_MirrorProtection_Description", resourceCulture);
            }
        }

        public static string ProtectedFamiliesViewModel_MirrorProtection_Title {
            get {
                return ResourceManager.GetString("ProtectedFamiliesViewModel_MirrorProtection_Title", resourceCulture);
            }
        }

        public static string ProtectedFamiliesViewModel_ProtectionTurnedOff_Text {
            get {
                return ResourceManager.GetString("ProtectedFamiliesViewModel_ProtectionTurnedOff_Text", resourceCulture);
            }
        }

        public static string ProtectedPinInfoSchema_ApplicationGuid {
            get {
                return ResourceManager.GetString("ProtectedPinInfoSchema_ApplicationGuid", resourceCulture);
            }
        }

        public static string ProtectedPinInfoSchema_ProtectedPinFieldName {
            get {
                return ResourceManager.GetString("ProtectedPinInfoSchema_ProtectedPinFieldName", resourceCulture);
            }
        }

        public static string ProtectedPinInfoSchema_SchemaGuid {
            get {
                return ResourceManager.GetString("ProtectedPinInfoSchema_SchemaGuid", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_CommentColumnName {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_CommentColumnName", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_DateColumnName {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_DateColumnName", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_ElementColumnName {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_ElementColumnName", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_FeatureOff_Message {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_FeatureOff_Message", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_FeatureOn_Message {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_FeatureOn_Message", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_ProtectedbyColumnName {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_ProtectedbyColumnName", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_ShowInProject_Button {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_ShowInProject_Button", resourceCulture);
            }
        }

        public static string ProtectedPinnedElementsView_Title {
            get {
                return ResourceManager.GetString("ProtectedPinnedElementsView_Title", resourceCulture);
            }
        }

        public static string ProtectedPinSettingView_CommentHeader_Textblock {
            get {
                return ResourceManager.GetString("ProtectedPinSettingView_CommentHeader_Textblock", resourceCulture);
            }
        }

        public static string ProtectedPinSettingView_InstantlyNotify_Checkbox {
            get {
                return ResourceManager.GetString("ProtectedPinSettingView_InstantlyNotify_Checkbox", resourceCulture);
            }
        }

        public static string ProtectedPinSettingView_RequireComment_Checkbox {
            get {
                return ResourceManager.GetString("ProtectedPinSettingView_RequireComment_Checkbox", resourceCulture);
            }
        }

        public static string ProtectedPinSettingView_RequirePassword_Checkbox {
            get {
                return ResourceManager.GetString("ProtectedPinSettingView_RequirePassword_Checkbox", resourceCulture);
            }
        }

        public static string ProtectedPinSettingView_Title {
            get {
                return ResourceManager.GetString("ProtectedPinSettingView_Title", resourceCulture);
            }
        }

        public static string ProtectedTypesViewModel_ProtectionTurnedOff_Text {
            get {
                return ResourceManager.GetString("ProtectedTypesViewModel_ProtectionTurnedOff_Text", resourceCulture);
            }
        }

        public static string ProtectedTypesViewModel_TypeProtection_Description {
            get {
                return ResourceManager.GetString("ProtectedTypesViewModel_TypeProtection_Description", resourceCulture);
            }
        }

        public static string ProtectedTypesViewModel_TypeProtection_Title {
            get {
                return ResourceManager.GetString("ProtectedTypesViewModel_TypeProtection_Title", resourceCulture);
            }
        }

        public static string ProtectedViewFiltersViewModel_ProtectionTurnedOff_Text {
            get {
                return ResourceManager.GetString("ProtectedViewFiltersViewModel_ProtectionTurnedOff_Text", resourceCulture);
            }
        }

        public static string ProtectedViewFiltersViewModel_ViewFilterProtection_Description {
            get {
                return ResourceManager.GetString("ProtectedViewFiltersViewModel_ViewFilterProtection_Description", resourceCulture);
            }
        }

        public static string ProtectedViewFiltersViewModel_ViewFilterProtection_Title {
            get {
                return ResourceManager.GetString("ProtectedViewFiltersViewModel_ViewFilterProtection_Title", resourceCulture);
            }
        }

        public static string ProtectedViewTemplatesViewModel_ProtectionTurnedOff_Text {
            get {
                return ResourceManager.GetString("ProtectedViewTemplatesViewModel_ProtectionTurnedOff_Text", resourceCulture);
            }
        }

        public static string ProtectedViewTemplatesViewModel_ViewTemplateProtection_Description {
            get {
                return ResourceManager.GetString("ProtectedViewTemplatesViewModel_ViewTemplateProtection_Description", resourceCulture);
            }
        }

        public static string ProtectedViewTemplatesViewModel_ViewTemplateProtection_Title {
            get {
                return ResourceManager.GetString("ProtectedViewTemplatesViewModel_ViewTemplateProtection_Title", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap question64 {
            get {
                object obj = ResourceManager.GetObject("question64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string Quick {
            get {
                return ResourceManager.GetString("Quick", resourceCulture);
            }
        }

        public static string RadialDimensionStyle {
            get {
                return ResourceManager.GetString("RadialDimensionStyle", resourceCulture);
            }
        }

        public static string Railings {
            get {
                return ResourceManager.GetString("Railings", resourceCulture);
            }
        }

        public static string ReadConventionType_Horizontal {
            get {
                return ResourceManager.GetString("ReadConventionType_Horizontal", resourceCulture);
            }
        }

        public static string ReadConventionType_LeftthenUp {
            get {
                return ResourceManager.GetString("ReadConventionType_LeftthenUp", resourceCulture);
            }
        }

        public static string ReadConventionType_RightthenUp {
            get {
                return ResourceManager.GetString("ReadConventionType_RightthenUp", resourceCulture);
            }
        }

        public static string ReadConventionType_UpthenLeft {
            get {
                return ResourceManager.GetString("ReadConventionType_UpthenLeft", resourceCulture);
            }
        }

        public static string ReadConventionType_UpthenRight {
            get {
                return ResourceManager.GetString("ReadConventionType_UpthenRight", resourceCulture);
            }
        }

        public static string RebarDeformationType_Deformed {
            get {
                return ResourceManager.GetString("RebarDeformationType_Deformed", resourceCulture);
            }
        }

        public static string RebarDeformationType_Plain {
            get {
                return ResourceManager.GetString("RebarDeformationType_Plain", resourceCulture);
            }
        }

        public static string RebarGeometryType_FreeForm {
            get {
                return ResourceManager.GetString("RebarGeometryType_FreeForm", resourceCulture);
            }
        }

        public static string RebarGeometryType_ShapeBased {
            get {
                return ResourceManager.GetString("RebarGeometryType_ShapeBased", resourceCulture);
            }
        }

        public static string RebarHostCategory_Floor {
            get {
                return ResourceManager.GetString("RebarHostCategory_Floor", resourceCulture);
            }
        }

        public static string RebarHostCategory_Other {
            get {
                return ResourceManager.GetString("RebarHostCategory_Other", resourceCulture);
            }
        }

        public static string RebarHostCategory_Part {
            get {
                return ResourceManager.GetString("RebarHostCategory_Part", resourceCulture);
            }
        }

        public static string RebarHostCategory_SlabEdge {
            get {
                return ResourceManager.GetString("RebarHostCategory_SlabEdge", resourceCulture);
            }
        }

        public static string RebarHostCategory_Stairs {
            get {
                return ResourceManager.GetString("RebarHostCategory_Stairs", resourceCulture);
            }
        }

        public static string RebarHostCategory_StructuralColumn {
            get {
                return ResourceManager.GetString("RebarHostCategory_StructuralColumn", resourceCulture);
            }
        }

        public static string RebarHostCategory_StructuralFoundation {
            get {
                return ResourceManager.GetString("RebarHostCategory_StructuralFoundation", resourceCulture);
            }
        }

        public static string RebarHostCategory_StructuralFraming {
            get {
                return ResourceManager.GetString("RebarHostCategory_StructuralFraming", resourceCulture);
            }
        }

        public static string RebarHostCategory_Wall {
            get {
                return ResourceManager.GetString("RebarHostCategory_Wall", resourceCulture);
            }
        }

        public static string RebarStyle_Standard {
            get {
                return ResourceManager.GetString("RebarStyle_Standard", resourceCulture);
            }
        }

        public static string RebarStyle_StirrupTie {
            get {
                return ResourceManager.GetString("RebarStyle_StirrupTie", resourceCulture);
            }
        }

        public static string RebarWorkshopInstruction_Bend {
            get {
                return ResourceManager.GetString("RebarWorkshopInstruction_Bend", resourceCulture);
            }
        }

        public static string RebarWorkshopInstruction_KeepStraight {
            get {
                return ResourceManager.GetString("RebarWorkshopInstruction_KeepStraight", resourceCulture);
            }
        }

        public static string RegisteredProjects_ManageColumns_GearIcon_Tooltip {
            get {
                return ResourceManager.GetString("RegisteredProjects_ManageColumns_GearIcon_Tooltip", resourceCulture);
            }
        }

        public static string RelatedElement_GroupName_Families {
            get {
                return ResourceManager.GetString("RelatedElement_GroupName_Families", resourceCulture);
            }
        }

        public static string RelatedElement_GroupName_Instances {
            get {
                return ResourceManager.GetString("RelatedElement_GroupName_Instances", resourceCulture);
            }
        }

        public static string RelatedElement_GroupName_Others {
            get {
                return ResourceManager.GetString("RelatedElement_GroupName_Others", resourceCulture);
            }
        }

        public static string RelatedElement_GroupName_ProjectParameters {
            get {
                return ResourceManager.GetString("RelatedElement_GroupName_ProjectParameters", resourceCulture);
            }
        }

        public static string RelatedElementListControl_AnalyzeDependentsCaption {
            get {
                return ResourceManager.GetString("RelatedElementListControl_AnalyzeDependentsCaption", resourceCulture);
            }
        }

        public static string RelatedElementListControl_AnalyzeUsageCaption {
            get {
                return ResourceManager.GetString("RelatedElementListControl_AnalyzeUsageCaption", resourceCulture);
            }
        }

        public static string RelatedElementListControl_CannotRetrieveUsage {
            get {
                return ResourceManager.GetString("RelatedElementListControl_CannotRetrieveUsage", resourceCulture);
            }
        }

        public static string RelatedElementListControl_NoDependentsFound {
            get {
                return ResourceManager.GetString("RelatedElementListControl_NoDependentsFound", resourceCulture);
            }
        }

        public static string RelatedElementListControl_NoFamiliesFound {
            get {
                return ResourceManager.GetString("RelatedElementListControl_NoFamiliesFound", resourceCulture);
            }
        }

        public static string RelatedElementListControl_NoPropertySelectedMessage_Dependents {
            get {
                return ResourceManager.GetString("RelatedElementListControl_NoPropertySelectedMessage_Dependents", resourceCulture);
            }
        }
    }
}
