namespace Soap.Properties {
    public partial class Resources {
        
        public static string TextBackgroundType_Transparent {
            get {
                return ResourceManager.GetString("TextBackgroundType_Transparent", resourceCulture);
            }
        }
        
        public static string TextLocationType_Above {
            get {
                return ResourceManager.GetString("TextLocationType_Above", resourceCulture);
            }
        }
        
        public static string TextLocationType_Inline {
            get {
                return ResourceManager.GetString("TextLocationType_Inline", resourceCulture);
            }
        }
        
        public static string TextOrientationType_Horizontal {
            get {
                return ResourceManager.GetString("TextOrientationType_Horizontal", resourceCulture);
            }
        }
        
        public static string TextOrientationType_Vertical {
            get {
                return ResourceManager.GetString("TextOrientationType_Vertical", resourceCulture);
            }
        }
        
        public static string Threadedhole {
            get {
                return ResourceManager.GetString("Threadedhole", resourceCulture);
            }
        }
        
        public static string TopBottomValueType_EastWest {
            get {
                return ResourceManager.GetString("TopBottomValueType_EastWest", resourceCulture);
            }
        }
        
        public static string TopBottomValueType_None {
            get {
                return ResourceManager.GetString("TopBottomValueType_None", resourceCulture);
            }
        }
        
        public static string TopBottomValueType_NorthSouth {
            get {
                return ResourceManager.GetString("TopBottomValueType_NorthSouth", resourceCulture);
            }
        }
        
        public static string Transaction_Array {
            get {
                return ResourceManager.GetString("Transaction_Array", resourceCulture);
            }
        }
        
        public static string Transaction_ArrayGroup {
            get {
                return ResourceManager.GetString("Transaction_ArrayGroup", resourceCulture);
            }
        }
        
        public static string Transaction_AssemblyCodeSettings {
            get {
                return ResourceManager.GetString("Transaction_AssemblyCodeSettings", resourceCulture);
            }
        }
        
        public static string Transaction_BrowserOrganization {
            get {
                return ResourceManager.GetString("Transaction_BrowserOrganization", resourceCulture);
            }
        }
        
        public static string Transaction_Copy {
            get {
                return ResourceManager.GetString("Transaction_Copy", resourceCulture);
            }
        }
        
        public static string Transaction_Copy_FromCopyMonitor {
            get {
                return ResourceManager.GetString("Transaction_Copy_FromCopyMonitor", resourceCulture);
            }
        }
        
        public static string Transaction_CopyMonitor {
            get {
                return ResourceManager.GetString("Transaction_CopyMonitor", resourceCulture);
            }
        }
        
        public static string Transaction_CreateAssembly {
            get {
                return ResourceManager.GetString("Transaction_CreateAssembly", resourceCulture);
            }
        }
        
        public static string Transaction_CreateRevitlinkinstance {
            get {
                return ResourceManager.GetString("Transaction_CreateRevitlinkinstance", resourceCulture);
            }
        }
        
        public static string Transaction_Decal {
            get {
                return ResourceManager.GetString("Transaction_Decal", resourceCulture);
            }
        }
        
        public static string Transaction_DeleteSelection {
            get {
                return ResourceManager.GetString("Transaction_DeleteSelection", resourceCulture);
            }
        }
        
        public static string Transaction_DemandFactors {
            get {
                return ResourceManager.GetString("Transaction_DemandFactors", resourceCulture);
            }
        }
        
        public static string Transaction_Demolish {
            get {
                return ResourceManager.GetString("Transaction_Demolish", resourceCulture);
            }
        }
        
        public static string Transaction_DetailLevel {
            get {
                return ResourceManager.GetString("Transaction_DetailLevel", resourceCulture);
            }
        }
        
        public static string Transaction_Door {
            get {
                return ResourceManager.GetString("Transaction_Door", resourceCulture);
            }
        }
        
        public static string Transaction_EditElevationProfile {
            get {
                return ResourceManager.GetString("Transaction_EditElevationProfile", resourceCulture);
            }
        }
        
