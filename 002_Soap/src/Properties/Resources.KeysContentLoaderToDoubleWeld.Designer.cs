namespace Soap.Properties {
    public partial class Resources {
        
        public static string ContentLoader_TaskView_ChooseIndividual_support {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_ChooseIndividual_support", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_MainInstruction {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_MainInstruction", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_MultipleProjectContext_ChooseIndividual {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_MultipleProjectContext_ChooseIndividual", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_MultipleProjectContext_RemoveUnused {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_MultipleProjectContext_RemoveUnused", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_RemoveUnused {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_RemoveUnused", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_RemoveUnused_support {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_RemoveUnused_support", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_AllowThisTime {
            get {
                return ResourceManager.GetString("ContentLoader_View_AllowThisTime", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_CannotWriteToZipFile {
            get {
                return ResourceManager.GetString("ContentLoader_View_CannotWriteToZipFile", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_CleanupMappingClue {
            get {
                return ResourceManager.GetString("ContentLoader_View_CleanupMappingClue", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_CleanupMappingClueForSharedParam {
            get {
                return ResourceManager.GetString("ContentLoader_View_CleanupMappingClueForSharedParam", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ClearSelectionLinkCaption {
            get {
                return ResourceManager.GetString("ContentLoader_View_ClearSelectionLinkCaption", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ConfigureMappings {
            get {
                return ResourceManager.GetString("ContentLoader_View_ConfigureMappings", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Desc_EffectivelyRename {
            get {
                return ResourceManager.GetString("ContentLoader_View_Desc_EffectivelyRename", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Desc_Rename {
            get {
                return ResourceManager.GetString("ContentLoader_View_Desc_Rename", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Desc_Replace {
            get {
                return ResourceManager.GetString("ContentLoader_View_Desc_Replace", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Description_KeepExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_Description_KeepExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Description_Remove_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_Description_Remove_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Description_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_Description_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Description_Transitive_Remove_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_Description_Transitive_Remove_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Description_Transitive_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_Description_Transitive_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Allow_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Allow_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Allow_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Allow_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Remove_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Remove_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Remove_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Remove_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Rename_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Rename_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Rename_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Rename_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Replace_RemoveExistingRule {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Replace_RemoveExistingRule", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DescTooltip_Replace_ThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_View_DescTooltip_Replace_ThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_DevTest {
            get {
                return ResourceManager.GetString("ContentLoader_View_DevTest", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_EditMappingTooltip {
            get {
                return ResourceManager.GetString("ContentLoader_View_EditMappingTooltip", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ElementTextColorTip {
            get {
                return ResourceManager.GetString("ContentLoader_View_ElementTextColorTip", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ExportFamiliesDefaultZipName {
            get {
                return ResourceManager.GetString("ContentLoader_View_ExportFamiliesDefaultZipName", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ExportFamiliesToZipCheckbox {
            get {
                return ResourceManager.GetString("ContentLoader_View_ExportFamiliesToZipCheckbox", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ExportFamiliesToZipCheckbox_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_ExportFamiliesToZipCheckbox_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Families_Indirectly_Used {
            get {
                return ResourceManager.GetString("ContentLoader_View_Families_Indirectly_Used", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Families_to_be_saved {
            get {
                return ResourceManager.GetString("ContentLoader_View_Families_to_be_saved", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FamiliesAndTypes {
            get {
                return ResourceManager.GetString("ContentLoader_View_FamiliesAndTypes", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FamiliesAndTypes_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_FamiliesAndTypes_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FamilyTypes {
            get {
                return ResourceManager.GetString("ContentLoader_View_FamilyTypes", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FamilyTypes_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_FamilyTypes_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FillPatterns {
            get {
                return ResourceManager.GetString("ContentLoader_View_FillPatterns", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FillPatterns_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_FillPatterns_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FillPatternType_Drafting {
            get {
                return ResourceManager.GetString("ContentLoader_View_FillPatternType_Drafting", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FillPatternType_Model {
            get {
                return ResourceManager.GetString("ContentLoader_View_FillPatternType_Model", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_FillPatternType_None {
            get {
                return ResourceManager.GetString("ContentLoader_View_FillPatternType_None", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LegendComponents {
            get {
                return ResourceManager.GetString("ContentLoader_View_LegendComponents", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LinePatterns {
            get {
                return ResourceManager.GetString("ContentLoader_View_LinePatterns", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LinePatterns_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_LinePatterns_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LineStyles {
            get {
                return ResourceManager.GetString("ContentLoader_View_LineStyles", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LineStyles_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_LineStyles_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LoadClassifications {
            get {
                return ResourceManager.GetString("ContentLoader_View_LoadClassifications", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_LoadClassifications_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_LoadClassifications_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MainInstruction {
            get {
                return ResourceManager.GetString("ContentLoader_View_MainInstruction", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Map {
            get {
                return ResourceManager.GetString("ContentLoader_View_Map", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MappingCookieElementIsNotEditable {
            get {
                return ResourceManager.GetString("ContentLoader_View_MappingCookieElementIsNotEditable", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MappingCookieElementIsNotEditable_Part1_MultipleProject {
            get {
                return ResourceManager.GetString("ContentLoader_View_MappingCookieElementIsNotEditable_Part1_MultipleProject", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MappingCookieElementIsNotEditable_Part1_SingleProject {
            get {
                return ResourceManager.GetString("ContentLoader_View_MappingCookieElementIsNotEditable_Part1_SingleProject", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MapTo {
            get {
                return ResourceManager.GetString("ContentLoader_View_MapTo", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Materials {
            get {
                return ResourceManager.GetString("ContentLoader_View_Materials", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Materials_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_Materials_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_MultipleProjectContext_MainInstruction {
            get {
                return ResourceManager.GetString("ContentLoader_View_MultipleProjectContext_MainInstruction", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_NestedSharedFamilies {
            get {
                return ResourceManager.GetString("ContentLoader_View_NestedSharedFamilies", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_NoFamiliesAffectedForExport {
            get {
                return ResourceManager.GetString("ContentLoader_View_NoFamiliesAffectedForExport", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_NotUsed {
            get {
                return ResourceManager.GetString("ContentLoader_View_NotUsed", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_OneFamilyTypeValidation {
            get {
                return ResourceManager.GetString("ContentLoader_View_OneFamilyTypeValidation", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_OneTimeMappingToggleButtonTooltip {
            get {
                return ResourceManager.GetString("ContentLoader_View_OneTimeMappingToggleButtonTooltip", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Others {
            get {
                return ResourceManager.GetString("ContentLoader_View_Others", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Patterns {
            get {
                return ResourceManager.GetString("ContentLoader_View_Patterns", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ProcessButton {
            get {
                return ResourceManager.GetString("ContentLoader_View_ProcessButton", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ProjectNotRegistered {
            get {
                return ResourceManager.GetString("ContentLoader_View_ProjectNotRegistered", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_RemoveMappingTooltip {
            get {
                return ResourceManager.GetString("ContentLoader_View_RemoveMappingTooltip", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Rename {
            get {
                return ResourceManager.GetString("ContentLoader_View_Rename", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_RenameButtonTooltip {
            get {
                return ResourceManager.GetString("ContentLoader_View_RenameButtonTooltip", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Select {
            get {
                return ResourceManager.GetString("ContentLoader_View_Select", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SelectAll {
            get {
                return ResourceManager.GetString("ContentLoader_View_SelectAll", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SelectNone {
            get {
                return ResourceManager.GetString("ContentLoader_View_SelectNone", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SharedParameters {
            get {
                return ResourceManager.GetString("ContentLoader_View_SharedParameters", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SharedParameters_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_SharedParameters_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ShowDependencies {
            get {
                return ResourceManager.GetString("ContentLoader_View_ShowDependencies", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ShowLess {
            get {
                return ResourceManager.GetString("ContentLoader_View_ShowLess", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ShowMore {
            get {
                return ResourceManager.GetString("ContentLoader_View_ShowMore", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SomeFamiliesCouldNotBeUpdated {
            get {
                return ResourceManager.GetString("ContentLoader_View_SomeFamiliesCouldNotBeUpdated", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Subcategories {
            get {
                return ResourceManager.GetString("ContentLoader_View_Subcategories", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Subcategories_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_Subcategories_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SuggestionButton {
            get {
                return ResourceManager.GetString("ContentLoader_View_SuggestionButton", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SystemFamilySecondaryCaption {
            get {
                return ResourceManager.GetString("ContentLoader_View_SystemFamilySecondaryCaption", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SystemFamilyTypes {
            get {
                return ResourceManager.GetString("ContentLoader_View_SystemFamilyTypes", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_SystemFamilyTypes_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_SystemFamilyTypes_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Title {
            get {
                return ResourceManager.GetString("ContentLoader_View_Title", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Title_IncomingProperties {
            get {
                return ResourceManager.GetString("ContentLoader_View_Title_IncomingProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Title_ReviewChanges {
            get {
                return ResourceManager.GetString("ContentLoader_View_Title_ReviewChanges", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_UpdateFamilyFilesCheckbox {
            get {
                return ResourceManager.GetString("ContentLoader_View_UpdateFamilyFilesCheckbox", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_UpdateFamilyFilesCheckbox_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_UpdateFamilyFilesCheckbox_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_Used {
            get {
                return ResourceManager.GetString("ContentLoader_View_Used", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ViewFilters {
            get {
                return ResourceManager.GetString("ContentLoader_View_ViewFilters", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ViewFilters_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_ViewFilters_singular", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ViewTemplates {
            get {
                return ResourceManager.GetString("ContentLoader_View_ViewTemplates", resourceCulture);
            }
        }
        
        public static string ContentLoader_View_ViewTemplates_singular {
            get {
                return ResourceManager.GetString("ContentLoader_View_ViewTemplates_singular", resourceCulture);
            }
        }
        
        public static string Contextual_Help {
            get {
                return ResourceManager.GetString("Contextual_Help", resourceCulture);
            }
        }
        
        public static string CoordinateBaseType_InternalOrigin {
            get {
                return ResourceManager.GetString("CoordinateBaseType_InternalOrigin", resourceCulture);
            }
        }
        
        public static string CoordinateBaseType_ProjectBasePoint {
            get {
                return ResourceManager.GetString("CoordinateBaseType_ProjectBasePoint", resourceCulture);
            }
        }
        
        public static string CoordinateBaseType_SurveyPoint {
            get {
                return ResourceManager.GetString("CoordinateBaseType_SurveyPoint", resourceCulture);
            }
        }
        
        public static string CopyPaste_Caption {
            get {
                return ResourceManager.GetString("CopyPaste_Caption", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_AreaBoundaryLine {
            get {
                return ResourceManager.GetString("CopyProtection_Command_AreaBoundaryLine", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_CADImports {
            get {
                return ResourceManager.GetString("CopyProtection_Command_CADImports", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_CADLinks {
            get {
                return ResourceManager.GetString("CopyProtection_Command_CADLinks", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_ElementsFromLinks {
            get {
                return ResourceManager.GetString("CopyProtection_Command_ElementsFromLinks", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_Grids {
            get {
                return ResourceManager.GetString("CopyProtection_Command_Grids", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_InPlaceFamilies {
            get {
                return ResourceManager.GetString("CopyProtection_Command_InPlaceFamilies", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_Levels {
            get {
                return ResourceManager.GetString("CopyProtection_Command_Levels", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_Rooms {
            get {
                return ResourceManager.GetString("CopyProtection_Command_Rooms", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_RoomSeparationLines {
            get {
                return ResourceManager.GetString("CopyProtection_Command_RoomSeparationLines", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_RvtLinks {
            get {
                return ResourceManager.GetString("CopyProtection_Command_RvtLinks", resourceCulture);
            }
        }
        
        public static string CopyProtection_Command_SpaceSeparationLines {
            get {
                return ResourceManager.GetString("CopyProtection_Command_SpaceSeparationLines", resourceCulture);
            }
        }
        
        public static string CopyProtectionSettingView_Caption {
            get {
                return ResourceManager.GetString("CopyProtectionSettingView_Caption", resourceCulture);
            }
        }
        
        public static string CopyProtectionSettingView_Title {
            get {
                return ResourceManager.GetString("CopyProtectionSettingView_Title", resourceCulture);
            }
        }
        
        public static string Countersinks {
            get {
                return ResourceManager.GetString("Countersinks", resourceCulture);
            }
        }
        
        public static string Countersunkhole {
            get {
                return ResourceManager.GetString("Countersunkhole", resourceCulture);
            }
        }
        
        public static string Custom {
            get {
                return ResourceManager.GetString("Custom", resourceCulture);
            }
        }
        
        public static string Custom_YesNo_No {
            get {
                return ResourceManager.GetString("Custom_YesNo_No", resourceCulture);
            }
        }
        
        public static string Custom_YesNo_Yes {
            get {
                return ResourceManager.GetString("Custom_YesNo_Yes", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Dark_protected_templates16 {
            get {
                object obj = ResourceManager.GetObject("Dark_protected_templates16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Dark_protected_templates32 {
            get {
                object obj = ResourceManager.GetObject("Dark_protected_templates32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Dark_protected_types16 {
            get {
                object obj = ResourceManager.GetObject("Dark_protected_types16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Dark_protected_types32 {
            get {
                object obj = ResourceManager.GetObject("Dark_protected_types32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap DefaultProjectPreview {
            get {
                object obj = ResourceManager.GetObject("DefaultProjectPreview", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Degrees {
            get {
                return ResourceManager.GetString("Degrees", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap delete16 {
            get {
                object obj = ResourceManager.GetObject("delete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap deleteDisabled16 {
            get {
                object obj = ResourceManager.GetObject("deleteDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string DeleteProjectConfig_confirmation {
            get {
                return ResourceManager.GetString("DeleteProjectConfig_confirmation", resourceCulture);
            }
        }
        
        public static string DetailItems {
            get {
                return ResourceManager.GetString("DetailItems", resourceCulture);
            }
        }
        
        public static string DetectingDuplicates_Caption {
            get {
                return ResourceManager.GetString("DetectingDuplicates_Caption", resourceCulture);
            }
        }
        
        public static string DialogValue_ActivityInterventionMode_Disable {
            get {
                return ResourceManager.GetString("DialogValue_ActivityInterventionMode_Disable", resourceCulture);
            }
        }
        
        public static string DialogValue_ActivityInterventionMode_Monitor {
            get {
                return ResourceManager.GetString("DialogValue_ActivityInterventionMode_Monitor", resourceCulture);
            }
        }
        
        public static string DialogValue_ActivityInterventionMode_Warning {
            get {
                return ResourceManager.GetString("DialogValue_ActivityInterventionMode_Warning", resourceCulture);
            }
        }
        
        public static string DiameterDimensionStyle {
            get {
                return ResourceManager.GetString("DiameterDimensionStyle", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_AddParametersToLabel {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_AddParametersToLabel", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_DimensionParameters {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_DimensionParameters", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_EditParameterUnitsFormat {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_EditParameterUnitsFormat", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_LabelParameters {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_LabelParameters", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_MoveParameterDown {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_MoveParameterDown", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_MoveParameterUp {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_MoveParameterUp", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_ParameterName {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_ParameterName", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_Prefix {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_Prefix", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_RemoveParameterFromLabel {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_RemoveParameterFromLabel", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_SelectParameters {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_SelectParameters", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_Spaces {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_Spaces", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_Suffix {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_Suffix", resourceCulture);
            }
        }
        
        public static string DimensionEqualityFormulaView_Title {
            get {
                return ResourceManager.GetString("DimensionEqualityFormulaView_Title", resourceCulture);
            }
        }
        
        public static string DimensionLeaderType_Arc {
            get {
                return ResourceManager.GetString("DimensionLeaderType_Arc", resourceCulture);
            }
        }
        
        public static string DimensionLeaderType_Line {
            get {
                return ResourceManager.GetString("DimensionLeaderType_Line", resourceCulture);
            }
        }
        
        public static string DimensionStringType_Baseline {
            get {
                return ResourceManager.GetString("DimensionStringType_Baseline", resourceCulture);
            }
        }
        
        public static string DimensionStringType_Continuous {
            get {
                return ResourceManager.GetString("DimensionStringType_Continuous", resourceCulture);
            }
        }
        
        public static string DimensionStringType_Ordinate {
            get {
                return ResourceManager.GetString("DimensionStringType_Ordinate", resourceCulture);
            }
        }
        
        public static string DisableModeView_AddInstantEmailNotification_Checkbox {
            get {
                return ResourceManager.GetString("DisableModeView_AddInstantEmailNotification_Checkbox", resourceCulture);
            }
        }
        
        public static string DisableModeView_DialogDescription {
            get {
                return ResourceManager.GetString("DisableModeView_DialogDescription", resourceCulture);
            }
        }
        
        public static string DisableModeView_DisabledLabel {
            get {
                return ResourceManager.GetString("DisableModeView_DisabledLabel", resourceCulture);
            }
        }
        
        public static string DisableModeView_RequireComment_Checkbox {
            get {
                return ResourceManager.GetString("DisableModeView_RequireComment_Checkbox", resourceCulture);
            }
        }
        
        public static string DisableModeView_Title {
            get {
                return ResourceManager.GetString("DisableModeView_Title", resourceCulture);
            }
        }
        
        public static string DisableModeView_WarningOnlyLabel {
            get {
                return ResourceManager.GetString("DisableModeView_WarningOnlyLabel", resourceCulture);
            }
        }
        
        public static string Discipline_Architecture {
            get {
                return ResourceManager.GetString("Discipline_Architecture", resourceCulture);
            }
        }
        
        public static string Discipline_Common {
            get {
                return ResourceManager.GetString("Discipline_Common", resourceCulture);
            }
        }
        
        public static string Discipline_Coordination {
            get {
                return ResourceManager.GetString("Discipline_Coordination", resourceCulture);
            }
        }
        
        public static string Discipline_Electrical {
            get {
                return ResourceManager.GetString("Discipline_Electrical", resourceCulture);
            }
        }
        
        public static string Discipline_Infrastructure {
            get {
                return ResourceManager.GetString("Discipline_Infrastructure", resourceCulture);
            }
        }
        
        public static string Discipline_Mechanical {
            get {
                return ResourceManager.GetString("Discipline_Mechanical", resourceCulture);
            }
        }
        
        public static string Discipline_Piping {
            get {
                return ResourceManager.GetString("Discipline_Piping", resourceCulture);
            }
        }
        
        public static string Discipline_Structure {
            get {
                return ResourceManager.GetString("Discipline_Structure", resourceCulture);
            }
        }
        
        public static string DisplayStyle_HLR {
            get {
                return ResourceManager.GetString("DisplayStyle_HLR", resourceCulture);
            }
        }
        
        public static string DisplayStyle_Wireframe {
            get {
                return ResourceManager.GetString("DisplayStyle_Wireframe", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Basesupportused {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Basesupportused", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Rootpreparedandcounterpositionfinished {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Rootpreparedandcounterpositionfinished", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Shimused {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Shimused", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Staggered {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Staggered", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Standard {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Standard", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Weldconnectionswithoutnotch {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Weldconnectionswithoutnotch", resourceCulture);
            }
        }
        
        public static string DoubleWeldPreparation_Weldleveledbyadditionalprocessing {
            get {
                return ResourceManager.GetString("DoubleWeldPreparation_Weldleveledbyadditionalprocessing", resourceCulture);
            }
        }
    }
}
