namespace Soap.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_ProjectMessage_ImageFileName {
            get {
                return ResourceManager.GetString("BroadcastMessage_ProjectMessage_ImageFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_PushButtonToolTip_SendMessage {
            get {
                return ResourceManager.GetString("BroadcastMessage_PushButtonToolTip_SendMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_RibbonSplitButton_SendMessage {
            get {
                return ResourceManager.GetString("BroadcastMessage_RibbonSplitButton_SendMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_RibbonSplitButton_ViewMessages {
            get {
                return ResourceManager.GetString("BroadcastMessage_RibbonSplitButton_ViewMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_RibbonSplitButtonTitle_Messages {
            get {
                return ResourceManager.GetString("BroadcastMessage_RibbonSplitButtonTitle_Messages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_ScreenshotMessage_ImageFileName {
            get {
                return ResourceManager.GetString("BroadcastMessage_ScreenshotMessage_ImageFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_SendMessageDialog_Company_Title {
            get {
                return ResourceManager.GetString("BroadcastMessage_SendMessageDialog_Company_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_SendMessageDialog_ProjectGroupOrProject_Title {
            get {
                return ResourceManager.GetString("BroadcastMessage_SendMessageDialog_ProjectGroupOrProject_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_TextboxMessageSubject_Caption {
            get {
                return ResourceManager.GetString("BroadcastMessage_TextboxMessageSubject_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_TotalMessageUnseenCount_Caption {
            get {
                return ResourceManager.GetString("BroadcastMessage_TotalMessageUnseenCount_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_ViewMessages_AllMessages_Title {
            get {
                return ResourceManager.GetString("BroadcastMessage_ViewMessages_AllMessages_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_ViewMessages_MySentMessages_Title {
            get {
                return ResourceManager.GetString("BroadcastMessage_ViewMessages_MySentMessages_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BroadcastMessage_ViewMessages_Title {
            get {
                return ResourceManager.GetString("BroadcastMessage_ViewMessages_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap broken_link16 {
            get {
                object obj = ResourceManager.GetObject("broken_link16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap broken_link32 {
            get {
                object obj = ResourceManager.GetObject("broken_link32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap broken_link64 {
            get {
                object obj = ResourceManager.GetObject("broken_link64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BrokenSectionDisplayStyleType_Continuous {
            get {
                return ResourceManager.GetString("BrokenSectionDisplayStyleType_Continuous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BrokenSectionDisplayStyleType_Gapped {
            get {
                return ResourceManager.GetString("BrokenSectionDisplayStyleType_Gapped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BySpaceType {
            get {
                return ResourceManager.GetString("BySpaceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Calculated {
            get {
                return ResourceManager.GetString("Calculated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CalloutTag {
            get {
                return ResourceManager.GetString("CalloutTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_FillPattern_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_FillPattern_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_Length {
            get {
                return ResourceManager.GetString("Caption_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_LinePattern_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_LinePattern_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_LineStyle_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_LineStyle_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_Parameter {
            get {
                return ResourceManager.GetString("Caption_Parameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_Quantity {
            get {
                return ResourceManager.GetString("Caption_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_SharedParameter_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_SharedParameter_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_SystemFamilyType_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_SystemFamilyType_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_TotalLength {
            get {
                return ResourceManager.GetString("Caption_TotalLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_ViewFilter_SingularOrPlural {
            get {
                return ResourceManager.GetString("Caption_ViewFilter_SingularOrPlural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Caption_WitnessLines {
            get {
                return ResourceManager.GetString("Caption_WitnessLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CenterSegmentType_Continuous {
            get {
                return ResourceManager.GetString("CenterSegmentType_Continuous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CenterSegmentType_Custom {
            get {
                return ResourceManager.GetString("CenterSegmentType_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CenterSegmentType_None {
            get {
                return ResourceManager.GetString("CenterSegmentType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Centremark {
            get {
                return ResourceManager.GetString("Centremark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap checked64 {
            get {
                object obj = ResourceManager.GetObject("checked64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cleanup_Gathering_data_for_optimization {
            get {
                return ResourceManager.GetString("Cleanup_Gathering_data_for_optimization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud_action_success64 {
            get {
                object obj = ResourceManager.GetObject("cloud_action_success64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud_download_failed64 {
            get {
                object obj = ResourceManager.GetObject("cloud_download_failed64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud_download64 {
            get {
                object obj = ResourceManager.GetObject("cloud_download64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_FillPatternsView_Title {
            get {
                return ResourceManager.GetString("Cloud_FillPatternsView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_LinePatternView_Title {
            get {
                return ResourceManager.GetString("Cloud_LinePatternView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_LineStyleView_Title {
            get {
                return ResourceManager.GetString("Cloud_LineStyleView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_SharedParameterView_Title {
            get {
                return ResourceManager.GetString("Cloud_SharedParameterView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_SystemFamilyTypeView_Title {
            get {
                return ResourceManager.GetString("Cloud_SystemFamilyTypeView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud_upload_failed64 {
            get {
                object obj = ResourceManager.GetObject("cloud_upload_failed64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud_upload64 {
            get {
                object obj = ResourceManager.GetObject("cloud_upload64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Cloud_ViewFilterView_Title {
            get {
                return ResourceManager.GetString("Cloud_ViewFilterView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloud16 {
            get {
                object obj = ResourceManager.GetObject("cloud16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap cloudError16 {
            get {
                object obj = ResourceManager.GetObject("cloudError16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option {
            get {
                return ResourceManager.GetString("CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPattern_Filter_GenericTag {
            get {
                return ResourceManager.GetString("CloudPattern_Filter_GenericTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPattern_Filter_ImperialTag {
            get {
                return ResourceManager.GetString("CloudPattern_Filter_ImperialTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPattern_Filter_MetricTag {
            get {
                return ResourceManager.GetString("CloudPattern_Filter_MetricTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPattern_PropertyNameMatching_Message {
            get {
                return ResourceManager.GetString("CloudPattern_PropertyNameMatching_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudProperties_SelectMappingConfiguration {
            get {
                return ResourceManager.GetString("CloudProperties_SelectMappingConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPropertySchema_ApplicationGuid {
            get {
                return ResourceManager.GetString("CloudPropertySchema_ApplicationGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPropertySchema_FieldName {
            get {
                return ResourceManager.GetString("CloudPropertySchema_FieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CloudPropertySchema_SchemaGuid {
            get {
                return ResourceManager.GetString("CloudPropertySchema_SchemaGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Copy_or_Array_Elements_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Copy_or_Array_Elements_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Delete_Elements_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Delete_Elements_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Group_Elements_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Group_Elements_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Hide_Elements_in_View {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Hide_Elements_in_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Load_Families_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Load_Families_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Loading_Family_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Loading_Family_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Mirror_Families_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Mirror_Families_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Mirror_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Mirror_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_opening_a_project_from_a_non_approved_location {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_opening_a_project_from_a_non_approved_location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Overwrite_Families_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Overwrite_Families_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_selection_contains_elements_which_should_not_be_grouped {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_selection_contains_elements_which_should_not_be_grouped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_Types_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_Types_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandInterventionMessage_ViewTemplate_Protection {
            get {
                return ResourceManager.GetString("CommandInterventionMessage_ViewTemplate_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandOverride_SnoozeSettings_Every3Days {
            get {
                return ResourceManager.GetString("CommandOverride_SnoozeSettings_Every3Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandOverride_SnoozeSettings_Every7Days {
            get {
                return ResourceManager.GetString("CommandOverride_SnoozeSettings_Every7Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandOverride_SnoozeSettings_Everytime {
            get {
                return ResourceManager.GetString("CommandOverride_SnoozeSettings_Everytime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CommandOverride_SnoozeSettings_OncePerSession {
            get {
                return ResourceManager.GetString("CommandOverride_SnoozeSettings_OncePerSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_About {
            get {
                return ResourceManager.GetString("Common_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Activate {
            get {
                return ResourceManager.GetString("Common_Activate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Add {
            get {
                return ResourceManager.GetString("Common_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Added_Caption {
            get {
                return ResourceManager.GetString("Common_Added_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Administrators {
            get {
                return ResourceManager.GetString("Common_Administrators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Administrators_with_Colon {
            get {
                return ResourceManager.GetString("Common_Administrators_with_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Advanced_Options {
            get {
                return ResourceManager.GetString("Common_Advanced_Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_After {
            get {
                return ResourceManager.GetString("Common_After", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_After_Screenshot {
            get {
                return ResourceManager.GetString("Common_After_Screenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_All {
            get {
                return ResourceManager.GetString("Common_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_All_Selected_Categories {
            get {
                return ResourceManager.GetString("Common_All_Selected_Categories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_AllConditionsMustBeTrue {
            get {
                return ResourceManager.GetString("Common_AllConditionsMustBeTrue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Analytical_Model {
            get {
                return ResourceManager.GetString("Common_Analytical_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Annotation {
            get {
                return ResourceManager.GetString("Common_Annotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Apply {
            get {
                return ResourceManager.GetString("Common_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Apply_Changes {
            get {
                return ResourceManager.GetString("Common_Apply_Changes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Apply_Rules {
            get {
                return ResourceManager.GetString("Common_Apply_Rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Average_with_Colon {
            get {
                return ResourceManager.GetString("Common_Average_with_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Back {
            get {
                return ResourceManager.GetString("Common_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Before {
            get {
                return ResourceManager.GetString("Common_Before", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Before_Screenshot {
            get {
                return ResourceManager.GetString("Common_Before_Screenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cache {
            get {
                return ResourceManager.GetString("Common_Cache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CachingData {
            get {
                return ResourceManager.GetString("Common_CachingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Change_to_the_selection {
            get {
                return ResourceManager.GetString("Common_Change_to_the_selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cleaning_up_project_properties {
            get {
                return ResourceManager.GetString("Common_Cleaning_up_project_properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cleanup_in_progress {
            get {
                return ResourceManager.GetString("Common_Cleanup_in_progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Close_Preview {
            get {
                return ResourceManager.GetString("Common_Close_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cloud_Caption {
            get {
                return ResourceManager.GetString("Common_Cloud_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Cloud_CaptionWithColon {
            get {
                return ResourceManager.GetString("Common_Cloud_CaptionWithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_cloud_lowercase {
            get {
                return ResourceManager.GetString("Common_cloud_lowercase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Collapse {
            get {
                return ResourceManager.GetString("Common_Collapse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CollapseAll {
            get {
                return ResourceManager.GetString("Common_CollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CollapseSelected {
            get {
                return ResourceManager.GetString("Common_CollapseSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CommandName_WithColon {
            get {
                return ResourceManager.GetString("Common_CommandName_WithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Commands {
            get {
                return ResourceManager.GetString("Common_Commands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Company {
            get {
                return ResourceManager.GetString("Common_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Company_with_Colon {
            get {
                return ResourceManager.GetString("Common_Company_with_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CompanySettings {
            get {
                return ResourceManager.GetString("Common_CompanySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Compare {
            get {
                return ResourceManager.GetString("Common_Compare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Configuration_Name {
            get {
                return ResourceManager.GetString("Common_Configuration_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_ContactSupport {
            get {
                return ResourceManager.GetString("Common_ContactSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Content_Minimum_Width {
            get {
                return ResourceManager.GetString("Common_Content_Minimum_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Continue {
            get {
                return ResourceManager.GetString("Common_Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Copy {
            get {
                return ResourceManager.GetString("Common_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Count {
            get {
                return ResourceManager.GetString("Common_Count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Create {
            get {
                return ResourceManager.GetString("Common_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Created_Caption {
            get {
                return ResourceManager.GetString("Common_Created_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_CurrentFamily {
            get {
                return ResourceManager.GetString("Common_CurrentFamily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Currently_Applied {
            get {
                return ResourceManager.GetString("Common_Currently_Applied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_DefaultMessage_WithColon {
            get {
                return ResourceManager.GetString("Common_DefaultMessage_WithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_definition {
            get {
                return ResourceManager.GetString("Common_definition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Delete {
            get {
                return ResourceManager.GetString("Common_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Deleted_Caption {
            get {
                return ResourceManager.GetString("Common_Deleted_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Desktop_Connector {
            get {
                return ResourceManager.GetString("Common_Desktop_Connector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Desktop_Connector_Version {
            get {
                return ResourceManager.GetString("Common_Desktop_Connector_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Dialog_Minimum_Width {
            get {
                return ResourceManager.GetString("Common_Dialog_Minimum_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_disabled {
            get {
                return ResourceManager.GetString("Common_disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Download {
            get {
                return ResourceManager.GetString("Common_Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_DownloadAndSync {
            get {
                return ResourceManager.GetString("Common_DownloadAndSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Duplicate {
            get {
                return ResourceManager.GetString("Common_Duplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_duplicate_found {
            get {
                return ResourceManager.GetString("Common_duplicate_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Duplicates_Caption {
            get {
                return ResourceManager.GetString("Common_Duplicates_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_duplicates_found {
            get {
                return ResourceManager.GetString("Common_duplicates_found", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Edit {
            get {
                return ResourceManager.GetString("Common_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Edit_message {
            get {
                return ResourceManager.GetString("Common_Edit_message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Edit_rules {
            get {
                return ResourceManager.GetString("Common_Edit_rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_EditedBy {
            get {
                return ResourceManager.GetString("Common_EditedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Email_Address_with_Colon {
            get {
                return ResourceManager.GetString("Common_Email_Address_with_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_EmailInvalid {
            get {
                return ResourceManager.GetString("Common_EmailInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_enabled {
            get {
                return ResourceManager.GetString("Common_enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_CannotReachLicensingServer {
            get {
                return ResourceManager.GetString("Common_Error_CannotReachLicensingServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_CannotReachMappingServer {
            get {
                return ResourceManager.GetString("Common_Error_CannotReachMappingServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_Message {
            get {
                return ResourceManager.GetString("Common_Error_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_ServerError {
            get {
                return ResourceManager.GetString("Common_Error_ServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_UnexpectedError {
            get {
                return ResourceManager.GetString("Common_Error_UnexpectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Error_UnexpectedErrorOccured {
            get {
                return ResourceManager.GetString("Common_Error_UnexpectedErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Every_Instance {
            get {
                return ResourceManager.GetString("Common_Every_Instance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Exception_OperationCancelled {
            get {
                return ResourceManager.GetString("Common_Exception_OperationCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_existing {
            get {
                return ResourceManager.GetString("Common_existing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Expand {
            get {
                return ResourceManager.GetString("Common_Expand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_ExpandAll {
            get {
                return ResourceManager.GetString("Common_ExpandAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_ExpandSelected {
            get {
                return ResourceManager.GetString("Common_ExpandSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Export {
            get {
                return ResourceManager.GetString("Common_Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_External_families {
            get {
                return ResourceManager.GetString("Common_External_families", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_External_Family_Types {
            get {
                return ResourceManager.GetString("Common_External_Family_Types", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Families {
            get {
                return ResourceManager.GetString("Common_Families", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Family_Paths {
            get {
                return ResourceManager.GetString("Common_Family_Paths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Family_protection {
            get {
                return ResourceManager.GetString("Common_Family_protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_FamilySettings {
            get {
                return ResourceManager.GetString("Common_FamilySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_FamilySettingTooltip {
            get {
                return ResourceManager.GetString("Common_FamilySettingTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_FamilySuffix {
            get {
                return ResourceManager.GetString("Common_FamilySuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_File_Location {
            get {
                return ResourceManager.GetString("Common_File_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_File_Registration {
            get {
                return ResourceManager.GetString("Common_File_Registration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_FileSettings {
            get {
                return ResourceManager.GetString("Common_FileSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_FilterList {
            get {
                return ResourceManager.GetString("Common_FilterList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Filters {
            get {
                return ResourceManager.GetString("Common_Filters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Finishing_process {
            get {
                return ResourceManager.GetString("Common_Finishing_process", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_From {
            get {
                return ResourceManager.GetString("Common_From", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Gathering_family_data {
            get {
                return ResourceManager.GetString("Common_Gathering_family_data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Guardian_Version {
            get {
                return ResourceManager.GetString("Common_Guardian_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_HeaderCapital_Columns {
            get {
                return ResourceManager.GetString("Common_HeaderCapital_Columns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Here {
            get {
                return ResourceManager.GetString("Common_Here", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Hide_Unchecked {
            get {
                return ResourceManager.GetString("Common_Hide_Unchecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_History {
            get {
                return ResourceManager.GetString("Common_History", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Hours {
            get {
                return ResourceManager.GetString("Common_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Imported_Objects {
            get {
                return ResourceManager.GetString("Common_Imported_Objects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_In {
            get {
                return ResourceManager.GetString("Common_In", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_In_Cloud_with_Colon {
            get {
                return ResourceManager.GetString("Common_In_Cloud_with_Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Initializing_Cleanup {
            get {
                return ResourceManager.GetString("Common_Initializing_Cleanup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Initializing_project_scan {
            get {
                return ResourceManager.GetString("Common_Initializing_project_scan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_InstancesNotExistInProject {
            get {
                return ResourceManager.GetString("Common_InstancesNotExistInProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Keep_the_existing {
            get {
                return ResourceManager.GetString("Common_Keep_the_existing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Licensing {
            get {
                return ResourceManager.GetString("Common_Licensing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Manage {
            get {
                return ResourceManager.GetString("Common_Manage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Manual {
            get {
                return ResourceManager.GetString("Common_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_mapped {
            get {
                return ResourceManager.GetString("Common_mapped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_MappingConfigurations {
            get {
                return ResourceManager.GetString("Common_MappingConfigurations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_MappingRules {
            get {
                return ResourceManager.GetString("Common_MappingRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Merge {
            get {
                return ResourceManager.GetString("Common_Merge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Message {
            get {
                return ResourceManager.GetString("Common_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Message_To {
            get {
                return ResourceManager.GetString("Common_Message_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_MessageTitle_WithColon {
            get {
                return ResourceManager.GetString("Common_MessageTitle_WithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_MirrorProtection {
            get {
                return ResourceManager.GetString("Common_MirrorProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Model {
            get {
                return ResourceManager.GetString("Common_Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Modified_Caption {
            get {
                return ResourceManager.GetString("Common_Modified_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Move_Down {
            get {
                return ResourceManager.GetString("Common_Move_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Move_Up {
            get {
                return ResourceManager.GetString("Common_Move_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_Multiple {
            get {
                return ResourceManager.GetString("Common_Multiple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Common_name {
            get {
                return ResourceManager.GetString("Common_name", resourceCulture);
            }
        }
    }
}