        public static string Transaction_ElectricalSettings {
            get {
                return ResourceManager.GetString("Transaction_ElectricalSettings", resourceCulture);
            }
        }
        
        public static string Transaction_Family {
            get {
                return ResourceManager.GetString("Transaction_Family", resourceCulture);
            }
        }
        
        public static string Transaction_FilledRegion {
            get {
                return ResourceManager.GetString("Transaction_FilledRegion", resourceCulture);
            }
        }
        
        public static string Transaction_FillPattern {
            get {
                return ResourceManager.GetString("Transaction_FillPattern", resourceCulture);
            }
        }
        
        public static string Transaction_Finish_Family {
            get {
                return ResourceManager.GetString("Transaction_Finish_Family", resourceCulture);
            }
        }
        
        public static string Transaction_FinishAssemblyEdit {
            get {
                return ResourceManager.GetString("Transaction_FinishAssemblyEdit", resourceCulture);
            }
        }
        
        public static string Transaction_Finishmode {
            get {
                return ResourceManager.GetString("Transaction_Finishmode", resourceCulture);
            }
        }
        
        public static string Transaction_Finishsketch {
            get {
                return ResourceManager.GetString("Transaction_Finishsketch", resourceCulture);
            }
        }
        
        public static string Transaction_Group {
            get {
                return ResourceManager.GetString("Transaction_Group", resourceCulture);
            }
        }
        
        public static string Transaction_HideOrIsolate {
            get {
                return ResourceManager.GetString("Transaction_HideOrIsolate", resourceCulture);
            }
        }
        
        public static string Transaction_ImportVectorData {
            get {
                return ResourceManager.GetString("Transaction_ImportVectorData", resourceCulture);
            }
        }
        
        public static string Transaction_LinePattern {
            get {
                return ResourceManager.GetString("Transaction_LinePattern", resourceCulture);
            }
        }
        
        public static string Transaction_LineStyles {
            get {
                return ResourceManager.GetString("Transaction_LineStyles", resourceCulture);
            }
        }
        
        public static string Transaction_LineWeights {
            get {
                return ResourceManager.GetString("Transaction_LineWeights", resourceCulture);
            }
        }
        
        public static string Transaction_Linework {
            get {
                return ResourceManager.GetString("Transaction_Linework", resourceCulture);
            }
        }
        
        public static string Transaction_LinkRevitproject {
            get {
                return ResourceManager.GetString("Transaction_LinkRevitproject", resourceCulture);
            }
        }
        
        public static string Transaction_LoadClassifications {
            get {
                return ResourceManager.GetString("Transaction_LoadClassifications", resourceCulture);
            }
        }
        
        public static string Transaction_MaskingRegion {
            get {
                return ResourceManager.GetString("Transaction_MaskingRegion", resourceCulture);
            }
        }
        
        public static string Transaction_Material {
            get {
                return ResourceManager.GetString("Transaction_Material", resourceCulture);
            }
        }
        
        public static string Transaction_MirrorCopy {
            get {
                return ResourceManager.GetString("Transaction_MirrorCopy", resourceCulture);
            }
        }
        
        public static string Transaction_ModifyElementAttribute {
            get {
                return ResourceManager.GetString("Transaction_ModifyElementAttribute", resourceCulture);
            }
        }
        
        public static string Transaction_ModifyTypeAttribute {
            get {
                return ResourceManager.GetString("Transaction_ModifyTypeAttribute", resourceCulture);
            }
        }
        
        public static string Transaction_ObjectStyles {
            get {
                return ResourceManager.GetString("Transaction_ObjectStyles", resourceCulture);
            }
        }
        
        public static string Transaction_Opening {
            get {
                return ResourceManager.GetString("Transaction_Opening", resourceCulture);
            }
        }
        
        public static string Transaction_Paint {
            get {
                return ResourceManager.GetString("Transaction_Paint", resourceCulture);
            }
        }
        
