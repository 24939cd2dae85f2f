namespace Soap.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap historyGreen32 {
            get {
                object obj = ResourceManager.GetObject("historyGreen32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap historyRed16 {
            get {
                object obj = ResourceManager.GetObject("historyRed16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap historyRed32 {
            get {
                object obj = ResourceManager.GetObject("historyRed32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string HyperLinkDialog_Address {
            get {
                return ResourceManager.GetString("HyperLinkDialog_Address", resourceCulture);
            }
        }
        
        public static string HyperLinkDialog_Link_Type {
            get {
                return ResourceManager.GetString("HyperLinkDialog_Link_Type", resourceCulture);
            }
        }
        
        public static string HyperLinkDialog_Name {
            get {
                return ResourceManager.GetString("HyperLinkDialog_Name", resourceCulture);
            }
        }
        
        public static string IFCExportElement_ByType {
            get {
                return ResourceManager.GetString("IFCExportElement_ByType", resourceCulture);
            }
        }
        
        public static string IFCExportElement_No {
            get {
                return ResourceManager.GetString("IFCExportElement_No", resourceCulture);
            }
        }
        
        public static string IFCExportElement_Yes {
            get {
                return ResourceManager.GetString("IFCExportElement_Yes", resourceCulture);
            }
        }
        
        public static string IFCExportElementType_Default {
            get {
                return ResourceManager.GetString("IFCExportElementType_Default", resourceCulture);
            }
        }
        
        public static string IFCExportElementType_No {
            get {
                return ResourceManager.GetString("IFCExportElementType_No", resourceCulture);
            }
        }
        
        public static string IFCExportElementType_Yes {
            get {
                return ResourceManager.GetString("IFCExportElementType_Yes", resourceCulture);
            }
        }
        
        public static string InCloudWithBrackets {
            get {
                return ResourceManager.GetString("InCloudWithBrackets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap info16 {
            get {
                object obj = ResourceManager.GetObject("info16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap info32 {
            get {
                object obj = ResourceManager.GetObject("info32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap information64 {
            get {
                object obj = ResourceManager.GetObject("information64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string InProjectWithBrackets {
            get {
                return ResourceManager.GetString("InProjectWithBrackets", resourceCulture);
            }
        }
        
        public static string Inside {
            get {
                return ResourceManager.GetString("Inside", resourceCulture);
            }
        }
        
        public static string Insidediagonal {
            get {
                return ResourceManager.GetString("Insidediagonal", resourceCulture);
            }
        }
        
        public static string Insiderotated {
            get {
                return ResourceManager.GetString("Insiderotated", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_BindLink {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_BindLink", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_Component {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_Component", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_ExplodeImportInstance {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_ExplodeImportInstance", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_ImportVectorData {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_ImportVectorData", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_InitialPaste {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_InitialPaste", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_LoadFamily {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_LoadFamily", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_LoadFamilySymbols {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_LoadFamilySymbols", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_LoadingInANewFamily {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_LoadingInANewFamily", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_LoadingInFamilySymbol {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_LoadingInFamilySymbol", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_Paste {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_Paste", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_PasteAligned {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_PasteAligned", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_PasteFromClipboard {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_PasteFromClipboard", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_ReloadFamily {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_ReloadFamily", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_TransferProjectStandards {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_TransferProjectStandards", resourceCulture);
            }
        }
        
        public static string Intercepted_Transaction_TransferSingle {
            get {
                return ResourceManager.GetString("Intercepted_Transaction_TransferSingle", resourceCulture);
            }
        }
        
        public static string InteriorTickMarkDisplayType_AlwaysShow {
            get {
                return ResourceManager.GetString("InteriorTickMarkDisplayType_AlwaysShow", resourceCulture);
            }
        }
        
        public static string InteriorTickMarkDisplayType_Dynamic {
            get {
                return ResourceManager.GetString("InteriorTickMarkDisplayType_Dynamic", resourceCulture);
            }
        }
        
        public static string InterseptElement_Description_AppearanceAsset {
            get {
                return ResourceManager.GetString("InterseptElement_Description_AppearanceAsset", resourceCulture);
            }
        }
        
        public static string InterseptElement_Description_DefaultType {
            get {
                return ResourceManager.GetString("InterseptElement_Description_DefaultType", resourceCulture);
            }
        }
        
        public static string InterseptElement_Description_FillPattern {
            get {
                return ResourceManager.GetString("InterseptElement_Description_FillPattern", resourceCulture);
            }
        }
        
        public static string InterseptElement_Description_PhysicalAsset {
            get {
                return ResourceManager.GetString("InterseptElement_Description_PhysicalAsset", resourceCulture);
            }
        }
        
        public static string InterseptElement_Description_ThermalAsset {
            get {
                return ResourceManager.GetString("InterseptElement_Description_ThermalAsset", resourceCulture);
            }
        }
        
        public static string InterseptView_Category {
            get {
                return ResourceManager.GetString("InterseptView_Category", resourceCulture);
            }
        }
        
        public static string InterseptView_Class {
            get {
                return ResourceManager.GetString("InterseptView_Class", resourceCulture);
            }
        }
        
        public static string InterventionMode_None {
            get {
                return ResourceManager.GetString("InterventionMode_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap key16 {
            get {
                object obj = ResourceManager.GetObject("key16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap key32 {
            get {
                object obj = ResourceManager.GetObject("key32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string LabelControl_LinkedLabelTooltipPrefix {
            get {
                return ResourceManager.GetString("LabelControl_LinkedLabelTooltipPrefix", resourceCulture);
            }
        }
        
        public static string LabelManager_CaptionTextWhenThereIsOnlyDefaultCategory {
            get {
                return ResourceManager.GetString("LabelManager_CaptionTextWhenThereIsOnlyDefaultCategory", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_AddNewLabelPopup_SearchBoxWaterMarkText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_AddNewLabelPopup_SearchBoxWaterMarkText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_CategoryNamePlaceHolderText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_CategoryNamePlaceHolderText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_CategoryNameText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_CategoryNameText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_CategoryNameWarningTextWhenCategoryIsDefault {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_CategoryNameWarningTextWhenCategoryIsDefault", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_CategoryNameWarningTextWhenCategoryIsLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_CategoryNameWarningTextWhenCategoryIsLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_ColorText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_ColorText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_DeleteButtonText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_DeleteButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_DeleteButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_DeleteButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_DeleteButtonTooltipWhenCategoryIsLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_DeleteButtonTooltipWhenCategoryIsLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_DeleteLabelTooltip {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_DeleteLabelTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_DescriptionText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_DescriptionText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_ErrorTextForCategoryName {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_ErrorTextForCategoryName", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_CaptionWhenCategoryIsNotLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_CaptionWhenCategoryIsNotLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_GuidText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_GuidText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_IncludeNullValueCaptionText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_IncludeNullValueCaptionText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_IncludeNullValueText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_IncludeNullValueText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_LinkButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_LinkButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_SyncStatus_ActiveText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_SyncStatus_ActiveText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_SyncStatus_PausedText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_SyncStatus_PausedText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_SyncStatusText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_SyncStatusText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_TitleTextWhenCategoryIsLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_TitleTextWhenCategoryIsLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_TitleWhenCategoryIsNotLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_TitleWhenCategoryIsNotLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_ToggleSyncStatusButton_PauseText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_ToggleSyncStatusButton_PauseText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_ToggleSyncStatusButton_ResumeText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_ToggleSyncStatusButton_ResumeText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_Expander_UnlinkButtonText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_Expander_UnlinkButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_ExpanderHeaderText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_ExpanderHeaderText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_LabelManager_CategoryView_AddNewLabelPopup_AddNewLabelButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_LabelManager_CategoryView_AddNewLabelPopup_AddNewLabelButtonToolt" +
                        "ip", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_LabelsInThisCategory {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_LabelsInThisCategory", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_LinkToSharedParameterButtonText {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_LinkToSharedParameterButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_NameValidation {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_NameValidation", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_PrefixTextOfSharedParameterNameWhenCategoryIsLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_PrefixTextOfSharedParameterNameWhenCategoryIsLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_CategoryView_WarningTextForManualLabelsWhenCategoryIsLinked {
            get {
                return ResourceManager.GetString("LabelManager_CategoryView_WarningTextForManualLabelsWhenCategoryIsLinked", resourceCulture);
            }
        }
        
        public static string LabelManager_ColorPaletteCancelButtonText {
            get {
                return ResourceManager.GetString("LabelManager_ColorPaletteCancelButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_ColorPaletteHeader {
            get {
                return ResourceManager.GetString("LabelManager_ColorPaletteHeader", resourceCulture);
            }
        }
        
        public static string LabelManager_ColorPaletteTitle {
            get {
                return ResourceManager.GetString("LabelManager_ColorPaletteTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_CategoryCombobox_LinkedParameterSectionHeader {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_CategoryCombobox_LinkedParameterSectionHeader", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_CategoryCombobox_LinkedParameterSectionTooltip {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_CategoryCombobox_LinkedParameterSectionTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_CategorySearchBoxWaterMark {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_CategorySearchBoxWaterMark", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_CreateButtonText {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_CreateButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_CreateNewLabelTitle {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_CreateNewLabelTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_DescriptionPlaceholder {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_DescriptionPlaceholder", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_DescriptionWatermark {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_DescriptionWatermark", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_LabelNameTextboxCaption {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_LabelNameTextboxCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_LabelNameTextboxWaterMark {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_LabelNameTextboxWaterMark", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_LabelNameValidationMessageWhenExceedMaxChar {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_LabelNameValidationMessageWhenExceedMaxChar", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_LabelNameValidationMessageWhenNameDuplicate {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_LabelNameValidationMessageWhenNameDuplicate", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_NameValidationMessageWhenExceedMaxChar {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_NameValidationMessageWhenExceedMaxChar", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategory_NameValidationMessageWhenNameDuplicate {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategory_NameValidationMessageWhenNameDuplicate", resourceCulture);
            }
        }
        
        public static string LabelManager_CreateNewCategoryTitle {
            get {
                return ResourceManager.GetString("LabelManager_CreateNewCategoryTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_DangerPaletteControlText {
            get {
                return ResourceManager.GetString("LabelManager_DangerPaletteControlText", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_DeleteCategoryButtonText {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_DeleteCategoryButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_DeleteCategoryButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_DeleteCategoryButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_DeleteLabelsRadioButtonText {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_DeleteLabelsRadioButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_MoveLabelsButtonText {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_MoveLabelsButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_MoveLabelsButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_MoveLabelsButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_MovelLabelToRadioButtonText {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_MovelLabelToRadioButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_WarningMessage {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_WarningMessage", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategory_WarningMessageWhenCategoryIsEmpty {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategory_WarningMessageWhenCategoryIsEmpty", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteCategoryTitle {
            get {
                return ResourceManager.GetString("LabelManager_DeleteCategoryTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteLabelCaption {
            get {
                return ResourceManager.GetString("LabelManager_DeleteLabelCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_DeleteLabelTitle {
            get {
                return ResourceManager.GetString("LabelManager_DeleteLabelTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_CreateNewLabelButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_CreateNewLabelButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_HeaderPrefix {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_HeaderPrefix", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_HeaderSufix {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_HeaderSufix", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_InformationText {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_InformationText", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_SearchButtonWatermark {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_SearchButtonWatermark", resourceCulture);
            }
        }
        
        public static string LabelManager_EditLabelsPopup_SettingButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_EditLabelsPopup_SettingButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_ExtendedDropDownButtonText_For_NewLabel {
            get {
                return ResourceManager.GetString("LabelManager_ExtendedDropDownButtonText_For_NewLabel", resourceCulture);
            }
        }
        
        public static string LabelManager_ExtendedDropDownButtonText_For_NewLabelCategory {
            get {
                return ResourceManager.GetString("LabelManager_ExtendedDropDownButtonText_For_NewLabelCategory", resourceCulture);
            }
        }
        
        public static string LabelManager_FilterLabels_ActiveFilterSection_ClearAllButtonText {
            get {
                return ResourceManager.GetString("LabelManager_FilterLabels_ActiveFilterSection_ClearAllButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_FilterLabels_ActiveFilterSectionHeader {
            get {
                return ResourceManager.GetString("LabelManager_FilterLabels_ActiveFilterSectionHeader", resourceCulture);
            }
        }
        
        public static string LabelManager_FilterLabels_EditProjectLabelsButtonText {
            get {
                return ResourceManager.GetString("LabelManager_FilterLabels_EditProjectLabelsButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_FilterLabels_FilterByProjectLabelsSectionHeader {
            get {
                return ResourceManager.GetString("LabelManager_FilterLabels_FilterByProjectLabelsSectionHeader", resourceCulture);
            }
        }
        
        public static string LabelManager_FilterLabels_TitlePrefix {
            get {
                return ResourceManager.GetString("LabelManager_FilterLabels_TitlePrefix", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_CategoryCaption {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_CategoryCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_CategoryCombobox_CreateNewCategory {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_CategoryCombobox_CreateNewCategory", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_ColorInheritedText {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_ColorInheritedText", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_DeleteButtonText {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_DeleteButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_DescriptionTextboxCaption {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_DescriptionTextboxCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LabelNameCaption {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LabelNameCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LabelNameTextboxPlaceHolder {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LabelNameTextboxPlaceHolder", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_CategoryCombobox_Warning {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_CategoryCombobox_Warning", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_DeleteBtnTooltip {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_DeleteBtnTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_DeleteButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_DeleteButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_LabelNameTextboxCaption {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_LabelNameTextboxCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_SharedParameterCaption {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_SharedParameterCaption", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_LinkedLabel_SharedParameterTitle {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_LinkedLabel_SharedParameterTitle", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_ManualLabel_DeleteButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_ManualLabel_DeleteButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_ResetButtonText {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_ResetButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_UsedInHowManyProjectsPART01 {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_UsedInHowManyProjectsPART01", resourceCulture);
            }
        }
        
        public static string LabelManager_LabelView_UsedInHowManyProjectsPART02 {
            get {
                return ResourceManager.GetString("LabelManager_LabelView_UsedInHowManyProjectsPART02", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkParameterToCategory_DeleteLabelsButtonText {
            get {
                return ResourceManager.GetString("LabelManager_LinkParameterToCategory_DeleteLabelsButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkParameterToCategory_DescriptionText {
            get {
                return ResourceManager.GetString("LabelManager_LinkParameterToCategory_DescriptionText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkParameterToCategory_ManualLabelCountText {
            get {
                return ResourceManager.GetString("LabelManager_LinkParameterToCategory_ManualLabelCountText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkParameterToCategory_MoveLabelsButtonText {
            get {
                return ResourceManager.GetString("LabelManager_LinkParameterToCategory_MoveLabelsButtonText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_AvailableSharedParametersLabelHeader {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_AvailableSharedParametersLabelHeader", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_DescriptionTextWithLinkParameterName {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_DescriptionTextWithLinkParameterName", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_InformationText {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_InformationText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_LinkParameterText {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_LinkParameterText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_NoSharedParameterAvailableText {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_NoSharedParameterAvailableText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_NoteText {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_NoteText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_ParameterSelectionSectionText {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_ParameterSelectionSectionText", resourceCulture);
            }
        }
        
        public static string LabelManager_LinkSharedParameter_SharedParameterComboboxPlaceHolder {
            get {
                return ResourceManager.GetString("LabelManager_LinkSharedParameter_SharedParameterComboboxPlaceHolder", resourceCulture);
            }
        }
        
        public static string LabelManager_NullLinkedLabelText {
            get {
                return ResourceManager.GetString("LabelManager_NullLinkedLabelText", resourceCulture);
            }
        }
        
        public static string LabelManager_RemoveLinkFromCat_DeleteLinkedLabelsButtonTooltip {
            get {
                return ResourceManager.GetString("LabelManager_RemoveLinkFromCat_DeleteLinkedLabelsButtonTooltip", resourceCulture);
            }
        }
        
        public static string LabelManager_RemoveLinkFromCat_DescriptionText {
            get {
                return ResourceManager.GetString("LabelManager_RemoveLinkFromCat_DescriptionText", resourceCulture);
            }
        }
        
        public static string LabelManager_RemoveLinkFromCat_LabelManager_DeleteLinkedLabelsButtonText {
            get {
                return ResourceManager.GetString("LabelManager_RemoveLinkFromCat_LabelManager_DeleteLinkedLabelsButtonText", resourceCulture);
            }
        }
    }
}
