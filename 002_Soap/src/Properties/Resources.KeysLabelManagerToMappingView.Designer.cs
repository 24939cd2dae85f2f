namespace Soap.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string LabelManager_RemoveLinkFromCat_LinkedLabelsCountText {
            get {
                return ResourceManager.GetString("LabelManager_RemoveLinkFromCat_LinkedLabelsCountText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Category Link Removing.
        /// </summary>
        public static string LabelManager_RemoveLinkFromCat_Title {
            get {
                return ResourceManager.GetString("LabelManager_RemoveLinkFromCat_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GUID.
        /// </summary>
        public static string LabelManager_TextForParameterGuid {
            get {
                return ResourceManager.GetString("LabelManager_TextForParameterGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string LabelManager_TextForParameterName {
            get {
                return ResourceManager.GetString("LabelManager_TextForParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tag is selected.
        /// </summary>
        public static string LabelManager_TextWhenNoItemIsSelected {
            get {
                return ResourceManager.GetString("LabelManager_TextWhenNoItemIsSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is only default category for this Family/Type..
        /// </summary>
        public static string LabelManager_TextWhenThereIsOnlyDefaultCategory {
            get {
                return ResourceManager.GetString("LabelManager_TextWhenThereIsOnlyDefaultCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Labels.
        /// </summary>
        public static string LabelManager_Title {
            get {
                return ResourceManager.GetString("LabelManager_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to See less.
        /// </summary>
        public static string LabelManager_ToggleButtonTooltipWhenItemsAreCollapsed {
            get {
                return ResourceManager.GetString("LabelManager_ToggleButtonTooltipWhenItemsAreCollapsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to See all.
        /// </summary>
        public static string LabelManager_ToggleButtonTooltipWhenItemsAreExpanded {
            get {
                return ResourceManager.GetString("LabelManager_ToggleButtonTooltipWhenItemsAreExpanded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync Labels is paused due to low data quality. Please review Data Quality Watchdog report before proceeding.
        ///Fix data Quality Issues Found First..
        /// </summary>
        public static string LabelManager_TooltipTextWhenSyncIsPaused {
            get {
                return ResourceManager.GetString("LabelManager_TooltipTextWhenSyncIsPaused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} more.
        /// </summary>
        public static string LabelManager_Treeview_NMoreText {
            get {
                return ResourceManager.GetString("LabelManager_Treeview_NMoreText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to See less.
        /// </summary>
        public static string LabelManager_Treeview_ShowLessText {
            get {
                return ResourceManager.GetString("LabelManager_Treeview_ShowLessText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///
        ///Linked Tag(s) found in this project. Please reassign the Categories of the linked Tags before deleting then.
        ///
        ///Linked Tags:
        ///{1}.
        /// </summary>
        public static string Labels_CannotDeleteLinkedTags {
            get {
                return ResourceManager.GetString("Labels_CannotDeleteLinkedTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap leftArrow16 {
            get {
                object obj = ResourceManager.GetObject("leftArrow16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap leftArrow32 {
            get {
                object obj = ResourceManager.GetObject("leftArrow32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level.
        /// </summary>
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Approved Locations - Interaction Preservation Mode.
        /// </summary>
        public static string LibrarySettingsView_ApprovedLocationInteractionModeHeader {
            get {
                return ResourceManager.GetString("LibrarySettingsView_ApprovedLocationInteractionModeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tip, Non-Approved locations of a disabled library is the place you can keep your own version of the items..
        /// </summary>
        public static string LibrarySettingsView_Info_Tooltip {
            get {
                return ResourceManager.GetString("LibrarySettingsView_Info_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When synchronization is disabled Guardian will allow you to decide how you work with the current shared resources. Please set up the corresponding settings..
        /// </summary>
        public static string LibrarySettingsView_MainMessage {
            get {
                return ResourceManager.GetString("LibrarySettingsView_MainMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-Approved Locations - Interaction Preservation Mode.
        /// </summary>
        public static string LibrarySettingsView_NonApprovedLocationInteractionModeHeader {
            get {
                return ResourceManager.GetString("LibrarySettingsView_NonApprovedLocationInteractionModeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-Approved Locations - Protection Mode.
        /// </summary>
        public static string LibrarySettingsView_NonApprovedLocationProtectionModeHeader {
            get {
                return ResourceManager.GetString("LibrarySettingsView_NonApprovedLocationProtectionModeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Library Synchronization Settings.
        /// </summary>
        public static string LibrarySettingsView_Title {
            get {
                return ResourceManager.GetString("LibrarySettingsView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expires {0}.
        /// </summary>
        public static string LicenseView_Expiration {
            get {
                return ResourceManager.GetString("LicenseView_Expiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License.
        /// </summary>
        public static string LicenseView_License_Information {
            get {
                return ResourceManager.GetString("LicenseView_License_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Personal information.
        /// </summary>
        public static string LicenseView_PersonalInformation {
            get {
                return ResourceManager.GetString("LicenseView_PersonalInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incandescent.
        /// </summary>
        public static string LightDimmingColor_Incandescent {
            get {
                return ResourceManager.GetString("LightDimmingColor_Incandescent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string LightDimmingColor_None {
            get {
                return ResourceManager.GetString("LightDimmingColor_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear Dimension Style.
        /// </summary>
        public static string LinearDimensionStyle {
            get {
                return ResourceManager.GetString("LinearDimensionStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap LinePatterns16 {
            get {
                object obj = ResourceManager.GetObject("LinePatterns16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No items found matching your search criteria..
        /// </summary>
        public static string LinePatternsView_NoItemFound_Message {
            get {
                return ResourceManager.GetString("LinePatternsView_NoItemFound_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string LineStyles_CategoryColumnHeader {
            get {
                return ResourceManager.GetString("LineStyles_CategoryColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Color.
        /// </summary>
        public static string LineStyles_LineColorColumnHeader {
            get {
                return ResourceManager.GetString("LineStyles_LineColorColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Pattern.
        /// </summary>
        public static string LineStyles_LinePatternColumnHeader {
            get {
                return ResourceManager.GetString("LineStyles_LinePatternColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Weight.
        /// </summary>
        public static string LineStyles_LineWeightColumnHeader {
            get {
                return ResourceManager.GetString("LineStyles_LineWeightColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection.
        /// </summary>
        public static string LineStyles_Projection {
            get {
                return ResourceManager.GetString("LineStyles_Projection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap LineStyles16 {
            get {
                object obj = ResourceManager.GetObject("LineStyles16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare Line Styles.
        /// </summary>
        public static string LineStylesCompareView_Title {
            get {
                return ResourceManager.GetString("LineStylesCompareView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No items found matching your search criteria..
        /// </summary>
        public static string LineStylesView_NoItemFound_Message {
            get {
                return ResourceManager.GetString("LineStylesView_NoItemFound_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap link16 {
            get {
                object obj = ResourceManager.GetObject("link16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap link32 {
            get {
                object obj = ResourceManager.GetObject("link32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap link64 {
            get {
                object obj = ResourceManager.GetObject("link64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Links_SupportMail {
            get {
                return ResourceManager.GetString("Links_SupportMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap LoadClassification16 {
            get {
                object obj = ResourceManager.GetObject("LoadClassification16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap LoadClassification32 {
            get {
                object obj = ResourceManager.GetObject("LoadClassification32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap loading_dots16 {
            get {
                object obj = ResourceManager.GetObject("loading_dots16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap loading_dots32 {
            get {
                object obj = ResourceManager.GetObject("loading_dots32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap loading_dots64 {
            get {
                object obj = ResourceManager.GetObject("loading_dots64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Processing....
        /// </summary>
        public static string LoadIntersepterManager_Progressbar_Title {
            get {
                return ResourceManager.GetString("LoadIntersepterManager_Progressbar_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert AutoRevit Classification Codes.
        /// </summary>
        public static string LoadIntersepterQuickProcessTaskDialog_Title {
            get {
                return ResourceManager.GetString("LoadIntersepterQuickProcessTaskDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project.
        /// </summary>
        public static string LoadOrientTo_Project {
            get {
                return ResourceManager.GetString("LoadOrientTo_Project", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please validate your email address.
        ///
        ///We have sent you an activation link to {0}..
        /// </summary>
        public static string LoginView_Activation_Tip_Text {
            get {
                return ResourceManager.GetString("LoginView_Activation_Tip_Text", resourceCulture);
            }
        }
        
        public static string LoginView_Admin_Tip {
            get {
                return ResourceManager.GetString("LoginView_Admin_Tip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Activation.
        /// </summary>
        public static string LoginView_Administrator_Activation {
            get {
                return ResourceManager.GetString("LoginView_Administrator_Activation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have successfully migrated the license..
        /// </summary>
        public static string LoginView_AdminLoginSuccessMessage {
            get {
                return ResourceManager.GetString("LoginView_AdminLoginSuccessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password again.
        /// </summary>
        public static string LoginView_Confirm_Password {
            get {
                return ResourceManager.GetString("LoginView_Confirm_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Congratulations, your account has been successfully activated..
        /// </summary>
        public static string LoginView_Congratulations_Activation_Text1 {
            get {
                return ResourceManager.GetString("LoginView_Congratulations_Activation_Text1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string LoginView_Email {
            get {
                return ResourceManager.GetString("LoginView_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forgot password? .
        /// </summary>
        public static string LoginView_Forgot_password {
            get {
                return ResourceManager.GetString("LoginView_Forgot_password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Password.
        /// </summary>
        public static string LoginView_New_Password {
            get {
                return ResourceManager.GetString("LoginView_New_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check your account
        ///
        ///Enter the one-time password we sent to your email. .
        /// </summary>
        public static string LoginView_OTP_Header_Text {
            get {
                return ResourceManager.GetString("LoginView_OTP_Header_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string LoginView_Password {
            get {
                return ResourceManager.GetString("LoginView_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter email..
        /// </summary>
        public static string LoginView_Please_enter_email {
            get {
                return ResourceManager.GetString("LoginView_Please_enter_email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember me.
        /// </summary>
        public static string LoginView_Remember_me {
            get {
                return ResourceManager.GetString("LoginView_Remember_me", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter your new password below..
        /// </summary>
        public static string LoginView_Temp_Password_message {
            get {
                return ResourceManager.GetString("LoginView_Temp_Password_message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        public static string LoginView_Title {
            get {
                return ResourceManager.GetString("LoginView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To learn about Initial Setup.
        /// </summary>
        public static string LoginView_To_Learn_About_Initial_Setup {
            get {
                return ResourceManager.GetString("LoginView_To_Learn_About_Initial_Setup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Properties.
        /// </summary>
        public static string MainSectionContent_Caption_CloudProperties {
            get {
                return ResourceManager.GetString("MainSectionContent_Caption_CloudProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Properties.
        /// </summary>
        public static string MainSectionContent_Caption_ProjectProperties {
            get {
                return ResourceManager.GetString("MainSectionContent_Caption_ProjectProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Project Groups.
        /// </summary>
        public static string Manage_Project_Groups {
            get {
                return ResourceManager.GetString("Manage_Project_Groups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Administrators.
        /// </summary>
        public static string ManageConfigProjectAdminsView_Title {
            get {
                return ResourceManager.GetString("ManageConfigProjectAdminsView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Configuration Administrators.
        /// </summary>
        public static string ManageMappingConfigProjectAdminsView_Title {
            get {
                return ResourceManager.GetString("ManageMappingConfigProjectAdminsView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Groups Cannot Be Deleted.
        /// </summary>
        public static string ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Deleted {
            get {
                return ResourceManager.GetString("ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cloud Group Cannot Be Renamed.
        /// </summary>
        public static string ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Renamed {
            get {
                return ResourceManager.GetString("ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Renamed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fix All Out of Sync.
        /// </summary>
        public static string ManageSync_View_FixAllOutOfSync {
            get {
                return ResourceManager.GetString("ManageSync_View_FixAllOutOfSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync All Remaining Shared Properties to Projects.
        /// </summary>
        public static string ManageSync_View_SyncAllRemaining {
            get {
                return ResourceManager.GetString("ManageSync_View_SyncAllRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Review Families to Automatic Sync.
        /// </summary>
        public static string ManageSync_View_Title {
            get {
                return ResourceManager.GetString("ManageSync_View_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No properties are set to synchronize.
        /// </summary>
        public static string ManageSyncView_No_properties_are_set_to_synchronize {
            get {
                return ResourceManager.GetString("ManageSyncView_No_properties_are_set_to_synchronize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no Tab to duplicate.
        ///Please select a tab to duplicate..
        /// </summary>
        public static string ManageTabs_Duplicate_Selected_Tab {
            get {
                return ResourceManager.GetString("ManageTabs_Duplicate_Selected_Tab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate Tab.
        /// </summary>
        public static string ManageTabs_Select_A_Tab_To_Duplicate {
            get {
                return ResourceManager.GetString("ManageTabs_Select_A_Tab_To_Duplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNode16 {
            get {
                object obj = ResourceManager.GetObject("mapNode16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNode32 {
            get {
                object obj = ResourceManager.GetObject("mapNode32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNodeDelete16 {
            get {
                object obj = ResourceManager.GetObject("mapNodeDelete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNodeDeleteDisabled16 {
            get {
                object obj = ResourceManager.GetObject("mapNodeDeleteDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNodeDisabled16 {
            get {
                object obj = ResourceManager.GetObject("mapNodeDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNodeDisabled32 {
            get {
                object obj = ResourceManager.GetObject("mapNodeDisabled32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path: {0}.
        /// </summary>
        public static string MapNodeTitle {
            get {
                return ResourceManager.GetString("MapNodeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source:    {1}
        ///Destination: {0}.
        /// </summary>
        public static string MapNodeTitleWithParentDescription {
            get {
                return ResourceManager.GetString("MapNodeTitleWithParentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All properties.
        /// </summary>
        public static string MapNodeView_Criteria_ShowExistingAndNewProperties {
            get {
                return ResourceManager.GetString("MapNodeView_Criteria_ShowExistingAndNewProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing properties only.
        /// </summary>
        public static string MapNodeView_Criteria_ShowExistingProperties {
            get {
                return ResourceManager.GetString("MapNodeView_Criteria_ShowExistingProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All properties.
        /// </summary>
        public static string MapNodeView_CriteriaTemplate_All {
            get {
                return ResourceManager.GetString("MapNodeView_CriteriaTemplate_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Existing properties only.
        /// </summary>
        public static string MapNodeView_CriteriaTemplate_Existing {
            get {
                return ResourceManager.GetString("MapNodeView_CriteriaTemplate_Existing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all properties in the destination.
        /// </summary>
        public static string MapNodeView_CriteriaTemplate_ShowAllPropertiesInDest {
            get {
                return ResourceManager.GetString("MapNodeView_CriteriaTemplate_ShowAllPropertiesInDest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show incoming properties in the destination.
        /// </summary>
        public static string MapNodeView_CriteriaTemplate_ShowIncominhPropertiesInDest {
            get {
                return ResourceManager.GetString("MapNodeView_CriteriaTemplate_ShowIncominhPropertiesInDest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate Properties.
        /// </summary>
        public static string MapNodeView_DuplicateProperties {
            get {
                return ResourceManager.GetString("MapNodeView_DuplicateProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all family types.
        /// </summary>
        public static string MapNodeView_ExternalFamilyCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_ExternalFamilyCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all fill patterns.
        /// </summary>
        public static string MapNodeView_FillPatternCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_FillPatternCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Already in the Cloud.
        /// </summary>
        public static string MapNodeView_In_Cloud_Already {
            get {
                return ResourceManager.GetString("MapNodeView_In_Cloud_Already", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Project.
        /// </summary>
        public static string MapNodeView_InProject {
            get {
                return ResourceManager.GetString("MapNodeView_InProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Already in the Project...
        /// </summary>
        public static string MapNodeView_InProjectAlready {
            get {
                return ResourceManager.GetString("MapNodeView_InProjectAlready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected item could not be found..
        /// </summary>
        public static string MapNodeView_ItemNotFound_Message {
            get {
                return ResourceManager.GetString("MapNodeView_ItemNotFound_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected item could not be found..
        /// </summary>
        public static string MapNodeView_ItemNotFound_Message_Family {
            get {
                return ResourceManager.GetString("MapNodeView_ItemNotFound_Message_Family", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Learn about mapping families.
        /// </summary>
        public static string MapNodeView_Learn_about_mapping_families {
            get {
                return ResourceManager.GetString("MapNodeView_Learn_about_mapping_families", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all line patterns.
        /// </summary>
        public static string MapNodeView_LinePatternCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_LinePatternCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all line styles.
        /// </summary>
        public static string MapNodeView_LineStyleCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_LineStyleCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all classification tree nodes.
        /// </summary>
        public static string MapNodeView_LoadClassificationCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_LoadClassificationCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The family in the cloud.
        /// </summary>
        public static string MapNodeView_MainInstruction {
            get {
                return ResourceManager.GetString("MapNodeView_MainInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The family is already in project as ‘{0}’. Is this the same family?.
        /// </summary>
        public static string MapNodeView_MainInstruction_DuplicateFamilies {
            get {
                return ResourceManager.GetString("MapNodeView_MainInstruction_DuplicateFamilies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map Families.
        /// </summary>
        public static string MapNodeView_MapFamilies {
            get {
                return ResourceManager.GetString("MapNodeView_MapFamilies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all materials.
        /// </summary>
        public static string MapNodeView_MaterialCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_MaterialCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Preferences Found.
        /// </summary>
        public static string MapNodeView_MsgBox_TransitiveCaseEncountered {
            get {
                return ResourceManager.GetString("MapNodeView_MsgBox_TransitiveCaseEncountered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to That’s what I expected.
        /// </summary>
        public static string MapNodeView_SavedMappingCheckbox {
            get {
                return ResourceManager.GetString("MapNodeView_SavedMappingCheckbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search did not find any items matching the filter text.
        ///Please reset the search options..
        /// </summary>
        public static string MapNodeView_Search_ItemNotFound_Message {
            get {
                return ResourceManager.GetString("MapNodeView_Search_ItemNotFound_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search did not find any items matching the filter text.
        ///
        ///Please reset the search options..
        /// </summary>
        public static string MapNodeView_Search_ItemNotFound_Message_Family {
            get {
                return ResourceManager.GetString("MapNodeView_Search_ItemNotFound_Message_Family", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected.
        /// </summary>
        public static string MapNodeView_Selected {
            get {
                return ResourceManager.GetString("MapNodeView_Selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All parameters.
        /// </summary>
        public static string MapNodeView_SharedParameterCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_SharedParameterCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all subcategories.
        /// </summary>
        public static string MapNodeView_SubcategoryCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_SubcategoryCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} of {1} is already selected to another property in the destination.
        ///Do you want continue mapping {0} of {2} to {3}?
        ///{1} of {0} will no longer be mapped to {4}..
        /// </summary>
        public static string MapNodeView_Suggestion_DuplicatePropertyToolip {
            get {
                return ResourceManager.GetString("MapNodeView_Suggestion_DuplicatePropertyToolip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please review the following :.
        /// </summary>
        public static string MapNodeView_Suggestion_Label {
            get {
                return ResourceManager.GetString("MapNodeView_Suggestion_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all system families.
        /// </summary>
        public static string MapNodeView_SystemFamilyCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_SystemFamilyCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all filters.
        /// </summary>
        public static string MapNodeView_ViewFilterCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_ViewFilterCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all view templates.
        /// </summary>
        public static string MapNodeView_ViewTemplateCriteriaTemplate {
            get {
                return ResourceManager.GetString("MapNodeView_ViewTemplateCriteriaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to System.Byte[].
        /// </summary>
        public static System.Drawing.Bitmap mapNodeWhite16 {
            get {
                object obj = ResourceManager.GetObject("mapNodeWhite16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination.
        /// </summary>
        public static string Mapping_Destination_mapping_configuration {
            get {
                return ResourceManager.GetString("Mapping_Destination_mapping_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not remember. Do this time only.
        /// </summary>
        public static string Mapping_Do_not_remember_do_this_time_only {
            get {
                return ResourceManager.GetString("Mapping_Do_not_remember_do_this_time_only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember update rules.
        /// </summary>
        public static string Mapping_Remember_update_rules {
            get {
                return ResourceManager.GetString("Mapping_Remember_update_rules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string Mapping_Remove {
            get {
                return ResourceManager.GetString("Mapping_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Should Guardian remember this action?.
        /// </summary>
        public static string Mapping_Should_Guardian_remember_this_action {
            get {
                return ResourceManager.GetString("Mapping_Should_Guardian_remember_this_action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This time only.
        /// </summary>
        public static string Mapping_This_time_only {
            get {
                return ResourceManager.GetString("Mapping_This_time_only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination property.
        /// </summary>
        public static string MappingChangeHistoryView__DestinationPropertyColumnName {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView__DestinationPropertyColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modified by.
        /// </summary>
        public static string MappingChangeHistoryView__ModifiedByColumnName {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView__ModifiedByColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Modified date.
        /// </summary>
        public static string MappingChangeHistoryView__ModifiedDateColumnName {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView__ModifiedDateColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Original property.
        /// </summary>
        public static string MappingChangeHistoryView__OriginalPropertyColumnName {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView__OriginalPropertyColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Change History.
        /// </summary>
        public static string MappingChangeHistoryView_Title {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string MappingChangeHistoryView_VersionColumnName {
            get {
                return ResourceManager.GetString("MappingChangeHistoryView_VersionColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CONNETED PROJECTS.
        /// </summary>
        public static string MappingConfig_applied_to_one_or_more_projects {
            get {
                return ResourceManager.GetString("MappingConfig_applied_to_one_or_more_projects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply to new projects.
        /// </summary>
        public static string MappingConfig_Apply_to_new_projects {
            get {
                return ResourceManager.GetString("MappingConfig_Apply_to_new_projects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose a mapping configuration to replace.
        /// </summary>
        public static string MappingConfig_Choose_a_mapping_configuration_to_replace {
            get {
                return ResourceManager.GetString("MappingConfig_Choose_a_mapping_configuration_to_replace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other projects have this configuration applied. The selected configurations mapping overwrites all other configurations..
        /// </summary>
        public static string MappingConfig_There_are_mapping_configurations_selected_applied_to_other_projects {
            get {
                return ResourceManager.GetString("MappingConfig_There_are_mapping_configurations_selected_applied_to_other_projects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Projects.
        /// </summary>
        public static string MappingConfigView_ActiveProjectCountLabel {
            get {
                return ResourceManager.GetString("MappingConfigView_ActiveProjectCountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removing this mapping configuration will unlink the current project from this mapping configuration.
        ///Please upload the current configuration to the corporate mapping BEFORE deleting.
        /// </summary>
        public static string MappingConfigView_DeleteMapsetPrompty {
            get {
                return ResourceManager.GetString("MappingConfigView_DeleteMapsetPrompty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Mapping Rules Only.
        /// </summary>
        public static string MappingConfigView_Filter_OnlyMappingRules {
            get {
                return ResourceManager.GetString("MappingConfigView_Filter_OnlyMappingRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Removal Rules Only.
        /// </summary>
        public static string MappingConfigView_Filter_OnlyRemovalRules {
            get {
                return ResourceManager.GetString("MappingConfigView_Filter_OnlyRemovalRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Mapping Rules &amp; Removal Rules.
        /// </summary>
        public static string MappingConfigView_Filter_ShowMappingRules {
            get {
                return ResourceManager.GetString("MappingConfigView_Filter_ShowMappingRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Removal Rules &amp; Mapping Rules.
        /// </summary>
        public static string MappingConfigView_Filter_ShowRemovalRules {
            get {
                return ResourceManager.GetString("MappingConfigView_Filter_ShowRemovalRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RULES.
        /// </summary>
        public static string MappingConfigView_MappingsGroupbox {
            get {
                return ResourceManager.GetString("MappingConfigView_MappingsGroupbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Set.
        /// </summary>
        public static string MappingConfigView_Mapset_None {
            get {
                return ResourceManager.GetString("MappingConfigView_Mapset_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last updated: .
        /// </summary>
        public static string MappingConfigView_MapsetCreatedLabel {
            get {
                return ResourceManager.GetString("MappingConfigView_MapsetCreatedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping configuration details.
        /// </summary>
        public static string MappingConfigView_MapsetGroupbox {
            get {
                return ResourceManager.GetString("MappingConfigView_MapsetGroupbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration: .
        /// </summary>
        public static string MappingConfigView_MapsetNameLabel {
            get {
                return ResourceManager.GetString("MappingConfigView_MapsetNameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to        Merge Mapping Files.
        /// </summary>
        public static string MappingConfigView_MergeView_Title {
            get {
                return ResourceManager.GetString("MappingConfigView_MergeView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Configuration.
        /// </summary>
        public static string MappingConfigView_Title {
            get {
                return ResourceManager.GetString("MappingConfigView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to e062568c-f0d2-470f-9e97-49ae9d34f3a4.
        /// </summary>
        public static string MappingCookieSchema_ApplicationGuid {
            get {
                return ResourceManager.GetString("MappingCookieSchema_ApplicationGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping cookie.
        /// </summary>
        public static string MappingCookieSchema_CookieField_Comment {
            get {
                return ResourceManager.GetString("MappingCookieSchema_CookieField_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping.
        /// </summary>
        public static string MappingCookieSchema_CookieFieldName {
            get {
                return ResourceManager.GetString("MappingCookieSchema_CookieFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0cfae765-2c1c-4d0b-a05c-40aa4948ac98.
        /// </summary>
        public static string MappingCookieSchema_SchemaGuid {
            get {
                return ResourceManager.GetString("MappingCookieSchema_SchemaGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MappingCookieSchema.
        /// </summary>
        public static string MappingCookieSchema_SchemaName {
            get {
                return ResourceManager.GetString("MappingCookieSchema_SchemaName", resourceCulture);
            }
        }
        
        public static string MappingCookieSchema_VendorId {
            get {
                return ResourceManager.GetString("MappingCookieSchema_VendorId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Saved Mappings &amp; Close.
        /// </summary>
        public static string MappingPrompt_Incoming_CloseAndSaveRules {
            get {
                return ResourceManager.GetString("MappingPrompt_Incoming_CloseAndSaveRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Saved Mappings.
        /// </summary>
        public static string MappingPrompt_Incoming_ProcessMappings {
            get {
                return ResourceManager.GetString("MappingPrompt_Incoming_ProcessMappings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Mapping.
        /// </summary>
        public static string MappingPrompt_Incoming_SaveMapping_Title {
            get {
                return ResourceManager.GetString("MappingPrompt_Incoming_SaveMapping_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Family Types Found.
        /// </summary>
        public static string MappingPrompt_Incoming_Title {
            get {
                return ResourceManager.GetString("MappingPrompt_Incoming_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close &amp; don&apos;t save.
        /// </summary>
        public static string MappingPrompt_ProjectProperties_CloseWithoutSaving {
            get {
                return ResourceManager.GetString("MappingPrompt_ProjectProperties_CloseWithoutSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open later.
        /// </summary>
        public static string MappingPrompt_ProjectProperties_SaveMappingLater {
            get {
                return ResourceManager.GetString("MappingPrompt_ProjectProperties_SaveMappingLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Changes History.
        /// </summary>
        public static string MappingPrompt_ProjectProperties_Title {
            get {
                return ResourceManager.GetString("MappingPrompt_ProjectProperties_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        public static string MappingView_ApplyConfig {
            get {
                return ResourceManager.GetString("MappingView_ApplyConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maps cannot be applied during the synchronization process..
        /// </summary>
        public static string MappingView_CannotRegistered {
            get {
                return ResourceManager.GetString("MappingView_CannotRegistered", resourceCulture);
            }
        }
        
        public static string MappingView_ChangedMapsetIsNotApplied {
            get {
                return ResourceManager.GetString("MappingView_ChangedMapsetIsNotApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to              Choose mapping configuration to view mapping details.
        /// </summary>
        public static string MappingView_ChooseMappingConfiguration {
            get {
                return ResourceManager.GetString("MappingView_ChooseMappingConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to              Please enroll to a project later to apply the mapping configurations to all your projects.
        /// </summary>
        public static string MappingView_ChooseMappingConfigurationAllProjects {
            get {
                return ResourceManager.GetString("MappingView_ChooseMappingConfigurationAllProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created By.
        /// </summary>
        public static string MappingView_ConfigGridColumn_CreatedBy {
            get {
                return ResourceManager.GetString("MappingView_ConfigGridColumn_CreatedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        public static string MappingView_ConfigGridColumn_Date {
            get {
                return ResourceManager.GetString("MappingView_ConfigGridColumn_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filename.
        /// </summary>
        public static string MappingView_ConfigGridColumn_Filename {
            get {
                return ResourceManager.GetString("MappingView_ConfigGridColumn_Filename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mapping Configuration.
        /// </summary>
        public static string MappingView_ConfigGridColumn_MappingConfig {
            get {
                return ResourceManager.GetString("MappingView_ConfigGridColumn_MappingConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No mapping configurations found..
        /// </summary>
        public static string MappingView_ConfigGridColumn_NoMappingsFound {
            get {
                return ResourceManager.GetString("MappingView_ConfigGridColumn_NoMappingsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All new mapping configurations will be registered to the current project..
        /// </summary>
        public static string MappingView_ConfirmMappingWillBeLostUpOnChangeOfMapset {
            get {
                return ResourceManager.GetString("MappingView_ConfirmMappingWillBeLostUpOnChangeOfMapset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Double-click on a mapping configuration to view the mapping preferences..
        /// </summary>
        public static string MappingView_DeleteMapsetAsWellMessage {
            get {
                return ResourceManager.GetString("MappingView_DeleteMapsetAsWellMessage", resourceCulture);
            }
        }
    }
}