        public static string Transaction_Paste {
            get {
                return ResourceManager.GetString("Transaction_Paste", resourceCulture);
            }
        }
        
        public static string Transaction_ProjectUnits {
            get {
                return ResourceManager.GetString("Transaction_ProjectUnits", resourceCulture);
            }
        }
        
        public static string Transaction_Purgeunused {
            get {
                return ResourceManager.GetString("Transaction_Purgeunused", resourceCulture);
            }
        }
        
        public static string Transaction_ReloadLatest {
            get {
                return ResourceManager.GetString("Transaction_ReloadLatest", resourceCulture);
            }
        }
        
        public static string Transaction_SetupPlacementTool {
            get {
                return ResourceManager.GetString("Transaction_SetupPlacementTool", resourceCulture);
            }
        }
        
        public static string Transaction_TogglePin {
            get {
                return ResourceManager.GetString("Transaction_TogglePin", resourceCulture);
            }
        }
        
        public static string Transaction_TrimOrExtendMultipleElements {
            get {
                return ResourceManager.GetString("Transaction_TrimOrExtendMultipleElements", resourceCulture);
            }
        }
        
        public static string Transaction_TrimOrExtendSingleElement {
            get {
                return ResourceManager.GetString("Transaction_TrimOrExtendSingleElement", resourceCulture);
            }
        }
        
        public static string Transaction_TrimOrExtendToCorner {
            get {
                return ResourceManager.GetString("Transaction_TrimOrExtendToCorner", resourceCulture);
            }
        }
        
        public static string Transaction_Ungroup {
            get {
                return ResourceManager.GetString("Transaction_Ungroup", resourceCulture);
            }
        }
        
        public static string Transaction_Unpin {
            get {
                return ResourceManager.GetString("Transaction_Unpin", resourceCulture);
            }
        }
        
        public static string Transaction_ViewFilter {
            get {
                return ResourceManager.GetString("Transaction_ViewFilter", resourceCulture);
            }
        }
        
        public static string Transaction_ViewFilters {
            get {
                return ResourceManager.GetString("Transaction_ViewFilters", resourceCulture);
            }
        }
        
        public static string Transaction_ViewSpecificElementGraphics {
            get {
                return ResourceManager.GetString("Transaction_ViewSpecificElementGraphics", resourceCulture);
            }
        }
        
        public static string Transaction_ViewTemplates {
            get {
                return ResourceManager.GetString("Transaction_ViewTemplates", resourceCulture);
            }
        }
        
        public static string Transaction_VisibilityOrGraphics {
            get {
                return ResourceManager.GetString("Transaction_VisibilityOrGraphics", resourceCulture);
            }
        }
        
        public static string Transaction_Wall {
            get {
                return ResourceManager.GetString("Transaction_Wall", resourceCulture);
            }
        }
        
        public static string Transaction_Window {
            get {
                return ResourceManager.GetString("Transaction_Window", resourceCulture);
            }
        }
        
        public static string Transaction_Worksets {
            get {
                return ResourceManager.GetString("Transaction_Worksets", resourceCulture);
            }
        }
        
        public static string TransitioningContentControl_TransitionNotFound {
            get {
                return ResourceManager.GetString("TransitioningContentControl_TransitionNotFound", resourceCulture);
            }
        }
        
        public static string TransitiotioningContentControl_IsTransitioningReadOnly {
            get {
                return ResourceManager.GetString("TransitiotioningContentControl_IsTransitioningReadOnly", resourceCulture);
            }
        }
        
        public static string TransitiveConflict_View_ConflictBoxTitle {
            get {
                return ResourceManager.GetString("TransitiveConflict_View_ConflictBoxTitle", resourceCulture);
            }
        }
        
        public static string TransitiveConflict_View_QuestionMessage {
            get {
                return ResourceManager.GetString("TransitiveConflict_View_QuestionMessage", resourceCulture);
            }
        }
        
        public static string TransitiveConflict_View_Title {
            get {
                return ResourceManager.GetString("TransitiveConflict_View_Title", resourceCulture);
            }
        }
        
