/*
 * Multi-choice condition over model categories. Depending on the master type, it tests deleted
 * elements, view filter category lists or the selected element. LoadCondition runs the base load
 * and then fills Options from GetCategories, which builds a name-sorted list only while Options is
 * still null. The selected-element path passes through CAD, family and model-category checks
 * before the final comparison with Values.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using ConditionTypeEnum = MelreNix.Model.NestedCondition.Condition.MasterConditionType;
using Soap.Properties;
using Soap.Revit;
using Soap.Revit.BuiltInItemCollection;
using Soap.Utils;
using Soap.WorksetManager.Helpers;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ModelCategoryCondition : CategoryCondition
    {
        public override string ShortCaption
        {
            get
            {
                // Only DeletesOtherModel gets its own caption. Every other master type shares the
                // model category caption.
                if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherModel)
                    return Resources.Condition_Delete_Other_Model_Category_Caption;

                return Resources.Condition_Model_Category_Caption;
            }
        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // If the base load already set Options, GetCategories returns that collection
            // unchanged instead of rebuilding it.
            Options = GetCategories();
        }


        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            if (context == null || featureConditionSet == null)
                return false;

            // When DeletesOtherModel is set but CheckDeleteOtherElements is false, this branch is
            // skipped and the selected-element path further down runs instead.
            if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherModel && context.CheckDeleteOtherElements)
            {
                if (context.DeletedElements?.Any() != true) return false;

                // Ids are resolved in context.Document, and ids that no longer resolve are
                // skipped. The first qualifying element whose category matches ends the scan with
                // true.
                foreach (var e in context.DeletedElements)
                {
                    var element = context.Document.GetElement(e);
                    if (element == null)
                        continue;

                    var val = GetCategoryId(element);

                    // Lines is split out because both model and detail lines share it: only
                    // ModelLine instances count there, while any other model category counts as it
                    // is.
                    var isModelCategory = element.Category?.CategoryType == CategoryType.Model && element.Category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_Lines;
                    var isModelLine = element.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_Lines && element is ModelLine;

                    if (!isModelCategory && !isModelLine)
                        continue;

                    if (Evaluate(val, Operator, Values))
                        return true;
                }

                return false;
            }
            else if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.ViewFilterCategoriesModel)
            {
                var val = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLongList(context);

                var evalResult = false;
                // A null or empty list returns false. Otherwise the first value that matches
                // Values returns true.
                if (val?.Any() == true)
                    foreach (var lval in val)
                    {
                        evalResult = Evaluate(lval, Operator, Values);
                        if (evalResult)
                            return evalResult;
                    }

                return evalResult;
            }

            // A linked CAD instance matches when the dummy link entry is chosen, and an imported
            // one matches when the dummy import entry is chosen. Otherwise it falls through to the
            // checks below.
            var cadInstance = context.SelectedElement as ImportInstance;
            if (cadInstance != null)
            {
                var isCadImport = Values?.Any(x => x == CategoryRuleHelper.DummyCategory_CADImport.Item1) == true;
                var isCadLink = Values?.Any(x => x == CategoryRuleHelper.DummyCategory_CADLink.Item1) == true;


                if (isCadLink && cadInstance?.IsLinked == true)
                    return true;

                if (isCadImport && cadInstance?.IsLinked == false)
                    return true;
            }

            // A family element is judged by its family category, which must exist and be a model
            // category, or the result is false.
            if (context.SelectedElement is Family family)
            {
                var categoryId = RevitUtils.GetCategoryOrNull(context.Document, family.FamilyCategoryId?.GetIdValue());

                if (categoryId == null || categoryId?.CategoryType != CategoryType.Model)
                    return false;
            }
            else
            {
                // An element with no category also fails here, because a null category type is not
                // Model. A null selected element goes straight to the final comparison.
                if (context.SelectedElement != null &&
                    context.SelectedElement.Category?.CategoryType != CategoryType.Model)
                    return false;

                if (context.SelectedElement?.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_Lines &&
                    context.SelectedElement is DetailLine)
                    return false;
            }


            return Evaluate(featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLong(context), Operator, Values);
        }


        private ObservableCollection<MultiChoiceConditionData> GetCategories()
        {
            var categoryRuleList = new List<MultiChoiceConditionData>();

            if (Options == null)
            {
                // The shared category details are populated only when that list exists but is
                // empty.
                if (RevitAllCategoryListWithDetails.CategoriesWithDetails?.Any() == false)
                    RevitAllCategoryListWithDetails.PopulateAllCategoryList();

                var categoriesWithDetail = new List<AllCategoriesWithDetail>();
                // These three master types share one filter: filtered model categories that are
                // neither ignored built-ins nor additional categories. FamilyCategoryModel instead
                // takes model categories marked for external families, and any other master type
                // gets an empty list.
                if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.CategoryModel || MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherModel || MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.ViewFilterCategoriesModel)
                {
                    categoriesWithDetail = RevitAllCategoryListWithDetails.CategoriesWithDetails.Where(x => x.CategoryTypeEnum == CategoryType.Model
                                                                                                            && x.IsFiltered
                                                                                                            && !x.IsIgnoreBuiltInCategories
                                                                                                            && !x.IsAdditionalCategory).ToList();
                }
                else if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.FamilyCategoryModel)
                {
                    categoriesWithDetail = RevitAllCategoryListWithDetails.CategoriesWithDetails.Where(x => x.CategoryTypeEnum == CategoryType.Model
                                                                                                            && x.IsForExternalFamily).ToList();
                }


                foreach (var allCategoriesWithDetail in categoriesWithDetail)
                {
                    var catName = string.Empty;

                    // Labels come from GetLabelFor without a document. Two ids get the stair
                    // railing label put in front, and one is relabelled as the Lines label
                    // followed by <Model>.
                    catName = RevitUtils.GetLabelFor(null, (BuiltInCategory)allCategoriesWithDetail.BuiltInCategoryId);
                    if (allCategoriesWithDetail.BuiltInCategoryId is -2000948L or -2000947L)
                    {
                        var railing = RevitUtils.GetLabelFor(null, (BuiltInCategory)(long)BuiltInCategory.OST_StairsRailing);
                        catName = railing + " " + catName;
                    }

                    if (allCategoriesWithDetail.BuiltInCategoryId is -2000051L)
                        catName = RevitUtils.GetLabelFor(null, (BuiltInCategory)(long)BuiltInCategory.OST_Lines) + " " + "<Model>";


                    // Entries with a blank label are dropped, and for a repeated id only the first
                    // entry is kept.
                    if (string.IsNullOrWhiteSpace(catName) || categoryRuleList.Any(x => x.Id == allCategoriesWithDetail.BuiltInCategoryId))
                        continue;

                    var curCategory = new MultiChoiceConditionData()
                    {
                        Id = allCategoriesWithDetail.BuiltInCategoryId,
                        Name = catName
                    };

                    categoryRuleList.Add(curCategory);
                }


                // Only CategoryModel and ViewFilterCategoriesModel get the helper categories, the
                // Revit links category if it is missing, and the dummy entries.
                if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.CategoryModel || MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.ViewFilterCategoriesModel)
                {
                    CategoryRuleHelper.AddNewCategoryToCategoryRuleCollection(categoryRuleList);

                    var revitLinkCategory = BuiltInCategory.OST_RvtLinks;
                    if (categoryRuleList.All(x => x.Id != revitLinkCategory.GetHashCode()))
                        categoryRuleList.Add(new MultiChoiceConditionData { Id = (long)revitLinkCategory, Name = RevitUtils.GetLabelFor(null, revitLinkCategory), HasChecked = false });

                    CategoryRuleHelper.DummyCategoryList.ForEach(x =>
                    {
                        categoryRuleList.Add(new MultiChoiceConditionData { Id = x.Item1, Name = x.Item2, HasChecked = false });
                    });
                }

                // DistinctBy keeps the first entry for each name, so a later extra entry whose
                // name equals an earlier one is dropped before the list is sorted by name.
                return new ObservableCollection<MultiChoiceConditionData>(categoryRuleList.DistinctBy(x => x.Name).OrderBy(x => x.Name).ToList());
            }

            return Options;
        }
    }
}
