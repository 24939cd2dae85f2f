/*
 * A category condition limited to annotation-like categories. Its options are annotation
 * categories plus text notes, dimensions and detail lines, without grid and model-line categories.
 * Evaluate works in one of two modes. In delete-other mode it passes when any deleted annotation,
 * analytical or detail-line element matches the operator and values. Otherwise it rejects a
 * selected element of another kind, reads a category id from the value provider, may remap views
 * to plan or callout ids, and compares that id.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.Revit.BuiltInItemCollection;
using Newtonsoft.Json;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class AnnotationCategoryCondition : CategoryCondition
    {
        /// <summary>
        /// The caption switches between two resource strings depending on whether the master type
        /// is the delete-other-annotation type.
        /// </summary>
        public override string ShortCaption
        {
            get
            {
                if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherAnnotation) return Soap.Properties.Resources.Condition_Delete_Other_Annotation_Category_Caption;
                else return Soap.Properties.Resources.Condition_Annotation_Category_Caption;
            }
        }
        
        public AnnotationCategoryCondition() : base() { }

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            // The base load runs first and the options are set after it; GetCategories hands back
            // the existing Options unchanged when they are already set, so a repeated load does
            // not rebuild them.
            base.LoadCondition(designTimeContext);
            Options = GetCategories();
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            #region Handle Delete Other

            // This branch returns in every case, so the exclusions and view remapping further down
            // never apply to deleted elements.
            if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherAnnotation && context.CheckDeleteOtherElements)
            {
                //Only annotation, analytical model and detail line elements are considered.

                if (context.DeletedElements?.Any() != true) return false;

                foreach (var elementId in context.DeletedElements)
                {
                    // Ids that resolve to no element in the document are skipped rather than
                    // failing the whole check.
                    Autodesk.Revit.DB.Element de = context.Document.GetElement(elementId);

                    if (de == null) continue;

                    var categoryId = CategoryCondition.GetCategoryId(de);

                    // An element is kept if its category is annotation or analytical model, or if
                    // it is a DetailLine in the Lines category; anything else, model lines
                    // included, is skipped.
                    if (de.Category?.CategoryType != CategoryType.Annotation
                        && de.Category?.CategoryType != CategoryType.AnalyticalModel
                        && !(de.Category?.Id?.GetIdValue() == (long)ElementsBuiltInCategories.LinesCategory && de is Autodesk.Revit.DB.DetailLine)
                        )
                    {
                        continue;
                    }

                    // The first match wins: with three deleted elements where the second matches,
                    // true is returned without looking at the third.
                    if (CategoryCondition.Evaluate(categoryId, Operator, Values))
                    {
                        return true;
                    }
                }

                return false; //If nothing is found, return false
            }

            #endregion

            #region Exclusions

            //Only annotation, analytical model and detail line elements are considered.

            var selectedElement = context.SelectedElement;
            // With no selected element the exclusions are skipped and evaluation goes on to the
            // value provider.
            if (selectedElement != null)
            {
                // Any Lines-category element passes this first test, and model lines are then
                // rejected by the next check. An element with no category compares null against
                // each value, so it fails all three tests and returns false.
                if (selectedElement.Category?.CategoryType != CategoryType.Annotation
                    && selectedElement.Category?.CategoryType != CategoryType.AnalyticalModel
                    && selectedElement.Category?.Id?.GetIdValue() != (long)ElementsBuiltInCategories.LinesCategory)
                {
                    return false;
                }   
                if (selectedElement.Category?.Id?.GetIdValue() == (long)ElementsBuiltInCategories.LinesCategory && context?.SelectedElement is Autodesk.Revit.DB.ModelLine) 
                    return false;
            }
           
            #endregion

            // Without a condition set there is no value provider to read from, so the condition
            // fails.
            if (context == null || featureConditionSet == null)
                return false;

            // The compared id comes from the value provider configured for this master type, not
            // straight from the selected element; the view block below may overwrite it.
            var categoryIdValue   = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLong(context);

            #region Handle FILTER Rule Applied on VIEW feature 

            // For view elements, the value string of the VIEWER_AS_SHEET_VIEW parameter is used as
            // a view name, and the matching view decides whether the id becomes the plan or
            // callout category.
            if (context.SelectedElement?.Category?.Id?.GetIdValue() == (long)ElementsBuiltInCategories.ViewsCategory)
            {
                Parameter viewFamilyTypeParam = context.SelectedElement.get_Parameter(BuiltInParameter.VIEWER_AS_SHEET_VIEW);

                if (viewFamilyTypeParam != null)
                {
                    string viewName = viewFamilyTypeParam!.AsValueString()!;

                    if (!string.IsNullOrEmpty(viewName))
                    {
                        View? view = GetViewByName(context.Document, viewName);

                        ViewFamilyType? viewFamilyType = context.Document.GetElement(context.SelectedElement.GetTypeId()) as ViewFamilyType;

                        if (viewFamilyType != null)
                        {
                            // Because && binds tighter than ||, a floor plan always maps to
                            // PlanView, while a ceiling plan does so only when it is not a
                            // callout.
                            if (viewFamilyType.ViewFamily == ViewFamily.FloorPlan ||
                                viewFamilyType.ViewFamily == ViewFamily.CeilingPlan && !RevitUtils.IsCalloutView(view))
                            {
                                categoryIdValue = (long)ElementsBuiltInCategories.PlanView;
                            }
                        }
                        // This check runs last and overrides the plan mapping: a floor plan whose
                        // view is a callout first gets PlanView, then CalloutView.
                        if (RevitUtils.IsCalloutView(view))
                        {
                            categoryIdValue = (long)ElementsBuiltInCategories.CalloutView;
                        }
                    }
                }
            }
            #endregion

            return CategoryCondition.Evaluate(categoryIdValue, this.Operator, this.Values);
        }

        /// <summary>
        /// Collects every View element in the document and returns the first one whose Name matches
        /// exactly and case-sensitively, or null when there is none.
        /// </summary>
        public View? GetViewByName(Document document, string viewName)
        {           
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(View));

            View? view = collector.Cast<View>().FirstOrDefault(x => x.Name == viewName);
            
            return view;
        }

        /// <summary>
        /// Builds the option list only when Options is still null; otherwise it returns the current
        /// Options.
        /// </summary>
        ObservableCollection<MultiChoiceConditionData> GetCategories()
        {


            List<MultiChoiceConditionData> list = new List<MultiChoiceConditionData>();

            if (Options == null)
            {

                // The shared category list is filled only when it exists but holds no items.
                if (RevitAllCategoryListWithDetails.CategoriesWithDetails?.Any() == false)
                    RevitAllCategoryListWithDetails.PopulateAllCategoryList();


                // Annotation-type categories are kept, plus text notes, dimensions and the Lines
                // category, which stands for detail lines.
                var categories = RevitAllCategoryListWithDetails.CategoriesWithDetails
                    .Where(x => x.CategoryTypeEnum == CategoryType.Annotation
                       || x.BuiltInCategoryId == (long)ElementsBuiltInCategories.TextNoteCategory
                       || x.BuiltInCategoryId == (long)ElementsBuiltInCategories.DimensionCategory
                       || x.BuiltInCategoryId == (long)ElementsBuiltInCategories.LinesCategory //For DetailLines
                    );


                foreach (var category in categories)
                {
                    // Grid and model-line categories are dropped even when they passed the filter
                    // above.
                    if (category.BuiltInCategoryId == (long)ElementsBuiltInCategories.RectangularGridCategory
                        || category.BuiltInCategoryId == (long)ElementsBuiltInCategories.RadialGridCategory
                        || category.BuiltInCategoryId == (long)ElementsBuiltInCategories.GridsCategory
                        || category.BuiltInCategoryId == (long)ElementsBuiltInCategories.ModelLinesCategory
                        || category.BuiltInCategoryId == (long)ElementsBuiltInCategories.ModelLinesCategory_DifferentLabel)
                        continue;

                    var categoryName = string.Empty;
                    categoryName = RevitUtils.GetLabelFor(null, (BuiltInCategory)category.BuiltInCategoryId);

                    // The Lines category is labeled with a " <Detail>" suffix so it reads as
                    // detail lines in the list.
                    if (category.BuiltInCategoryId == (long)ElementsBuiltInCategories.LinesCategory)
                        categoryName = RevitUtils.GetLabelFor(null, BuiltInCategory.OST_Lines) + " <Detail>";

                    // Categories without a usable label are left out.
                    if (!string.IsNullOrWhiteSpace(categoryName))
                    {
                        // The id check stops repeated ids. The return line then also drops
                        // repeated names, keeping the first in list order: two ids both labeled
                        // "Tags" leave only the one added first.
                        if (!list.Any(x => x.Id == category.BuiltInCategoryId))
                        {
                            MultiChoiceConditionData data = new MultiChoiceConditionData
                            {
                                Id = category.BuiltInCategoryId,
                                Name = categoryName
                            };

                            list.Add(data);
                        }
                    }
                }

                // The result is sorted by name.
                return new ObservableCollection<MultiChoiceConditionData>(list.DistinctBy(x => x.Name).OrderBy(x => x.Name).ToList());
            }

            return Options;
        }
    }
}