        public static string Unassigned {
            get {
                return ResourceManager.GetString("Unassigned", resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap unchecked64 {
            get {
                object obj = ResourceManager.GetObject("unchecked64", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string UnitActionDialog_ButtonName_Generic {
            get {
                return ResourceManager.GetString("UnitActionDialog_ButtonName_Generic", resourceCulture);
            }
        }
        
        public static string UnitActionDialog_ButtonName_Imperial {
            get {
                return ResourceManager.GetString("UnitActionDialog_ButtonName_Imperial", resourceCulture);
            }
        }
        
        public static string UnitActionDialog_ButtonName_Metric {
            get {
                return ResourceManager.GetString("UnitActionDialog_ButtonName_Metric", resourceCulture);
            }
        }
        
        public static string Update_Mapping_Configuration_confirmation {
            get {
                return ResourceManager.GetString("Update_Mapping_Configuration_confirmation", resourceCulture);
            }
        }
        
        public static string Update_Project_Configuration_confirmation {
            get {
                return ResourceManager.GetString("Update_Project_Configuration_confirmation", resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap upExpandArrow {
            get {
                object obj = ResourceManager.GetObject("upExpandArrow", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Upload_Choose_units {
            get {
                return ResourceManager.GetString("Upload_Choose_units", resourceCulture);
            }
        }
        
        public static string Uptolevel {
            get {
                return ResourceManager.GetString("Uptolevel", resourceCulture);
            }
        }
        
        public static string UserCommandOverridesView_Title {
            get {
                return ResourceManager.GetString("UserCommandOverridesView_Title", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_CommandColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_CommandColumnName", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_DateColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_DateColumnName", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_DefaultSettingColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_DefaultSettingColumnName", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_Filter_ShowUsersOfAllMyProjects {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_Filter_ShowUsersOfAllMyProjects", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_Filter_ShowUsersOfOpenProjects {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_Filter_ShowUsersOfOpenProjects", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_Info_Textblock {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_Info_Textblock", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_PreferenceColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_PreferenceColumnName", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_RemoveUserOverride_Button {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_RemoveUserOverride_Button", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_UserCanEditColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_UserCanEditColumnName", resourceCulture);
            }
        }
        
        public static string UserCommandOverrideView_UsernameColumnName {
            get {
                return ResourceManager.GetString("UserCommandOverrideView_UsernameColumnName", resourceCulture);
            }
        }
        
        public static string UserCommands_Propagate_Tooltip {
            get {
                return ResourceManager.GetString("UserCommands_Propagate_Tooltip", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_CopyInPlaceFamily_AdminDefaultMessage {
            get {
                return ResourceManager.GetString("UserInteractionSettings_CopyInPlaceFamily_AdminDefaultMessage", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_MirrorFamily_AdminDefaultMessage {
            get {
                return ResourceManager.GetString("UserInteractionSettings_MirrorFamily_AdminDefaultMessage", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_NewPostableCommand_Default_Message {
            get {
                return ResourceManager.GetString("UserInteractionSettings_NewPostableCommand_Default_Message", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_OverwriteFamily_AdminDefaultMessage {
            get {
                return ResourceManager.GetString("UserInteractionSettings_OverwriteFamily_AdminDefaultMessage", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_RevitCommand_ModeType_Guide {
            get {
                return ResourceManager.GetString("UserInteractionSettings_RevitCommand_ModeType_Guide", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_RevitCommand_ModeType_Monitor {
            get {
                return ResourceManager.GetString("UserInteractionSettings_RevitCommand_ModeType_Monitor", resourceCulture);
            }
        }
        
        public static string UserInteractionSettings_RevitCommand_ModeType_Prevent {
            get {
                return ResourceManager.GetString("UserInteractionSettings_RevitCommand_ModeType_Prevent", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CategoryFilter_FileSpecific {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CategoryFilter_FileSpecific", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CategoryFilter_Protect {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CategoryFilter_Protect", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CategoryFilter_Standards {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CategoryFilter_Standards", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CategoryFilter_Worksharing {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CategoryFilter_Worksharing", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_Comment_Textblock {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_Comment_Textblock", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CopyInPlaceFamilies_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CopyInPlaceFamilies_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_CopyInPlaceFamilies_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_CopyInPlaceFamilies_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_DeleteWithDependents_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_DeleteWithDependents_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_DeleteWithDependents_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_DeleteWithDependents_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_DuplicateProperties_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_DuplicateProperties_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_DuplicateProperties_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_DuplicateProperties_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EditFamilies_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EditFamilies_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EditFamilies_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EditFamilies_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableParameterPrompts_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableParameterPrompts_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableParameterPrompts_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableParameterPrompts_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableRunWorksetAutomatically_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableRunWorksetAutomatically_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableRunWorksetAutomatically_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableRunWorksetAutomatically_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableSetActiveWorkset_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableSetActiveWorkset_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableSetActiveWorkset_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableSetActiveWorkset_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableViewportSelectionTool_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableViewportSelectionTool_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableViewportSelectionTool_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableViewportSelectionTool_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableWorksetSharing_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableWorksetSharing_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_EnableWorksetSharing_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_EnableWorksetSharing_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_FamilyLibrarySettings_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_FamilyLibrarySettings_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_FamilyLibrarySettings_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_FamilyLibrarySettings_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_GroupProtection_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_GroupProtection_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_GroupProtection_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_GroupProtection_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_HideElementsInView_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_HideElementsInView_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_HideElementsInView_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_HideElementsInView_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_LibrarySettings_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_LibrarySettings_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_LibrarySettings_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_LibrarySettings_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_MirrorProtectionSettings_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_MirrorProtectionSettings_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_MirrorProtectionSettings_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_MirrorProtectionSettings_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyTypePropertiesRules_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyTypePropertiesRules_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyTypePropertiesRules_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyTypePropertiesRules_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyViewFilterRules_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyViewFilterRules_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyViewFilterRules_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyViewFilterRules_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyViewTemplateRules_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyViewTemplateRules_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ModifyViewTemplateRules_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ModifyViewTemplateRules_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ProtectedFamily_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ProtectedFamily_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ProtectedFamily_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ProtectedFamily_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ProtectedPin_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ProtectedPin_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_ProtectedPin_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_ProtectedPin_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_RememberWhenRenameFamilies_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_RememberWhenRenameFamilies_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_RememberWhenRenameFamilies_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_RememberWhenRenameFamilies_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SuppressPromptOnRenameView_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SuppressPromptOnRenameView_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SuppressPromptOnRenameView_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SuppressPromptOnRenameView_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SyncManagement_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SyncManagement_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_SyncManagement_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_SyncManagement_Desc", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_Tooltip_CopyThisSettingToProjectConfig {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_Tooltip_CopyThisSettingToProjectConfig", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_WarningTracking_Checkbox {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_WarningTracking_Checkbox", resourceCulture);
            }
        }
        
        public static string UserInteractionSettingsControl_WarningTracking_Desc {
            get {
                return ResourceManager.GetString("UserInteractionSettingsControl_WarningTracking_Desc", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_Allow_to_apply_pin_protection {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_Allow_to_apply_pin_protection", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_AllowPinProtection_Caption {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_AllowPinProtection_Caption", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_copy_monitoring {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_copy_monitoring", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_importing_CAD {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_importing_CAD", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_linking_revit {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_Prompt_to_pin_and_protect_after_linking_revit", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettings_Re_pin_protected_elements_when_opening_projects {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettings_Re_pin_protected_elements_when_opening_projects", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_CopyInPlace_DescriptionText {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_CopyInPlace_DescriptionText", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_CopyInPlace_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_CopyInPlace_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_Delete_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_Delete_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_Delete_Warning {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_Delete_Warning", resourceCulture);
            }
        }
    }
}
