namespace Soap.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to no usage.
        /// </summary>
        public static string RelatedElementListControl_NoPropertySelectedMessage_Usage {
            get {
                return ResourceManager.GetString("RelatedElementListControl_NoPropertySelectedMessage_Usage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No elements using the selected property were found.
        /// </summary>
        public static string RelatedElementListControl_NoUsageFound {
            get {
                return ResourceManager.GetString("RelatedElementListControl_NoUsageFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To check the usage you have to scan the project.
        /// </summary>
        public static string RelatedElementListControl_PropertyNotScannedMessage {
            get {
                return ResourceManager.GetString("RelatedElementListControl_PropertyNotScannedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This type of element doesn&apos;t host sub elements.
        /// </summary>
        public static string RelatedElementListControl_PropertyTypeDontHaveDependents {
            get {
                return ResourceManager.GetString("RelatedElementListControl_PropertyTypeDontHaveDependents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no usage available for this type of property.
        /// </summary>
        public static string RelatedElementListControl_PropertyTypeDontHaveUsage {
            get {
                return ResourceManager.GetString("RelatedElementListControl_PropertyTypeDontHaveUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The elements below are used by a different Guardian project.
        ///that also protects this parameter.The parameter won&apos;t be protected or made
        ///value-readonly for the elements below:.
        /// </summary>
        public static string RelatedElementListControl_ReadonlyUsage_WarningMessage {
            get {
                return ResourceManager.GetString("RelatedElementListControl_ReadonlyUsage_WarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bending Moment.
        /// </summary>
        public static string ReleaseType_BendingMoment {
            get {
                return ResourceManager.GetString("ReleaseType_BendingMoment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        public static string ReleaseType_Fixed {
            get {
                return ResourceManager.GetString("ReleaseType_Fixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pinned.
        /// </summary>
        public static string ReleaseType_Pinned {
            get {
                return ResourceManager.GetString("ReleaseType_Pinned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Defined.
        /// </summary>
        public static string ReleaseType_UserDefined {
            get {
                return ResourceManager.GetString("ReleaseType_UserDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Project Configuration.
        /// </summary>
        public static string Rename_Project_Configuration {
            get {
                return ResourceManager.GetString("Rename_Project_Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rename16 {
            get {
                object obj = ResourceManager.GetObject("rename16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap renameDisabled16 {
            get {
                object obj = ResourceManager.GetObject("renameDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a valid name.
        /// </summary>
        public static string RenameFillPatternView_Validation_Message {
            get {
                return ResourceManager.GetString("RenameFillPatternView_Validation_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New property &apos;{0}&apos; already exists in the cloud.
        ///.
        /// </summary>
        public static string RenameView_ExistingPropertyMessage_inCloud {
            get {
                return ResourceManager.GetString("RenameView_ExistingPropertyMessage_inCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New property &apos;{0}&apos; already exists in this project.
        ///.
        /// </summary>
        public static string RenameView_ExistingPropertyMessage_inProject {
            get {
                return ResourceManager.GetString("RenameView_ExistingPropertyMessage_inProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous.
        /// </summary>
        public static string RenameView_Previous {
            get {
                return ResourceManager.GetString("RenameView_Previous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename.
        /// </summary>
        public static string RenameView_Title {
            get {
                return ResourceManager.GetString("RenameView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New name should not include any punctuation or special characters.
        /// </summary>
        public static string RenameViewModel_InvalidNameCharacters {
            get {
                return ResourceManager.GetString("RenameViewModel_InvalidNameCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New.
        /// </summary>
        public static string RenamView_New {
            get {
                return ResourceManager.GetString("RenamView_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy to Clipboard.
        /// </summary>
        public static string RestoreCompanyDefaults_CopyButtonText {
            get {
                return ResourceManager.GetString("RestoreCompanyDefaults_CopyButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconnect to Cloud.
        /// </summary>
        public static string RestoreCompanyDefaults_ReconnectButtonText {
            get {
                return ResourceManager.GetString("RestoreCompanyDefaults_ReconnectButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual Supply Airflow.
        /// </summary>
        public static string ReturnAirflowType_ActualSupplyAirflow {
            get {
                return ResourceManager.GetString("ReturnAirflowType_ActualSupplyAirflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculated Supply Airflow.
        /// </summary>
        public static string ReturnAirflowType_CalculatedSupplyAirflow {
            get {
                return ResourceManager.GetString("ReturnAirflowType_CalculatedSupplyAirflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User-Specified.
        /// </summary>
        public static string ReturnAirflowType_Specified {
            get {
                return ResourceManager.GetString("ReturnAirflowType_Specified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified Supply Airflow.
        /// </summary>
        public static string ReturnAirflowType_SpecifiedSupplyAirflow {
            get {
                return ResourceManager.GetString("ReturnAirflowType_SpecifiedSupplyAirflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include model properties in families.
        /// </summary>
        public static string ReviewChanges_IncludeRelatedFamilies {
            get {
                return ResourceManager.GetString("ReviewChanges_IncludeRelatedFamilies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Based on your registered mapping rule &apos;{0}&apos;, GUARDIAN can
        ///optimize your models for Revit. Continue?.
        /// </summary>
        public static string ReviewChanges_View_MainInstruction {
            get {
                return ResourceManager.GetString("ReviewChanges_View_MainInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process.
        /// </summary>
        public static string ReviewChanges_View_ProcessButton {
            get {
                return ResourceManager.GetString("ReviewChanges_View_ProcessButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filled Region.
        /// </summary>
        public static string Revit_SystemFamily_FilledRegion {
            get {
                return ResourceManager.GetString("Revit_SystemFamily_FilledRegion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Symbol.
        /// </summary>
        public static string Revit_SystemFamily_ImportSymbol {
            get {
                return ResourceManager.GetString("Revit_SystemFamily_ImportSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Viewport.
        /// </summary>
        public static string Revit_SystemFamily_Viewport {
            get {
                return ResourceManager.GetString("Revit_SystemFamily_Viewport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gathering {0}&apos;s properties....
        /// </summary>
        public static string RevitDocumentEntityManager_Gathering_project_properties {
            get {
                return ResourceManager.GetString("RevitDocumentEntityManager_Gathering_project_properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping configuration is active. You can manually reconnect if you want..
        /// </summary>
        public static string RevitRibbon_MappingConfiguration_Tooltip_Active {
            get {
                return ResourceManager.GetString("RevitRibbon_MappingConfiguration_Tooltip_Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Mapset was selected in this project. Mapping Rules also won&apos;t work..
        /// </summary>
        public static string RevitRibbon_MappingConfiguration_Tooltip_NoMapset {
            get {
                return ResourceManager.GetString("RevitRibbon_MappingConfiguration_Tooltip_NoMapset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Project not active). Protection services and editing mapping rules will be disabled..
        /// </summary>
        public static string RevitRibbon_MappingConfiguration_Tooltip_NoProject {
            get {
                return ResourceManager.GetString("RevitRibbon_MappingConfiguration_Tooltip_NoProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping configuration is inactive. Please register a valid configuration..
        /// </summary>
        public static string RevitRibbon_MappingConfiguration_Tooltip_NotRegistered {
            get {
                return ResourceManager.GetString("RevitRibbon_MappingConfiguration_Tooltip_NotRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause.
        /// </summary>
        public static string RevitRibbon_Pause_Caption {
            get {
                return ResourceManager.GetString("RevitRibbon_Pause_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause Guardian temporarily.
        ///Use this mode in case your application is temporarily bind to the
        ///data file..
        /// </summary>
        public static string RevitRibbon_Pause_Tooltip {
            get {
                return ResourceManager.GetString("RevitRibbon_Pause_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume.
        /// </summary>
        public static string RevitRibbon_Resume_Caption {
            get {
                return ResourceManager.GetString("RevitRibbon_Resume_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string RevitRibbon_Settings_Menu {
            get {
                return ResourceManager.GetString("RevitRibbon_Settings_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Guardian software, team and product information.
        /// </summary>
        public static string Ribbon_About_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_About_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Shared Parameters.
        /// </summary>
        public static string Ribbon_AllCloudProperties_Button_Name {
            get {
                return ResourceManager.GetString("Ribbon_AllCloudProperties_Button_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows your company&apos;s Cloud shared parameters and all mapping rules that apply to them <LineBreak />Note: Only users with specific credentials can modify the Cloud Shared Parameters.
        ///.
        /// </summary>
        public static string Ribbon_AllCloudProperties_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_AllCloudProperties_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Shared Parameters.
        /// </summary>
        public static string Ribbon_AllProjectProperties_Button_Name {
            get {
                return ResourceManager.GetString("Ribbon_AllProjectProperties_Button_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows all shared parameters included into current project environment<LineBreak /> .
        /// </summary>
        public static string Ribbon_AllProjectProperties_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_AllProjectProperties_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Cloud &amp; Project Shared Parameters.
        /// </summary>
        public static string Ribbon_AllSyncProperties_Button_Name {
            get {
                return ResourceManager.GetString("Ribbon_AllSyncProperties_Button_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows your company&apos;s Cloud and Project shared parameters and all mapping rules that apply to them <LineBreak />Note: Only users with specific credentials can modify the Cloud Shared Parameters.
        ///.
        /// </summary>
        public static string Ribbon_AllSyncProperties_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_AllSyncProperties_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping rules &amp; Shared Parameters.
        /// </summary>
        public static string Ribbon_Cloud_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Cloud_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If it is user&apos;s company property from Cloud
        ///It is visible under project filter settings in Revit.
        ///How to add user&apos;s company property in Cloud -
        ///High level steps in the Mapping Rules Workspace-
        ///Create a new Mapping rule - Entity - Base category properties- For XX
        ///- Create a company property and select it - Apply the following grayed out
        ///property&apos;s name and  Value option  based on your requirement
        ///Types/Instances/Indentity Data/Calculate Values.
        /// </summary>
        public static string Ribbon_Cloud_Common_PropertyType_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Cloud_Common_PropertyType_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows your company&apos;s cloud settings .
        /// </summary>
        public static string Ribbon_CompanySettings_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_CompanySettings_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show the OTP to unlock GUARDIAN.
        ///.
        /// </summary>
        public static string Ribbon_GenerateOTP_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_GenerateOTP_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Learn how to use Guardian best practices.
        ///Get introductory and advanced information, step-by-step instructions,
        ///such as common challenges and troubleshooting tips..
        /// </summary>
        public static string Ribbon_HelpPanel_Resources_ToolTip {
            get {
                return ResourceManager.GetString("Ribbon_HelpPanel_Resources_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collaborate with our Guardian global team.
        ///Find answers to frequently asked questions and
        ///the support team’s contact information.
        ///.
        /// </summary>
        public static string Ribbon_HelpPanel_Support_ToolTip {
            get {
                return ResourceManager.GetString("Ribbon_HelpPanel_Support_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse for video clips and
        ///short lessons among various topics.
        ///.
        /// </summary>
        public static string Ribbon_HelpPanel_YouTube_ToolTip {
            get {
                return ResourceManager.GetString("Ribbon_HelpPanel_YouTube_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request for Cloud activation.
        /// </summary>
        public static string Ribbon_Licensing_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Licensing_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open a web page to manage the Cloud.
        /// </summary>
        public static string Ribbon_MappingRules_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_MappingRules_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create, edit, scan or apply the project sanitation mapping rules..
        /// </summary>
        public static string Ribbon_MirronProtection_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_MirronProtection_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BIM 360 Parameter Prompts.
        /// </summary>
        public static string Ribbon_ParameterPrompts_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ParameterPrompts_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open project settings user interface.
        /// </summary>
        public static string Ribbon_Project_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Project_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If it is user&apos;s company property from Cloud
        ///It is visible under project filter settings in Revit.
        ///How to add user&apos;s company property in Cloud -
        ///High level steps in the Mapping Rules Workspace-
        ///Create a new Mapping rule - Entity - Base category properties- For XX
        ///- Create a company property and select it - Apply the following grayed out
        ///property&apos;s name and  Value option  based on your requirement
        ///Types/Instances/Indentity Data/Calculate Values.
        /// </summary>
        public static string Ribbon_Project_Common_PropertyType_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Project_Common_PropertyType_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows user&apos;s company project configurations.
        ///.
        /// </summary>
        public static string Ribbon_ProjectConfigurations_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProjectConfigurations_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open a web page to configure the Cloud projects.
        /// </summary>
        public static string Ribbon_Projects_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_Projects_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows protected family names under this project environment..
        /// </summary>
        public static string Ribbon_ProtectedFamilies_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProtectedFamilies_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows protected pins under this project environment..
        /// </summary>
        public static string Ribbon_ProtectedPins_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProtectedPins_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows protected view template names under this project environment..
        /// </summary>
        public static string Ribbon_ProtectedTemplates_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProtectedTemplates_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows protected type names under this project environment..
        /// </summary>
        public static string Ribbon_ProtectedTypes_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProtectedTypes_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows protected view filter names under this project environment..
        /// </summary>
        public static string Ribbon_ProtectedViewFilters_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ProtectedViewFilters_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows your company shared parameters outside GUARDIAN’s initial setup..
        /// </summary>
        public static string Ribbon_UserOverrides_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_UserOverrides_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Review viewport changes and remap elements..
        /// </summary>
        public static string Ribbon_ViewportSelection_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_ViewportSelection_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage worksets..
        /// </summary>
        public static string Ribbon_WorksetManager_Button_Tooltip {
            get {
                return ResourceManager.GetString("Ribbon_WorksetManager_Button_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align Center.
        /// </summary>
        public static string RichTextBoxControl_AlignCenter {
            get {
                return ResourceManager.GetString("RichTextBoxControl_AlignCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align Left.
        /// </summary>
        public static string RichTextBoxControl_AlignLeft {
            get {
                return ResourceManager.GetString("RichTextBoxControl_AlignLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align Right.
        /// </summary>
        public static string RichTextBoxControl_AlignRight {
            get {
                return ResourceManager.GetString("RichTextBoxControl_AlignRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bold.
        /// </summary>
        public static string RichTextBoxControl_Bold {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Bold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bullets.
        /// </summary>
        public static string RichTextBoxControl_Bullets {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Bullets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decrease indent.
        /// </summary>
        public static string RichTextBoxControl_DecreaseIndent {
            get {
                return ResourceManager.GetString("RichTextBoxControl_DecreaseIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Font Color.
        /// </summary>
        public static string RichTextBoxControl_FontColor {
            get {
                return ResourceManager.GetString("RichTextBoxControl_FontColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase indent.
        /// </summary>
        public static string RichTextBoxControl_IncreaseIndent {
            get {
                return ResourceManager.GetString("RichTextBoxControl_IncreaseIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Italic.
        /// </summary>
        public static string RichTextBoxControl_Italic {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Italic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numbering.
        /// </summary>
        public static string RichTextBoxControl_Numbering {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Numbering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text highlight color.
        /// </summary>
        public static string RichTextBoxControl_Texthighlight_Color {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Texthighlight_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Underline.
        /// </summary>
        public static string RichTextBoxControl_Underline {
            get {
                return ResourceManager.GetString("RichTextBoxControl_Underline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rightArrow16 {
            get {
                object obj = ResourceManager.GetObject("rightArrow16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rightArrow32 {
            get {
                object obj = ResourceManager.GetObject("rightArrow32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roundhole.
        /// </summary>
        public static string Roundhole {
            get {
                return ResourceManager.GetString("Roundhole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to **The rules will run in the order listed below: 
        ///.
        /// </summary>
        public static string Rule_List_The_rules_will_run_in_the_order_listed_below {
            get {
                return ResourceManager.GetString("Rule_List_The_rules_will_run_in_the_order_listed_below", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generally applied to the following
        ///.
        /// </summary>
        public static string RuleDetail_Apply_the_following {
            get {
                return ResourceManager.GetString("RuleDetail_Apply_the_following", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Protection mode will be applied to the following
        ///.
        /// </summary>
        public static string RuleDetail_Apply_the_following_protection_mode {
            get {
                return ResourceManager.GetString("RuleDetail_Apply_the_following_protection_mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conditions  
        ///.
        /// </summary>
        public static string RuleDetail_Conditions {
            get {
                return ResourceManager.GetString("RuleDetail_Conditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This mapping rule will not be applied automatically. Users can manually apply mapping via the protection module..
        /// </summary>
        public static string RuleDetail_Manual_registration_only {
            get {
                return ResourceManager.GetString("RuleDetail_Manual_registration_only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The rule will be applied the first time the revit documents are opened. Changes propogate to subsequent, nested families and projects (i.e. open a family in a project, make changes, and save to the same place)
        ///.
        /// </summary>
        public static string RuleDetail_Scanning_Processing_Experience {
            get {
                return ResourceManager.GetString("RuleDetail_Scanning_Processing_Experience", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning project properties .
        /// </summary>
        public static string Scanning_project_properties {
            get {
                return ResourceManager.GetString("Scanning_project_properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning selected properties ….
        /// </summary>
        public static string Scanning_selected_properties {
            get {
                return ResourceManager.GetString("Scanning_selected_properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select tab to include in this setting….
        /// </summary>
        public static string ScreenshotsView_Caption {
            get {
                return ResourceManager.GetString("ScreenshotsView_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type to search.
        /// </summary>
        public static string SearchControl_Search {
            get {
                return ResourceManager.GetString("SearchControl_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SECTION.
        /// </summary>
        public static string SectionTag {
            get {
                return ResourceManager.GetString("SectionTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the shared parameter from mapping rules.
        ///.
        /// </summary>
        public static string SelectSharedParameterView_SourceCaption_mappingrules {
            get {
                return ResourceManager.GetString("SelectSharedParameterView_SourceCaption_mappingrules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the Source parameters.
        ///.
        /// </summary>
        public static string SelectSharedParameterView_SourceCaption_project {
            get {
                return ResourceManager.GetString("SelectSharedParameterView_SourceCaption_project", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the shared parameter from file.
        ///.
        /// </summary>
        public static string SelectSharedParameterView_SourceCaption_sharedparameterfile {
            get {
                return ResourceManager.GetString("SelectSharedParameterView_SourceCaption_sharedparameterfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Workset.
        /// </summary>
        public static string SelectWorkset_Title {
            get {
                return ResourceManager.GetString("SelectWorkset_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Building.
        /// </summary>
        public static string ServiceType_Building {
            get {
                return ResourceManager.GetString("ServiceType_Building", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Chilled Beams.
        /// </summary>
        public static string ServiceType_kActiveChilledBeams {
            get {
                return ResourceManager.GetString("ServiceType_kActiveChilledBeams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Heating Convectors.
        /// </summary>
        public static string ServiceType_kCentralHeatingConvectors {
            get {
                return ResourceManager.GetString("ServiceType_kCentralHeatingConvectors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Heating Hot Air.
        /// </summary>
        public static string ServiceType_kCentralHeatingHotAir {
            get {
                return ResourceManager.GetString("ServiceType_kCentralHeatingHotAir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Heating Radiant Floor.
        /// </summary>
        public static string ServiceType_kCentralHeatingRadiantFloor {
            get {
                return ResourceManager.GetString("ServiceType_kCentralHeatingRadiantFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Heating Radiators.
        /// </summary>
        public static string ServiceType_kCentralHeatingRadiators {
            get {
                return ResourceManager.GetString("ServiceType_kCentralHeatingRadiators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant Volume, Dual Duct.
        /// </summary>
        public static string ServiceType_kConstantVolumeDualDuct {
            get {
                return ResourceManager.GetString("ServiceType_kConstantVolumeDualDuct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant Volume, Fixed OA.
        /// </summary>
        public static string ServiceType_kConstantVolumeFixedOA {
            get {
                return ResourceManager.GetString("ServiceType_kConstantVolumeFixedOA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant Volume, Terminal Reheat.
        /// </summary>
        public static string ServiceType_kConstantVolumeTerminalReheat {
            get {
                return ResourceManager.GetString("ServiceType_kConstantVolumeTerminalReheat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant Volume, Variable Outside Air.
        /// </summary>
        public static string ServiceType_kConstantVolumeVariableOA {
            get {
                return ResourceManager.GetString("ServiceType_kConstantVolumeVariableOA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fan Coil System.
        /// </summary>
        public static string ServiceType_kFanCoilSystem {
            get {
                return ResourceManager.GetString("ServiceType_kFanCoilSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forced Convection Heater, Flue.
        /// </summary>
        public static string ServiceType_kForcedConvectionHeaterFlue {
            get {
                return ResourceManager.GetString("ServiceType_kForcedConvectionHeaterFlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forced Convection Heater, No Flue.
        /// </summary>
        public static string ServiceType_kForcedConvectionHeaterNoFlue {
            get {
                return ResourceManager.GetString("ServiceType_kForcedConvectionHeaterNoFlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Induction System.
        /// </summary>
        public static string ServiceType_kInductionSystem {
            get {
                return ResourceManager.GetString("ServiceType_kInductionSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multizone Hot Deck/Cold Deck.
        /// </summary>
        public static string ServiceType_kMultizoneHotDeckColdDeck {
            get {
                return ResourceManager.GetString("ServiceType_kMultizoneHotDeckColdDeck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Service Type.
        /// </summary>
        public static string ServiceType_kNoServiceType {
            get {
                return ResourceManager.GetString("ServiceType_kNoServiceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other Room Heater.
        /// </summary>
        public static string ServiceType_kOtherRoomHeater {
            get {
                return ResourceManager.GetString("ServiceType_kOtherRoomHeater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radiant Cooled Ceilings.
        /// </summary>
        public static string ServiceType_kRadiantCooledCeilings {
            get {
                return ResourceManager.GetString("ServiceType_kRadiantCooledCeilings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radiant Heater, Flue.
        /// </summary>
        public static string ServiceType_kRadiantHeaterFlue {
            get {
                return ResourceManager.GetString("ServiceType_kRadiantHeaterFlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radiant Heater, Multiburner.
        /// </summary>
        public static string ServiceType_kRadiantHeaterMultiburner {
            get {
                return ResourceManager.GetString("ServiceType_kRadiantHeaterMultiburner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radiant Heater, No Flue.
        /// </summary>
        public static string ServiceType_kRadiantHeaterNoFlue {
            get {
                return ResourceManager.GetString("ServiceType_kRadiantHeaterNoFlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split Systems with Mechanical Ventilation.
        /// </summary>
        public static string ServiceType_kSplitSystemsWithMechanicalVentilation {
            get {
                return ResourceManager.GetString("ServiceType_kSplitSystemsWithMechanicalVentilation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split Systems with Mechanical Ventilation with Cooling.
        /// </summary>
        public static string ServiceType_kSplitSystemsWithMechanicalVentilationWithCooling {
            get {
                return ResourceManager.GetString("ServiceType_kSplitSystemsWithMechanicalVentilationWithCooling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Split Systems with Natural Ventilation.
        /// </summary>
        public static string ServiceType_kSplitSystemsWithNaturalVentilation {
            get {
                return ResourceManager.GetString("ServiceType_kSplitSystemsWithNaturalVentilation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable Refrigerant Flow.
        /// </summary>
        public static string ServiceType_kVariableRefrigerantFlow {
            get {
                return ResourceManager.GetString("ServiceType_kVariableRefrigerantFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAV, Dual Duct.
        /// </summary>
        public static string ServiceType_kVAVDualDuct {
            get {
                return ResourceManager.GetString("ServiceType_kVAVDualDuct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAV, Indoor Packaged Cabinet.
        /// </summary>
        public static string ServiceType_kVAVIndoorPackagedCabinet {
            get {
                return ResourceManager.GetString("ServiceType_kVAVIndoorPackagedCabinet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAV, Single Duct.
        /// </summary>
        public static string ServiceType_kVAVSingleDuct {
            get {
                return ResourceManager.GetString("ServiceType_kVAVSingleDuct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAV, Terminal Reheat.
        /// </summary>
        public static string ServiceType_kVAVTerminalReheat {
            get {
                return ResourceManager.GetString("ServiceType_kVAVTerminalReheat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water Loop Heat Pump.
        /// </summary>
        public static string ServiceType_kWaterLoopHeatPump {
            get {
                return ResourceManager.GetString("ServiceType_kWaterLoopHeatPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A shared parameter with this name is already in use.
        ///.
        /// </summary>
        public static string Shared_parameter_name_already_exist {
            get {
                return ResourceManager.GetString("Shared_parameter_name_already_exist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SharedParameter16 {
            get {
                object obj = ResourceManager.GetObject("SharedParameter16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SharedParameter32 {
            get {
                object obj = ResourceManager.GetObject("SharedParameter32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shared Parameters.
        /// </summary>
        public static string SharedParameters {
            get {
                return ResourceManager.GetString("SharedParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category Name.
        /// </summary>
        public static string SharedParameters_CategoryName {
            get {
                return ResourceManager.GetString("SharedParameters_CategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Type.
        /// </summary>
        public static string SharedParameters_DataType {
            get {
                return ResourceManager.GetString("SharedParameters_DataType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discipline.
        /// </summary>
        public static string SharedParameters_Discipline {
            get {
                return ResourceManager.GetString("SharedParameters_Discipline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group parameter under.
        /// </summary>
        public static string SharedParameters_Groupparameterunder {
            get {
                return ResourceManager.GetString("SharedParameters_Groupparameterunder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instance.
        /// </summary>
        public static string SharedParameters_Instance {
            get {
                return ResourceManager.GetString("SharedParameters_Instance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string SharedParameters_Name {
            get {
                return ResourceManager.GetString("SharedParameters_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter Data.
        /// </summary>
        public static string SharedParameters_ParameterData {
            get {
                return ResourceManager.GetString("SharedParameters_ParameterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your organization needs to add a tooltip description..
        /// </summary>
        public static string SharedParameters_TooltipDescription {
            get {
                return ResourceManager.GetString("SharedParameters_TooltipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string SharedParameters_Type {
            get {
                return ResourceManager.GetString("SharedParameters_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values are aligned per group type.
        /// </summary>
        public static string SharedParameters_Valuesarealignedpergrouptype {
            get {
                return ResourceManager.GetString("SharedParameters_Valuesarealignedpergrouptype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values can vary by group instance.
        /// </summary>
        public static string SharedParameters_Valuescanvarybygroupinstance {
            get {
                return ResourceManager.GetString("SharedParameters_Valuescanvarybygroupinstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shared Properties in mapping rule.
        /// </summary>
        public static string SharedParametersCompare_InCloud_Header {
            get {
                return ResourceManager.GetString("SharedParametersCompare_InCloud_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shared Properties in project.
        /// </summary>
        public static string SharedParametersCompare_InProject_Header {
            get {
                return ResourceManager.GetString("SharedParametersCompare_InProject_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shared Properties Comparison.
        /// </summary>
        public static string SharedParametersCompareView_Title {
            get {
                return ResourceManager.GetString("SharedParametersCompareView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} was added to some family(ies) who wasn&apos;t in the cloud mapping rule yet. Do you want to save these family categories for future mapping processes with mapping rules?.
        /// </summary>
        public static string SharedParametersView_ChangeCategoriesConfirmation {
            get {
                return ResourceManager.GetString("SharedParametersView_ChangeCategoriesConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} was added to some families categories who wasn&apos;t in your cloud mapping rule, but was synced here. Would you like to save these family categories for future mapping processes with mapping rules?.
        /// </summary>
        public static string SharedParametersView_ChangeCategoriesConfirmationForSync {
            get {
                return ResourceManager.GetString("SharedParametersView_ChangeCategoriesConfirmationForSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No shared properties in the Cloud yet - please re-sync or scan the project..
        /// </summary>
        public static string SharedParametersView_NoItemFound_Message {
            get {
                return ResourceManager.GetString("SharedParametersView_NoItemFound_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No shared parameter or mapping rule found with this category. Please use the search box to find shared parameters or mapping rules that contain the entered criteria..
        /// </summary>
        public static string SharedParametersView_NoTooltipDescription {
            get {
                return ResourceManager.GetString("SharedParametersView_NoTooltipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a category to view your company defined information for that parameter..
        /// </summary>
        public static string SharedParametersView_SelectCategory {
            get {
                return ResourceManager.GetString("SharedParametersView_SelectCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string SharedParameterTooltip_Data_Category {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_Data_Category", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string SharedParameterTooltip_Description {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide when no value.
        /// </summary>
        public static string SharedParameterTooltip_Hidden_When_NoValue {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_Hidden_When_NoValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter Type.
        /// </summary>
        public static string SharedParameterTooltip_Parameter_Type {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_Parameter_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Modifiable.
        /// </summary>
        public static string SharedParameterTooltip_User_Modifiable {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_User_Modifiable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        public static string SharedParameterTooltip_Visible {
            get {
                return ResourceManager.GetString("SharedParameterTooltip_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shop.
        /// </summary>
        public static string Shop {
            get {
                return ResourceManager.GetString("Shop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string ShowHiddenLinesValues_All {
            get {
                return ResourceManager.GetString("ShowHiddenLinesValues_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By Discipline.
        /// </summary>
        public static string ShowHiddenLinesValues_ByDiscipline {
            get {
                return ResourceManager.GetString("ShowHiddenLinesValues_ByDiscipline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string ShowHiddenLinesValues_None {
            get {
                return ResourceManager.GetString("ShowHiddenLinesValues_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap showInProject16 {
            get {
                object obj = ResourceManager.GetObject("showInProject16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap showInProject32 {
            get {
                object obj = ResourceManager.GetObject("showInProject32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap showInProjectDisabled16 {
            get {
                object obj = ResourceManager.GetObject("showInProjectDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap showInProjectDisabled32 {
            get {
                object obj = ResourceManager.GetObject("showInProjectDisabled32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Away from origin.
        /// </summary>
        public static string ShowLeaderWhenTextMovesType_AwayFromOrigin {
            get {
                return ResourceManager.GetString("ShowLeaderWhenTextMovesType_AwayFromOrigin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beyond witness lines.
        /// </summary>
        public static string ShowLeaderWhenTextMovesType_BeyondWitnessLines {
            get {
                return ResourceManager.GetString("ShowLeaderWhenTextMovesType_BeyondWitnessLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site.
        /// </summary>
        public static string Site {
            get {
                return ResourceManager.GetString("Site", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sitedrill.
        /// </summary>
        public static string Sitedrill {
            get {
                return ResourceManager.GetString("Sitedrill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap skyline16 {
            get {
                object obj = ResourceManager.GetObject("skyline16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap skyline32 {
            get {
                object obj = ResourceManager.GetObject("skyline32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Down.
        /// </summary>
        public static string SlopDirectionType_Down {
            get {
                return ResourceManager.GetString("SlopDirectionType_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up.
        /// </summary>
        public static string SlopDirectionType_Up {
            get {
                return ResourceManager.GetString("SlopDirectionType_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slottedhole.
        /// </summary>
        public static string Slottedhole {
            get {
                return ResourceManager.GetString("Slottedhole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Small.
        /// </summary>
        public static string Small {
            get {
                return ResourceManager.GetString("Small", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solid.
        /// </summary>
        public static string Solid {
            get {
                return ResourceManager.GetString("Solid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Solidfill.
        /// </summary>
        public static string Solidfill {
            get {
                return ResourceManager.GetString("Solidfill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specified.
        /// </summary>
        public static string Specified {
            get {
                return ResourceManager.GetString("Specified", resourceCulture);
            }
        }
    }
}
