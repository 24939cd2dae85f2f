using System.ComponentModel;
using Soap.Models.Enums;

namespace MelreNix.Model.NestedCondition.Condition
{
    /// <summary>
    /// Kind of a single condition, stored as an int on each condition. MasterConditionFactory maps
    /// it to the condition class; FeatureConditionSet maps it to the source of the tested value.
    /// The names after ACCHubId are the ones the default settings use for the same kinds.
    /// </summary>
    public enum MasterConditionType
    {
        [Description("File name")]
        FileName = 1,
        [LocalizedDescription("Common_File_Location")]
        Location = 2,
        [LocalizedDescription("Common_Username")]
        Username = 3,
        [Description("Domain name")]
        DomainName = 4,
        [Description("User role")]
        UserRole = 5,
        [Description("Project information parameter")]
        ProjectInformationParameter = 6,
        [LocalizedDescription("Common_Cloud_Caption")]
        CloudModel = 7,
        [LocalizedDescription("Common_Revit_Version")]
        RevitVersion = 8,
        [LocalizedDescription("Condition_Units_Caption")]
        ModelUnits = 9,
        [Description("View name")]
        ViewName = 10,
        [Description("View type name")]
        ViewTypeName = 11,
        [Description("Family name")]
        FamilyName = 12,
        [Description("Family type name")]
        FamilyTypeName = 13,
        [Description("View filter name")]
        ViewFilterName = 14,
        [Description("Family version")]
        FamilyVersion = 15,
        [LocalizedDescription("Condition_In_Sheet_List_Caption")]
        ViewInSheetList = 16,
        [Description("View on sheet")]
        ViewOnSheet = 17,
        [LocalizedDescription("Condition_Model_Category_Caption")]
        CategoryModel = 18,
        [Description("Family category (model)")]
        FamilyCategoryModel = 19,
        [LocalizedDescription("Condition_Delete_Other_Model_Category_Caption")]
        DeletesOtherModel = 20,
        [Description("View filter categories")]
        ViewFilterCategoriesModel = 21,
        [LocalizedDescription("Condition_Annotation_Category_Caption")]
        CategoryAnnotation = 22,
        [Description("Family category (annotation)")]
        FamilyCategoryAnnotation = 23,
        [LocalizedDescription("Condition_Delete_Other_Annotation_Category_Caption")]
        DeletesOtherAnnotation = 24,
        [Description("View family")]
        ViewFamily = 25,
        [Description("View parameter")]
        ViewParameter = 26,
        [LocalizedDescription("WorksetManager_RuleTypeDialog_Parameter_Option")]
        ElementParameter = 27,
        [Description("File size")]
        FileSize = 28,
        [LocalizedDescription("Condition_In_Place_Family_Caption")]
        InPlaceFamily = 29,
        [LocalizedDescription("Condition_Model_Groups_Caption")]
        ModelGroups = 30,
        [LocalizedDescription("Condition_Detail_Groups_Caption")]
        DetailGroups = 31,
        [LocalizedDescription("Condition_Hosted_Families_Caption")]
        HostedFamilies = 32,
        [LocalizedDescription("Condition_Images_and_PDFs_Caption")]
        ImagesAndPDFs = 33,
        [LocalizedDescription("Condition_Line_Based_Families_Caption")]
        LineBasedFamilies = 34,
        [LocalizedDescription("Condition_Element_Worksets_Caption")]
        ElementWorksets = 35,
        [LocalizedDescription("Condition_Deletes_Other_Not_In_Current_View_Caption")]
        DeletesOtherNotInCurrentView = 36,
        [LocalizedDescription("Condition_Discipline_Caption")]
        Discipline = 37,
        [Description("View filter discipline")]
        ViewFilterDiscipline = 38,
        [LocalizedDescription("Condition_ViewType_Caption")]
        ViewType = 39,
        [Description("ACC hub id")]
        ACCHubId = 40,

        ModelCategory = CategoryModel,
        AnnotationCategory = CategoryAnnotation,
        FamilyModelCategory = FamilyCategoryModel,
        FamilyAnnotationCategory = FamilyCategoryAnnotation,
        CurrentView = DeletesOtherNotInCurrentView,
        ParameterValue_String = FamilyName,
        TaggableCategory = CategoryModel,
        TagCategory = CategoryAnnotation,
        FilterableCategory = ViewFilterCategoriesModel
    }
}
