namespace Soap.Properties {
    public partial class Resources {
        
        public static string CompanySettingsView_CustomInteractions {
            get {
                return ResourceManager.GetString("CompanySettingsView_CustomInteractions", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_DataAvailabilityMessage {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_DataAvailabilityMessage", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_EnableDataAccess_Button {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_EnableDataAccess_Button", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part1_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part1_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part2_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part2_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part3_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_EnableDataAccess_ExplanatoryInfo_Part3_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_GroupHeader {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_GroupHeader", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_DatabaseName_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_DatabaseName_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_DBPassword_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_DBPassword_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_DBUserName_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_DBUserName_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_Part1_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_Part1_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_Part2_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_Part2_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_Part3_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_Part3_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_Info_ServerName_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_Info_ServerName_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_ResetPassword_Button {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_ResetPassword_Button", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_ResetPassword_Confim_Message {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_ResetPassword_Confim_Message", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccess_ShowPassword_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccess_ShowPassword_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DataAccessTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_DataAccessTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DefaultInterventionDisableMessage {
            get {
                return ResourceManager.GetString("CompanySettingsView_DefaultInterventionDisableMessage", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_DefaultInterventionWarningMessage {
            get {
                return ResourceManager.GetString("CompanySettingsView_DefaultInterventionWarningMessage", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_FamilyRegistrationExplanation {
            get {
                return ResourceManager.GetString("CompanySettingsView_FamilyRegistrationExplanation", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_FamilyRegistrationTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_FamilyRegistrationTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_InvolvesFamilyLoadingColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_InvolvesFamilyLoadingColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_MappingConfigOptionsGroupBox {
            get {
                return ResourceManager.GetString("CompanySettingsView_MappingConfigOptionsGroupBox", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_MonitoredTransactionColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_MonitoredTransactionColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_NormalCaption {
            get {
                return ResourceManager.GetString("CompanySettingsView_NormalCaption", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_only_show_the_notification_to_administrators {
            get {
                return ResourceManager.GetString("CompanySettingsView_only_show_the_notification_to_administrators", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_CompanyLogoGroupText {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_CompanyLogoGroupText", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_CompanyLogoInfo_Tooltip {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_CompanyLogoInfo_Tooltip", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_ImageRecommendationText {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_ImageRecommendationText", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_PreviewText {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_PreviewText", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_RemoveLogoLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_RemoveLogoLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_SquareImageRecommendationText {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_SquareImageRecommendationText", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Profile_UploadLogoButton {
            get {
                return ResourceManager.GetString("CompanySettingsView_Profile_UploadLogoButton", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ProfileTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_ProfileTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ProjectRegistrationExplanation {
            get {
                return ResourceManager.GetString("CompanySettingsView_ProjectRegistrationExplanation", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ProjectRegistrationTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_ProjectRegistrationTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ProjectTypeGroupBox {
            get {
                return ResourceManager.GetString("CompanySettingsView_ProjectTypeGroupBox", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_ReadonlyModeCaption {
            get {
                return ResourceManager.GetString("CompanySettingsView_ReadonlyModeCaption", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterAllFamilies {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterAllFamilies", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterFamilyCopies {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterFamilyCopies", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterFamilyWOWorksharing {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterFamilyWOWorksharing", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterProjectCopies {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterProjectCopies", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterProjectTemplates {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterProjectTemplates", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterProjectWithWorksharing {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterProjectWithWorksharing", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RegisterProjectWOWorksharing {
            get {
                return ResourceManager.GetString("CompanySettingsView_RegisterProjectWOWorksharing", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_RestoreDefaultTransactions {
            get {
                return ResourceManager.GetString("CompanySettingsView_RestoreDefaultTransactions", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Select_desired_behavior_for_registration {
            get {
                return ResourceManager.GetString("CompanySettingsView_Select_desired_behavior_for_registration", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_SilentModeCaption {
            get {
                return ResourceManager.GetString("CompanySettingsView_SilentModeCaption", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Title {
            get {
                return ResourceManager.GetString("CompanySettingsView_Title", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_TransactionExplanation {
            get {
                return ResourceManager.GetString("CompanySettingsView_TransactionExplanation", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Transactions_Info_TextBlock {
            get {
                return ResourceManager.GetString("CompanySettingsView_Transactions_Info_TextBlock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_TransactionTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_TransactionTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_AdminOverridePasswordLabel {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_AdminOverridePasswordLabel", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableBindLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableBindLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableCADExplode {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableCADExplode", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableCADImport {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableCADImport", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableInsertRevitLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableInsertRevitLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableMode_Disable {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableMode_Disable", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableMode_WarningOnly {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableMode_WarningOnly", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableModelInPlace {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableModelInPlace", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisablePurgeUnused {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisablePurgeUnused", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_DisableTransferProjectStandards {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_DisableTransferProjectStandards", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_Userbehavior_EditLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_Userbehavior_EditLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_EditPassword_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_EditPassword_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_EnableInstantEmailNotification {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_EnableInstantEmailNotification", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_GroupboxHelpText_Textblock {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_GroupboxHelpText_Textblock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_NormalMode {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_NormalMode", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_NormalMode_Description {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_NormalMode_Description", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_ReadonlyMode {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_ReadonlyMode", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_ReadonlyMode_Description {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_ReadonlyMode_Description", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_SilentMode {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_SilentMode", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_SilentMode_Description {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_SilentMode_Description", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_WarnUserForDuplicateProperties {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_WarnUserForDuplicateProperties", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_WarnUserForUnpin {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_WarnUserForUnpin", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehavior_WarnUserForUnpin_Info_Tooltip {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehavior_WarnUserForUnpin_Info_Tooltip", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_BindLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_BindLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_CADExplode {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_CADExplode", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_CADImport {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_CADImport", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_CreateGroup {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_CreateGroup", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_DisablePart {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_DisablePart", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_InsertRevitLink {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_InsertRevitLink", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_ModelInPlace {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_ModelInPlace", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_PurgeUnused {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_PurgeUnused", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_TPS {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_TPS", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserbehaviorCaption_Warning_Part {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserbehaviorCaption_Warning_Part", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserBehaviorTab {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserBehaviorTab", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserCommands {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserCommands", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserExperienceColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserExperienceColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_CommandColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_CommandColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_EditPassword_TextBlock {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_EditPassword_TextBlock", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_MessageColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_MessageColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_ModeColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_ModeColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_OtherBehaviors_GroupHeader {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_OtherBehaviors_GroupHeader", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_ReqCommentColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_ReqCommentColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsView_UserInteraction_SendEmailColumnName {
            get {
                return ResourceManager.GetString("CompanySettingsView_UserInteraction_SendEmailColumnName", resourceCulture);
            }
        }
        
        public static string CompanySettingsViewModel_UploadCompanyLogo_Select_image {
            get {
                return ResourceManager.GetString("CompanySettingsViewModel_UploadCompanyLogo_Select_image", resourceCulture);
            }
        }
        
        public static string CompareView_InCloudColumnHeader {
            get {
                return ResourceManager.GetString("CompareView_InCloudColumnHeader", resourceCulture);
            }
        }
        
        public static string CompareView_InProjectColumnHeader {
            get {
                return ResourceManager.GetString("CompareView_InProjectColumnHeader", resourceCulture);
            }
        }
        
        public static string Condition_Annotation_Category_Caption {
            get {
                return ResourceManager.GetString("Condition_Annotation_Category_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Delete_Other_Annotation_Category_Caption {
            get {
                return ResourceManager.GetString("Condition_Delete_Other_Annotation_Category_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Delete_Other_Model_Category_Caption {
            get {
                return ResourceManager.GetString("Condition_Delete_Other_Model_Category_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Deletes_Other_Not_In_Current_View_Caption {
            get {
                return ResourceManager.GetString("Condition_Deletes_Other_Not_In_Current_View_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Detail_Groups_Caption {
            get {
                return ResourceManager.GetString("Condition_Detail_Groups_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Discipline_Caption {
            get {
                return ResourceManager.GetString("Condition_Discipline_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Element_Worksets_Caption {
            get {
                return ResourceManager.GetString("Condition_Element_Worksets_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Hosted_Families_Caption {
            get {
                return ResourceManager.GetString("Condition_Hosted_Families_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Images_and_PDFs_Caption {
            get {
                return ResourceManager.GetString("Condition_Images_and_PDFs_Caption", resourceCulture);
            }
        }
        
        public static string Condition_In_Place_Family_Caption {
            get {
                return ResourceManager.GetString("Condition_In_Place_Family_Caption", resourceCulture);
            }
        }
        
        public static string Condition_In_Sheet_List_Caption {
            get {
                return ResourceManager.GetString("Condition_In_Sheet_List_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Line_Based_Families_Caption {
            get {
                return ResourceManager.GetString("Condition_Line_Based_Families_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Model_Categories_Caption {
            get {
                return ResourceManager.GetString("Condition_Model_Categories_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Model_Category_Caption {
            get {
                return ResourceManager.GetString("Condition_Model_Category_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Model_Groups_Caption {
            get {
                return ResourceManager.GetString("Condition_Model_Groups_Caption", resourceCulture);
            }
        }
        
        public static string Condition_Units_Caption {
            get {
                return ResourceManager.GetString("Condition_Units_Caption", resourceCulture);
            }
        }
        
        public static string Condition_ViewType_Caption {
            get {
                return ResourceManager.GetString("Condition_ViewType_Caption", resourceCulture);
            }
        }
        
        public static string ConditionBeginsWith {
            get {
                return ResourceManager.GetString("ConditionBeginsWith", resourceCulture);
            }
        }
        
        public static string ConditionContains {
            get {
                return ResourceManager.GetString("ConditionContains", resourceCulture);
            }
        }
        
        public static string ConditionDoesNotBeginWith {
            get {
                return ResourceManager.GetString("ConditionDoesNotBeginWith", resourceCulture);
            }
        }
        
        public static string ConditionDoesNotContain {
            get {
                return ResourceManager.GetString("ConditionDoesNotContain", resourceCulture);
            }
        }
        
        public static string ConditionDoesNotEndWith {
            get {
                return ResourceManager.GetString("ConditionDoesNotEndWith", resourceCulture);
            }
        }
        
        public static string ConditionDoesNotEqual {
            get {
                return ResourceManager.GetString("ConditionDoesNotEqual", resourceCulture);
            }
        }
        
        public static string ConditionEndsWith {
            get {
                return ResourceManager.GetString("ConditionEndsWith", resourceCulture);
            }
        }
        
        public static string ConditionEquals {
            get {
                return ResourceManager.GetString("ConditionEquals", resourceCulture);
            }
        }
        
        public static string ConditionHasAValue {
            get {
                return ResourceManager.GetString("ConditionHasAValue", resourceCulture);
            }
        }
        
        public static string ConditionHasNoValue {
            get {
                return ResourceManager.GetString("ConditionHasNoValue", resourceCulture);
            }
        }
        
        public static string ConditionIsGreaterThan {
            get {
                return ResourceManager.GetString("ConditionIsGreaterThan", resourceCulture);
            }
        }
        
        public static string ConditionIsGreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("ConditionIsGreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string ConditionIsLessThan {
            get {
                return ResourceManager.GetString("ConditionIsLessThan", resourceCulture);
            }
        }
        
        public static string ConditionIsLessThanOrEqualTo {
            get {
                return ResourceManager.GetString("ConditionIsLessThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string Conduit_HorizontalJustification_Center {
            get {
                return ResourceManager.GetString("Conduit_HorizontalJustification_Center", resourceCulture);
            }
        }
        
        public static string Conduit_HorizontalJustification_Left {
            get {
                return ResourceManager.GetString("Conduit_HorizontalJustification_Left", resourceCulture);
            }
        }
        
        public static string Conduit_HorizontalJustification_Right {
            get {
                return ResourceManager.GetString("Conduit_HorizontalJustification_Right", resourceCulture);
            }
        }
        
        public static string Conduit_ServiceType_Fire {
            get {
                return ResourceManager.GetString("Conduit_ServiceType_Fire", resourceCulture);
            }
        }
        
        public static string Conduit_ServiceType_Power {
            get {
                return ResourceManager.GetString("Conduit_ServiceType_Power", resourceCulture);
            }
        }
        
        public static string Conduit_ServiceType_SignalA {
            get {
                return ResourceManager.GetString("Conduit_ServiceType_SignalA", resourceCulture);
            }
        }
        
        public static string Conduit_ServiceType_SignalB {
            get {
                return ResourceManager.GetString("Conduit_ServiceType_SignalB", resourceCulture);
            }
        }
        
        public static string Conduit_ServiceType_Telecom {
            get {
                return ResourceManager.GetString("Conduit_ServiceType_Telecom", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWithDependentElementsView_InfoText {
            get {
                return ResourceManager.GetString("ConfirmDeleteWithDependentElementsView_InfoText", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWithDependentElementsView_MakeCalloutIndependent {
            get {
                return ResourceManager.GetString("ConfirmDeleteWithDependentElementsView_MakeCalloutIndependent", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWithDependentElementsView_Title {
            get {
                return ResourceManager.GetString("ConfirmDeleteWithDependentElementsView_Title", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWithDependentElementsView_Tooltip {
            get {
                return ResourceManager.GetString("ConfirmDeleteWithDependentElementsView_Tooltip", resourceCulture);
            }
        }
        
        public static string ContactSupportView_Text {
            get {
                return ResourceManager.GetString("ContactSupportView_Text", resourceCulture);
            }
        }
        
        public static string ContentLoader_Caption_Not_Analyzed {
            get {
                return ResourceManager.GetString("ContentLoader_Caption_Not_Analyzed", resourceCulture);
            }
        }
        
        public static string ContentLoader_ClosingWarning {
            get {
                return ResourceManager.GetString("ContentLoader_ClosingWarning", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_FamilySelection {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_FamilySelection", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_HideSystemProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_HideSystemProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_HistorySelection {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_HistorySelection", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_OnlyDuplicateProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_OnlyDuplicateProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_OnlyMappedProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_OnlyMappedProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_OnlyUnusedProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_OnlyUnusedProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Filter_SearchTerm {
            get {
                return ResourceManager.GetString("ContentLoader_Filter_SearchTerm", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_RemoveAllMappings {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_RemoveAllMappings", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_RemoveSavedMappingsThisTimeOnly {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_RemoveSavedMappingsThisTimeOnly", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_ResetMapping {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_ResetMapping", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_ShowAdditionalMappingInsight {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_ShowAdditionalMappingInsight", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_ShowDuplicateProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_ShowDuplicateProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_ShowOnlyMapped {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_ShowOnlyMapped", resourceCulture);
            }
        }
        
        public static string ContentLoader_Menu_ShowUnusedProperties {
            get {
                return ResourceManager.GetString("ContentLoader_Menu_ShowUnusedProperties", resourceCulture);
            }
        }
        
        public static string ContentLoader_Not_Analyze {
            get {
                return ResourceManager.GetString("ContentLoader_Not_Analyze", resourceCulture);
            }
        }
        
        public static string ContentLoader_RenameElement_ElementWithNewNameExists {
            get {
                return ResourceManager.GetString("ContentLoader_RenameElement_ElementWithNewNameExists", resourceCulture);
            }
        }
        
        public static string ContentLoader_SharedParameter_Remove_Confirmation {
            get {
                return ResourceManager.GetString("ContentLoader_SharedParameter_Remove_Confirmation", resourceCulture);
            }
        }
        
        public static string ContentLoader_TaskView_ChooseIndividual {
            get {
                return ResourceManager.GetString("ContentLoader_TaskView_ChooseIndividual", resourceCulture);
            }
        }
    }
}
