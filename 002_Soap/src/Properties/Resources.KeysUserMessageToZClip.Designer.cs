namespace Soap.Properties {
    public partial class Resources {

        public static string UserMessageInteractionSettingsView_EditFamily_DescriptionText {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_EditFamily_DescriptionText", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_EditFamily_Info {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_EditFamily_Info", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_EditFamily_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_EditFamily_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_EnterComment_TextBlock {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_EnterComment_TextBlock", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_IsNotify_Checkbox {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_IsNotify_Checkbox", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_IsNotify_Checkbox_Copy_Part {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_IsNotify_Checkbox_Copy_Part", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_IsNotify_Checkbox_Edited_Part {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_IsNotify_Checkbox_Edited_Part", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_IsNotify_Checkbox_Mirrored_Part {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_IsNotify_Checkbox_Mirrored_Part", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_IsNotifyForDeleteDependents_Checkbox {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_IsNotifyForDeleteDependents_Checkbox", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_MirrorFamily_DescriptionText {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_MirrorFamily_DescriptionText", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_MirrorFamily_Info {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_MirrorFamily_Info", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_MirrorFamily_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_MirrorFamily_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_PinProtection_DescriptionText {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_PinProtection_DescriptionText", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_PinProtection_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_PinProtection_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_RequireComment_Checkbox {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_RequireComment_Checkbox", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_RequirePassword_Checkbox {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_RequirePassword_Checkbox", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_Title", resourceCulture);
            }
        }
        
        public static string UserMessageInteractionSettingsView_Warning_Title {
            get {
                return ResourceManager.GetString("UserMessageInteractionSettingsView_Warning_Title", resourceCulture);
            }
        }
        
        public static string ValueRulesetView_FilePath_Caption {
            get {
                return ResourceManager.GetString("ValueRulesetView_FilePath_Caption", resourceCulture);
            }
        }
        
        public static string ValueRulesetView_RuleName_Caption {
            get {
                return ResourceManager.GetString("ValueRulesetView_RuleName_Caption", resourceCulture);
            }
        }
        
        public static string ViewDetailLevel_Coarse {
            get {
                return ResourceManager.GetString("ViewDetailLevel_Coarse", resourceCulture);
            }
        }
        
        public static string ViewDetailLevel_Fine {
            get {
                return ResourceManager.GetString("ViewDetailLevel_Fine", resourceCulture);
            }
        }
        
        public static string ViewDetailLevel_Medium {
            get {
                return ResourceManager.GetString("ViewDetailLevel_Medium", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Architectural {
            get {
                return ResourceManager.GetString("ViewDiscipline_Architectural", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Coordination {
            get {
                return ResourceManager.GetString("ViewDiscipline_Coordination", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Electrical {
            get {
                return ResourceManager.GetString("ViewDiscipline_Electrical", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Mechanical {
            get {
                return ResourceManager.GetString("ViewDiscipline_Mechanical", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Plumbing {
            get {
                return ResourceManager.GetString("ViewDiscipline_Plumbing", resourceCulture);
            }
        }
        
        public static string ViewDiscipline_Structural {
            get {
                return ResourceManager.GetString("ViewDiscipline_Structural", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ViewFilter16 {
            get {
                object obj = ResourceManager.GetObject("ViewFilter16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ViewFilter32 {
            get {
                object obj = ResourceManager.GetObject("ViewFilter32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ViewFilters_CategoriesTitle {
            get {
                return ResourceManager.GetString("ViewFilters_CategoriesTitle", resourceCulture);
            }
        }
        
        public static string ViewFilters_CheckAll {
            get {
                return ResourceManager.GetString("ViewFilters_CheckAll", resourceCulture);
            }
        }
        
        public static string ViewFilters_CheckNone {
            get {
                return ResourceManager.GetString("ViewFilters_CheckNone", resourceCulture);
            }
        }
        
        public static string ViewFilters_FilterList {
            get {
                return ResourceManager.GetString("ViewFilters_FilterList", resourceCulture);
            }
        }
        
        public static string ViewFilters_FilterRules {
            get {
                return ResourceManager.GetString("ViewFilters_FilterRules", resourceCulture);
            }
        }
        
        public static string ViewFilters_Hideuncheckedcategories {
            get {
                return ResourceManager.GetString("ViewFilters_Hideuncheckedcategories", resourceCulture);
            }
        }
        
        public static string ViewFilters_LogicalAndCaption {
            get {
                return ResourceManager.GetString("ViewFilters_LogicalAndCaption", resourceCulture);
            }
        }
        
        public static string ViewFilters_LogicalOrCaption {
            get {
                return ResourceManager.GetString("ViewFilters_LogicalOrCaption", resourceCulture);
            }
        }
        
        public static string ViewFilters_Multiple {
            get {
                return ResourceManager.GetString("ViewFilters_Multiple", resourceCulture);
            }
        }
        
        public static string ViewFilters_SelectCategories {
            get {
                return ResourceManager.GetString("ViewFilters_SelectCategories", resourceCulture);
            }
        }
        
        public static string ViewFilters_ShowAll {
            get {
                return ResourceManager.GetString("ViewFilters_ShowAll", resourceCulture);
            }
        }
        
        public static string ViewFiltersCompareView_Title {
            get {
                return ResourceManager.GetString("ViewFiltersCompareView_Title", resourceCulture);
            }
        }
        
        public static string ViewFiltersView_ChangeCategoriesConfirmation {
            get {
                return ResourceManager.GetString("ViewFiltersView_ChangeCategoriesConfirmation", resourceCulture);
            }
        }
        
        public static string ViewFiltersView_NoItemFound_Message {
            get {
                return ResourceManager.GetString("ViewFiltersView_NoItemFound_Message", resourceCulture);
            }
        }
        
        public static string ViewFiltersView_SelectCategory {
            get {
                return ResourceManager.GetString("ViewFiltersView_SelectCategory", resourceCulture);
            }
        }
        
        public static string ViewPlan_DisplayModel_Donotdisplay {
            get {
                return ResourceManager.GetString("ViewPlan_DisplayModel_Donotdisplay", resourceCulture);
            }
        }
        
        public static string ViewPlan_DisplayModel_Halftone {
            get {
                return ResourceManager.GetString("ViewPlan_DisplayModel_Halftone", resourceCulture);
            }
        }
        
        public static string ViewPlan_DisplayModel_Normal {
            get {
                return ResourceManager.GetString("ViewPlan_DisplayModel_Normal", resourceCulture);
            }
        }
        
        public static string ViewPlan_Orientation_ProjectNorth {
            get {
                return ResourceManager.GetString("ViewPlan_Orientation_ProjectNorth", resourceCulture);
            }
        }
        
        public static string ViewPlan_Orientation_TrueNorth {
            get {
                return ResourceManager.GetString("ViewPlan_Orientation_TrueNorth", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap viewport_selection16 {
            get {
                object obj = ResourceManager.GetObject("viewport_selection16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap viewport_selection32 {
            get {
                object obj = ResourceManager.GetObject("viewport_selection32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Viewports {
            get {
                return ResourceManager.GetString("Viewports", resourceCulture);
            }
        }
        
        public static string ViewportShowTitleOption_No {
            get {
                return ResourceManager.GetString("ViewportShowTitleOption_No", resourceCulture);
            }
        }
        
        public static string ViewportShowTitleOption_WhenMultipleViewports {
            get {
                return ResourceManager.GetString("ViewportShowTitleOption_WhenMultipleViewports", resourceCulture);
            }
        }
        
        public static string ViewportShowTitleOption_Yes {
            get {
                return ResourceManager.GetString("ViewportShowTitleOption_Yes", resourceCulture);
            }
        }
        
        public static string ViewportToolSettings_View_MainMessage {
            get {
                return ResourceManager.GetString("ViewportToolSettings_View_MainMessage", resourceCulture);
            }
        }
        
        public static string ViewportToolSettings_View_MainMessage_FeatureOff {
            get {
                return ResourceManager.GetString("ViewportToolSettings_View_MainMessage_FeatureOff", resourceCulture);
            }
        }
        
        public static string ViewReference {
            get {
                return ResourceManager.GetString("ViewReference", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ViewTemplate16 {
            get {
                object obj = ResourceManager.GetObject("ViewTemplate16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Wall_CrossSection_Slanted {
            get {
                return ResourceManager.GetString("Wall_CrossSection_Slanted", resourceCulture);
            }
        }
        
        public static string Wall_CrossSection_Tapered {
            get {
                return ResourceManager.GetString("Wall_CrossSection_Tapered", resourceCulture);
            }
        }
        
        public static string Wall_CrossSection_Vertical {
            get {
                return ResourceManager.GetString("Wall_CrossSection_Vertical", resourceCulture);
            }
        }
        
        public static string WallFunction_Coreshaft {
            get {
                return ResourceManager.GetString("WallFunction_Coreshaft", resourceCulture);
            }
        }
        
        public static string WallFunction_Exterior {
            get {
                return ResourceManager.GetString("WallFunction_Exterior", resourceCulture);
            }
        }
        
        public static string WallFunction_Foundation {
            get {
                return ResourceManager.GetString("WallFunction_Foundation", resourceCulture);
            }
        }
        
        public static string WallFunction_Interior {
            get {
                return ResourceManager.GetString("WallFunction_Interior", resourceCulture);
            }
        }
        
        public static string WallFunction_Retaining {
            get {
                return ResourceManager.GetString("WallFunction_Retaining", resourceCulture);
            }
        }
        
        public static string WallFunction_Soffit {
            get {
                return ResourceManager.GetString("WallFunction_Soffit", resourceCulture);
            }
        }
        
        public static string WallLocationLine_CoreCenterline {
            get {
                return ResourceManager.GetString("WallLocationLine_CoreCenterline", resourceCulture);
            }
        }
        
        public static string WallLocationLine_CoreExterior {
            get {
                return ResourceManager.GetString("WallLocationLine_CoreExterior", resourceCulture);
            }
        }
        
        public static string WallLocationLine_CoreInterior {
            get {
                return ResourceManager.GetString("WallLocationLine_CoreInterior", resourceCulture);
            }
        }
        
        public static string WallLocationLine_FinishFaceExterior {
            get {
                return ResourceManager.GetString("WallLocationLine_FinishFaceExterior", resourceCulture);
            }
        }
        
        public static string WallLocationLine_FinishFaceInterior {
            get {
                return ResourceManager.GetString("WallLocationLine_FinishFaceInterior", resourceCulture);
            }
        }
        
        public static string WallLocationLine_WallCenterline {
            get {
                return ResourceManager.GetString("WallLocationLine_WallCenterline", resourceCulture);
            }
        }
        
        public static string Warning_Tracking_CommandName {
            get {
                return ResourceManager.GetString("Warning_Tracking_CommandName", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap warning64 {
            get {
                object obj = ResourceManager.GetObject("warning64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string WarningTrackingMasterView_HeaderMessage {
            get {
                return ResourceManager.GetString("WarningTrackingMasterView_HeaderMessage", resourceCulture);
            }
        }
        
        public static string WarningTrackingMasterView_Title {
            get {
                return ResourceManager.GetString("WarningTrackingMasterView_Title", resourceCulture);
            }
        }
        
        public static string WarningTrackingSettings_Customize_warning_settings {
            get {
                return ResourceManager.GetString("WarningTrackingSettings_Customize_warning_settings", resourceCulture);
            }
        }
        
        public static string WarningTrackingSettingsView_ConfirmDeleteWarnings {
            get {
                return ResourceManager.GetString("WarningTrackingSettingsView_ConfirmDeleteWarnings", resourceCulture);
            }
        }
        
        public static string WarningTrackingView_CustomizeWarningsDescription_Textblock {
            get {
                return ResourceManager.GetString("WarningTrackingView_CustomizeWarningsDescription_Textblock", resourceCulture);
            }
        }
        
        public static string WarningTrackingView_IgnoreWarningsDescription_Textblock {
            get {
                return ResourceManager.GetString("WarningTrackingView_IgnoreWarningsDescription_Textblock", resourceCulture);
            }
        }
        
        public static string WarningTrackingView_Information_Tooltip {
            get {
                return ResourceManager.GetString("WarningTrackingView_Information_Tooltip", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap warningTriangle16 {
            get {
                object obj = ResourceManager.GetObject("warningTriangle16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap warningTriangle32 {
            get {
                object obj = ResourceManager.GetObject("warningTriangle32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap warningTriangle64 {
            get {
                object obj = ResourceManager.GetObject("warningTriangle64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Weld_Location_Notdefined {
            get {
                return ResourceManager.GetString("Weld_Location_Notdefined", resourceCulture);
            }
        }
        
        public static string Weld_Location_Shop {
            get {
                return ResourceManager.GetString("Weld_Location_Shop", resourceCulture);
            }
        }
        
        public static string Weld_Location_Site {
            get {
                return ResourceManager.GetString("Weld_Location_Site", resourceCulture);
            }
        }
        
        public static string Weld_SurfaceType_Concave {
            get {
                return ResourceManager.GetString("Weld_SurfaceType_Concave", resourceCulture);
            }
        }
        
        public static string Weld_SurfaceType_Convex {
            get {
                return ResourceManager.GetString("Weld_SurfaceType_Convex", resourceCulture);
            }
        }
        
        public static string Weld_SurfaceType_Flat {
            get {
                return ResourceManager.GetString("Weld_SurfaceType_Flat", resourceCulture);
            }
        }
        
        public static string Weld_SurfaceType_Standard {
            get {
                return ResourceManager.GetString("Weld_SurfaceType_Standard", resourceCulture);
            }
        }
        
        public static string Weld_Type_BevelFilletweld {
            get {
                return ResourceManager.GetString("Weld_Type_BevelFilletweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Counterweld {
            get {
                return ResourceManager.GetString("Weld_Type_Counterweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_DHU {
            get {
                return ResourceManager.GetString("Weld_Type_DHU", resourceCulture);
            }
        }
        
        public static string Weld_Type_DI {
            get {
                return ResourceManager.GetString("Weld_Type_DI", resourceCulture);
            }
        }
        
        public static string Weld_Type_Doublefilletweld {
            get {
                return ResourceManager.GetString("Weld_Type_Doublefilletweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_DU {
            get {
                return ResourceManager.GetString("Weld_Type_DU", resourceCulture);
            }
        }
        
        public static string Weld_Type_Dummy {
            get {
                return ResourceManager.GetString("Weld_Type_Dummy", resourceCulture);
            }
        }
        
        public static string Weld_Type_DY {
            get {
                return ResourceManager.GetString("Weld_Type_DY", resourceCulture);
            }
        }
        
        public static string Weld_Type_FilletBevelweld {
            get {
                return ResourceManager.GetString("Weld_Type_FilletBevelweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_FilletHYweld {
            get {
                return ResourceManager.GetString("Weld_Type_FilletHYweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_FilletJweld {
            get {
                return ResourceManager.GetString("Weld_Type_FilletJweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Filletoncounterweld {
            get {
                return ResourceManager.GetString("Weld_Type_Filletoncounterweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Filletweld {
            get {
                return ResourceManager.GetString("Weld_Type_Filletweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Flangebuttweldingjoint {
            get {
                return ResourceManager.GetString("Weld_Type_Flangebuttweldingjoint", resourceCulture);
            }
        }
        
        public static string Weld_Type_Flangebuttweldingjointwithcounterweld {
            get {
                return ResourceManager.GetString("Weld_Type_Flangebuttweldingjointwithcounterweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_FlareBevel {
            get {
                return ResourceManager.GetString("Weld_Type_FlareBevel", resourceCulture);
            }
        }
        
        public static string Weld_Type_Frontflushweld {
            get {
                return ResourceManager.GetString("Weld_Type_Frontflushweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Halfsquareedgeweld {
            get {
                return ResourceManager.GetString("Weld_Type_Halfsquareedgeweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_HU {
            get {
                return ResourceManager.GetString("Weld_Type_HU", resourceCulture);
            }
        }
        
        public static string Weld_Type_HV {
            get {
                return ResourceManager.GetString("Weld_Type_HV", resourceCulture);
            }
        }
        
        public static string Weld_Type_HY {
            get {
                return ResourceManager.GetString("Weld_Type_HY", resourceCulture);
            }
        }
        
        public static string Weld_Type_HYFilletweld {
            get {
                return ResourceManager.GetString("Weld_Type_HYFilletweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_I {
            get {
                return ResourceManager.GetString("Weld_Type_I", resourceCulture);
            }
        }
        
        public static string Weld_Type_JFilletweld {
            get {
                return ResourceManager.GetString("Weld_Type_JFilletweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_K {
            get {
                return ResourceManager.GetString("Weld_Type_K", resourceCulture);
            }
        }
        
        public static string Weld_Type_Kwebweld {
            get {
                return ResourceManager.GetString("Weld_Type_Kwebweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Lineweld {
            get {
                return ResourceManager.GetString("Weld_Type_Lineweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_None {
            get {
                return ResourceManager.GetString("Weld_Type_None", resourceCulture);
            }
        }
        
        public static string Weld_Type_Perforation {
            get {
                return ResourceManager.GetString("Weld_Type_Perforation", resourceCulture);
            }
        }
        
        public static string Weld_Type_Profileweld {
            get {
                return ResourceManager.GetString("Weld_Type_Profileweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Resufaceweld {
            get {
                return ResourceManager.GetString("Weld_Type_Resufaceweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Seamweld {
            get {
                return ResourceManager.GetString("Weld_Type_Seamweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Slantweld {
            get {
                return ResourceManager.GetString("Weld_Type_Slantweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Spotweld {
            get {
                return ResourceManager.GetString("Weld_Type_Spotweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_Squareedgeweld {
            get {
                return ResourceManager.GetString("Weld_Type_Squareedgeweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_U {
            get {
                return ResourceManager.GetString("Weld_Type_U", resourceCulture);
            }
        }
        
        public static string Weld_Type_V {
            get {
                return ResourceManager.GetString("Weld_Type_V", resourceCulture);
            }
        }
        
        public static string Weld_Type_VU {
            get {
                return ResourceManager.GetString("Weld_Type_VU", resourceCulture);
            }
        }
        
        public static string Weld_Type_VWeldwithcounterweld {
            get {
                return ResourceManager.GetString("Weld_Type_VWeldwithcounterweld", resourceCulture);
            }
        }
        
        public static string Weld_Type_X {
            get {
                return ResourceManager.GetString("Weld_Type_X", resourceCulture);
            }
        }
        
        public static string Weld_Type_Y {
            get {
                return ResourceManager.GetString("Weld_Type_Y", resourceCulture);
            }
        }
        
        public static string WidthMeasuredAt_Base {
            get {
                return ResourceManager.GetString("WidthMeasuredAt_Base", resourceCulture);
            }
        }
        
        public static string WidthMeasuredAt_Bottom {
            get {
                return ResourceManager.GetString("WidthMeasuredAt_Bottom", resourceCulture);
            }
        }
        
        public static string WidthMeasuredAt_Top {
            get {
                return ResourceManager.GetString("WidthMeasuredAt_Top", resourceCulture);
            }
        }
        
        public static string Wire_TickMarkState_Calculated {
            get {
                return ResourceManager.GetString("Wire_TickMarkState_Calculated", resourceCulture);
            }
        }
        
        public static string Wire_TickMarkState_Off {
            get {
                return ResourceManager.GetString("Wire_TickMarkState_Off", resourceCulture);
            }
        }
        
        public static string Wire_TickMarkState_On {
            get {
                return ResourceManager.GetString("Wire_TickMarkState_On", resourceCulture);
            }
        }
        
        public static string WiringType_Arc {
            get {
                return ResourceManager.GetString("WiringType_Arc", resourceCulture);
            }
        }
        
        public static string WiringType_Chamfer {
            get {
                return ResourceManager.GetString("WiringType_Chamfer", resourceCulture);
            }
        }
        
        public static string WitnessLineControlType_FixedtoDimensionLine {
            get {
                return ResourceManager.GetString("WitnessLineControlType_FixedtoDimensionLine", resourceCulture);
            }
        }
        
        public static string WitnessLineControlType_GaptoElement {
            get {
                return ResourceManager.GetString("WitnessLineControlType_GaptoElement", resourceCulture);
            }
        }
        
        public static string WorkserManager_EnableWorksharing_TransactionName {
            get {
                return ResourceManager.GetString("WorkserManager_EnableWorksharing_TransactionName", resourceCulture);
            }
        }
        
        public static string WorkserManagerView_DeleteSet_TransactionName {
            get {
                return ResourceManager.GetString("WorkserManagerView_DeleteSet_TransactionName", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddEditRuleView_AddCondition_Button {
            get {
                return ResourceManager.GetString("WorksetManager_AddEditRuleView_AddCondition_Button", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddOrRenameWorksetActionDialog_AddContent_Button {
            get {
                return ResourceManager.GetString("WorksetManager_AddOrRenameWorksetActionDialog_AddContent_Button", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddOrRenameWorksetActionDialog_Caption_Textblock {
            get {
                return ResourceManager.GetString("WorksetManager_AddOrRenameWorksetActionDialog_Caption_Textblock", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddOrRenameWorksetActionDialog_RenameContent_Button {
            get {
                return ResourceManager.GetString("WorksetManager_AddOrRenameWorksetActionDialog_RenameContent_Button", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddSetView_SetName_TextBlock {
            get {
                return ResourceManager.GetString("WorksetManager_AddSetView_SetName_TextBlock", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddWorksetView_Content_Checkbox {
            get {
                return ResourceManager.GetString("WorksetManager_AddWorksetView_Content_Checkbox", resourceCulture);
            }
        }
        
        public static string WorksetManager_AddWorksetView_WorksetName_TextBlock {
            get {
                return ResourceManager.GetString("WorksetManager_AddWorksetView_WorksetName_TextBlock", resourceCulture);
            }
        }
        
        public static string WorksetManager_Category_Line {
            get {
                return ResourceManager.GetString("WorksetManager_Category_Line", resourceCulture);
            }
        }
        
        public static string WorksetManager_ChooseWorksetView_ActiveWorkset_Checkbox {
            get {
                return ResourceManager.GetString("WorksetManager_ChooseWorksetView_ActiveWorkset_Checkbox", resourceCulture);
            }
        }
        
        public static string WorksetManager_ChooseWorksetView_Closing_Message {
            get {
                return ResourceManager.GetString("WorksetManager_ChooseWorksetView_Closing_Message", resourceCulture);
            }
        }
        
        public static string WorksetManager_ChooseWorksetView_TextBlock_ElementMessage {
            get {
                return ResourceManager.GetString("WorksetManager_ChooseWorksetView_TextBlock_ElementMessage", resourceCulture);
            }
        }
        
        public static string WorksetManager_ChooseWorksetView_TextBlock_WorksetMessage {
            get {
                return ResourceManager.GetString("WorksetManager_ChooseWorksetView_TextBlock_WorksetMessage", resourceCulture);
            }
        }
        
        public static string WorksetManager_ElementInformation {
            get {
                return ResourceManager.GetString("WorksetManager_ElementInformation", resourceCulture);
            }
        }
        
        public static string WorksetManager_ElementInformation_WithFamily {
            get {
                return ResourceManager.GetString("WorksetManager_ElementInformation_WithFamily", resourceCulture);
            }
        }
        
        public static string WorksetManager_NameValidationMessage_Textblock {
            get {
                return ResourceManager.GetString("WorksetManager_NameValidationMessage_Textblock", resourceCulture);
            }
        }
        
        public static string WorksetManager_ParameterDefinition_FamilyName {
            get {
                return ResourceManager.GetString("WorksetManager_ParameterDefinition_FamilyName", resourceCulture);
            }
        }
        
        public static string WorksetManager_ParameterDefinition_Name {
            get {
                return ResourceManager.GetString("WorksetManager_ParameterDefinition_Name", resourceCulture);
            }
        }
        
        public static string WorksetManager_ParameterDefinition_TypeName {
            get {
                return ResourceManager.GetString("WorksetManager_ParameterDefinition_TypeName", resourceCulture);
            }
        }
        
        public static string WorksetManager_ProcessedElementDialog_Message_TextBlock {
            get {
                return ResourceManager.GetString("WorksetManager_ProcessedElementDialog_Message_TextBlock", resourceCulture);
            }
        }
        
        public static string WorksetManager_ProhibitedWorksetView_TextBlock_ElementMessage {
            get {
                return ResourceManager.GetString("WorksetManager_ProhibitedWorksetView_TextBlock_ElementMessage", resourceCulture);
            }
        }
        
        public static string WorksetManager_ProhibitedWorksetView_TextBlock_Message {
            get {
                return ResourceManager.GetString("WorksetManager_ProhibitedWorksetView_TextBlock_Message", resourceCulture);
            }
        }
        
        public static string WorksetManager_RevitWorksetToolip {
            get {
                return ResourceManager.GetString("WorksetManager_RevitWorksetToolip", resourceCulture);
            }
        }
        
        public static string WorksetManager_RulesReportView_Title {
            get {
                return ResourceManager.GetString("WorksetManager_RulesReportView_Title", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_Category_Option {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_Category_Option", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_Family_Option {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_Family_Option", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_FamilyType_Option {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_FamilyType_Option", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_Filename_Option {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_Filename_Option", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_Message_TextBlock {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_Message_TextBlock", resourceCulture);
            }
        }
        
        public static string WorksetManager_RuleTypeDialog_Parameter_Option {
            get {
                return ResourceManager.GetString("WorksetManager_RuleTypeDialog_Parameter_Option", resourceCulture);
            }
        }
        
        public static string WorksetManager_Running_workset_rules {
            get {
                return ResourceManager.GetString("WorksetManager_Running_workset_rules", resourceCulture);
            }
        }
        
        public static string WorksetManager_SetActiveWorkset_TransactionName {
            get {
                return ResourceManager.GetString("WorksetManager_SetActiveWorkset_TransactionName", resourceCulture);
            }
        }
        
        public static string WorksetManager_SetActiveWorksetView_Caption_Textblock {
            get {
                return ResourceManager.GetString("WorksetManager_SetActiveWorksetView_Caption_Textblock", resourceCulture);
            }
        }
        
        public static string WorksetManager_SetActiveWorksetView_Content_Button {
            get {
                return ResourceManager.GetString("WorksetManager_SetActiveWorksetView_Content_Button", resourceCulture);
            }
        }
        
        public static string Common_Generic {
            get {
                return ResourceManager.GetString("Common_Generic", resourceCulture);
            }
        }
        
        public static string Common_Imperial {
            get {
                return ResourceManager.GetString("Common_Imperial", resourceCulture);
            }
        }
        
        public static string Common_Metric {
            get {
                return ResourceManager.GetString("Common_Metric", resourceCulture);
            }
        }
        
        public static string WorksetManagerSchema_ApplicationGUID {
            get {
                return ResourceManager.GetString("WorksetManagerSchema_ApplicationGUID", resourceCulture);
            }
        }
        
        public static string WorksetManagerSchema_FieldName {
            get {
                return ResourceManager.GetString("WorksetManagerSchema_FieldName", resourceCulture);
            }
        }
        
        public static string WorksetManagerSchema_Name {
            get {
                return ResourceManager.GetString("WorksetManagerSchema_Name", resourceCulture);
            }
        }
        
        public static string WorksetManagerSchema_SchemaGUID {
            get {
                return ResourceManager.GetString("WorksetManagerSchema_SchemaGUID", resourceCulture);
            }
        }
        
        public static string WorksetManagerView_ProcessAction_TransactionName {
            get {
                return ResourceManager.GetString("WorksetManagerView_ProcessAction_TransactionName", resourceCulture);
            }
        }
        
        public static string WorksetManagerView_UpdateWorkset_TransactionName {
            get {
                return ResourceManager.GetString("WorksetManagerView_UpdateWorkset_TransactionName", resourceCulture);
            }
        }
        
        public static string WorkspaceInfo_Transaction_DefaultClue {
            get {
                return ResourceManager.GetString("WorkspaceInfo_Transaction_DefaultClue", resourceCulture);
            }
        }
        
        public static string ZClipType_Both {
            get {
                return ResourceManager.GetString("ZClipType_Both", resourceCulture);
            }
        }
        
        public static string ZClipType_None {
            get {
                return ResourceManager.GetString("ZClipType_None", resourceCulture);
            }
        }
        
        public static string ZClipType_Side1 {
            get {
                return ResourceManager.GetString("ZClipType_Side1", resourceCulture);
            }
        }
        
        public static string ZClipType_Side2 {
            get {
                return ResourceManager.GetString("ZClipType_Side2", resourceCulture);
            }
        }
    }
}
