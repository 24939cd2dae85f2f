using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Processor;
using Soap.RevitKnowledgebase.Tuples;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        /// <summary>
        /// Runs every knowledge-base rule for the property type. Each rule swaps references from
        /// the source element to the destination element, optionally only inside the scope.
        /// </summary>
        public static void CheckAndReplace(PropertyType propertyType, PropertyProcessingContext? processingContext, Document document, bool isMainDocument, bool replaceOnlyInScope, object sourceElement, object destElement)
        {
            RelatedElementInfo sourceElementInfo = RelatedElementInfo.Create(document, sourceElement);

            RelationDetailSet? elementRelationDetails = processingContext?.ElementRelationStore.GetAllConsumerForElement_INTEGRATED(document, sourceElementInfo);

            // In the main document, nothing is replaced unless the relation store reports at least
            // one processable consumer. A null context or a null list counts as no consumers.
            // Other documents skip this check and always run the rules.
            if (isMainDocument && !(elementRelationDetails?.RelationResultList?.Any(x => RelationDetail.filterForProcessable(x.RelationDetail)) == true))
                return;

            //HACK:- some exceptional processings for,

            if (propertyType == PropertyType.LineStyle)
                propertyType = PropertyType.Subcategory;


            List<IKBRuleIGeneric> processingRules = RevitKBRuleFactory.GetKBRules(document, propertyType).ToList();
            foreach (IKBRuleIGeneric rule in processingRules)
            {
                rule.ReplaceMatching(document, isMainDocument, processingContext?.ElementRelationStore, processingContext?.DocumentEntityManager, replaceOnlyInScope, sourceElement, destElement);
            }
        }

        /// <summary>
        /// Returns a new empty dictionary on every call, so any cache is shared only within a
        /// single GetConsumerElementsForGroupBaseRules call.
        /// </summary>
        private static Dictionary<ElementListType, List<object>> GetCachedElementListDictionary()
        {//NOTE:- if eve there is no use, check the input dictionary  clearing, while comming out of recursive calls
            return [];
        }

        /// <summary>
        /// Filters delete-and-check results for a fill or line pattern. View overrides that use the
        /// pattern are swapped out for a trial run, dependents are collected again, and everything
        /// is rolled back. When both flags are false, the input list is returned as is.
        /// </summary>
        public static List<ElementAndRelationDetail> ReduceIndirectViewUsageForPatterns
            (Document document, ElementId elementIdToMatch, RelatedElementInfo? usedElementInfo, List<ElementAndRelationDetail> deleteNCheckResults, bool forFillpattern, bool forLinePattern)
        {
            if (forFillpattern || forLinePattern)
            {
                //sample element :- solid fillpattern, masking region symbol(for fillpattern) inside family
                //We don't have any view type overrides sensitivity, because these fillpatterns can never be reffered as overrides.
                //some graphicsstyles are usedin some view types. also we should argue, how solid fillpattern is reffered as "is used" relation
                if (deleteNCheckResults.Any(x => (x.RelatedElementInfo.MainObject as View) is View v && !v.IsTemplate))
                {//we need to handle only for views, where there are chance to use patterns
                    List<ElementAndRelationDetail> returnDeleteNCheckresults = [];
                    using TransactionGroup tg = new(document);
                    tg.Start("filter d-n-c results group");
                    try
                    {
                        // The override collection covers every view in the results, templates and
                        // non-template views alike. Template results are also kept aside so they
                        // can be added back after the second delete-and-check pass.
                        List<ElementAndRelationDetail> viewTemplateUsageResults = [.. deleteNCheckResults.Where(x => (x.RelatedElementInfo.MainObject as View)?.IsTemplate == true)];
                        List<View> viewListToCheck = [.. deleteNCheckResults.Select(x => x.RelatedElementInfo.MainObject as View).OfType<View>()];

                        using (Transaction t = new(document))
                        {//NOTE:- we can change the logic to work with any dependent element ID list. but that require specific performance emphasis
                            t.Start("filter d-n-c results");
                            //GetViewSpecificCategoryOverrides will make sure, view specific templated overrides allowed are  not null and then only it collects view specific overrides for views
                            //we are not filtering out view templates, because even if the view template in the list are not affected by the change and referenced from another view. 
                            //They will be filtered by the view filter in PurelyProcessingElementInScope_Shortcircuit

                            var catOverrides = ElementStore.GetViewSpecificCategoryOverrides(document, true, views: viewListToCheck);
                            var fltOverrides = ElementStore.GetViewSpecificFilterOverrides(document, true, views: viewListToCheck);
                            if (forFillpattern)
                            {//for material or fillpattern, all overrides, linepattern overrides will never work for them

                                //any fillpattern ID instead of target can replace the target fillpattern
                                var solidFillId = ElementStore.GetAllFillPatterns(document, true).FirstOrDefault(x => x.GetFillPattern().IsSolidFill);
                                FillPatternElement? targetFillpattern = document.GetElement(elementIdToMatch) as FillPatternElement;
                                AllConsumerRules.FirstOrDefault(x => x.ConsumerObjectType.Is(typeof(CategoryVisibilityGraphicsOverrideTuple)) && x.PropertyType == PropertyType.FillPattern)?.ReplaceMatchingFromSuppliedElements_lite(document, catOverrides, targetFillpattern, solidFillId);
                                AllConsumerRules.FirstOrDefault(x => x.ConsumerObjectType.Is(typeof(FilterVisibilityGraphicsOverrideTuple)) && x.PropertyType == PropertyType.FillPattern)?.ReplaceMatchingFromSuppliedElements_lite(document, fltOverrides, targetFillpattern, solidFillId);
                            }
                            if (forLinePattern)
                            {//for material or fillpattern, all overrides, linepattern overrides will never work for them
                                LinePatternElement? targetLinePattern = document.GetElement(elementIdToMatch) as LinePatternElement;
                                AllConsumerRules.FirstOrDefault(x => x.ConsumerObjectType.Is(typeof(CategoryVisibilityGraphicsOverrideTuple)) && x.PropertyType == PropertyType.LinePattern)?.ReplaceMatchingFromSuppliedElements_lite(document, catOverrides, targetLinePattern, null);
                                AllConsumerRules.FirstOrDefault(x => x.ConsumerObjectType.Is(typeof(FilterVisibilityGraphicsOverrideTuple)) && x.PropertyType == PropertyType.LinePattern)?.ReplaceMatchingFromSuppliedElements_lite(document, fltOverrides, targetLinePattern, null);
                            }
                            // The commit is needed so the next delete-and-check call sees the
                            // swapped overrides. The enclosing group's rollback still discards
                            // them afterwards.
                            t.Commit();
                        }
                        //so for d n c and linepattern or material or fillpattern we collect all elements reffered as updated_Is_Used, which have been replaced with other, we assume no other relations.

                        //do a dd-and-check again, so that we can clear the elements and their dependent elements that may became unused after the replacement process we have done in the document transaction above
                        //we re check two things, whether the patternid is still going to be deleted. and second whether any patternelement is deleted. 
                        //because if a pattern is replacable while processing, that means pattern elements themself are not going to be deleted in any case, as the children ids always contain the parents objects

                        //we do the tranaction rollback, because the other parts of the code or consition logic for post processing 
                        //hsould be common with d-n-c result exploration logic. compartmentisation is required for better managebility
                        List<ElementAndRelationDetail>? collectiveResults;
                        {
                            // Delete-and-check runs again after the swaps were committed inside
                            // the group, so it only sees elements that still depend on the pattern
                            // once view-level category and filter overrides no longer point at it.
                            List<ElementAndRelationDetail> indirectViewUsageResults = GetDeleteAndCheckElementRelations(document, elementIdToMatch, out bool isIncompleteList, out var _);
                            foreach (ElementAndRelationDetail item in indirectViewUsageResults)
                            {
                                MarkIgnoreElement_pureDeleteOnlyLightWeight(document, item.RelatedElementInfo, usedElementInfo, item.RelationDetail);
                            }
                            returnDeleteNCheckresults.AddRange(indirectViewUsageResults);
                            // View template results from the first pass are added back unless an
                            // entry with the same DerivedId is already present. Templates keep
                            // their own place in the output even when the second pass no longer
                            // reports them.
                            foreach (var item in viewTemplateUsageResults)
                                if (item.RelatedElementInfo?.RevitObject != null && !returnDeleteNCheckresults.Any(x => x.RelatedElementInfo?.RevitObject?.DerivedId == item.RelatedElementInfo?.RevitObject?.DerivedId))
                                    returnDeleteNCheckresults.Add(item);
                            collectiveResults = returnDeleteNCheckresults;
                        }
                        return collectiveResults;
                    }
                    finally
                    {
                        // Rolling back the group undoes every override swap made inside it, so the
                        // document is left as it was and only the gathered results survive.
                        // Without the rollback, the trial replacements would stay in the model.
                        tg.RollBack();
                    }
                }
            }
            return deleteNCheckResults;
        }

        /// <summary>
        /// Collects consumers of the property element. Rules that apply to all elements get the
        /// element set, and view-override rules get override tuples built from views that allow
        /// graphics overrides. The incomplete-list outputs are always assigned, and are false and
        /// empty when no lookup runs.
        /// </summary>
        private static IEnumerable<ElementAndRelationDetail> GetConsumerElementsForGroupBaseRules
            (List<IKBRuleIGeneric> groupProcessingRule, ElementId propertyElementIdToMatch, Document document, bool isMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly, out bool isIncompleteList, out IList<ElementId> elementWithIncompleteResults, IEnumerable<object>? elementOrCategoriesToEvaluate = null)
        {
            List<ElementAndRelationDetail> viewUsageResultsCumilative = [];
            if (groupProcessingRule.Count() > 0)
            {
                RelatedElementInfo? propertyElementToMatch = RelatedElementInfo.Create(document, propertyElementIdToMatch);
                var allElementRules = groupProcessingRule.Where(x => x.UserElementGroupType == UserElementGroupType.AllElements);
                var viewSpecificOverrideRules = groupProcessingRule.Where(x => x.UserElementGroupType == UserElementGroupType.ViewSpecificOverrides);
                var cachedFilteredElementListPerCall = GetCachedElementListDictionary();
                {
                    // When the caller supplies elements or categories, the dependency lookup is
                    // skipped and the list is reported as complete.
                    var allConsumerElements = elementOrCategoriesToEvaluate;
                    if (allConsumerElements == null)
                    {
                        allConsumerElements = GetElementForGroupBasedRules_AllElements<Element>(UserElementGroupType.AllElements, [propertyElementIdToMatch], false, document, isMainDocument, documentEntityManager, incomingOnly, out isIncompleteList, out elementWithIncompleteResults);
                    }
                    else
                    {
                        isIncompleteList = false;
                        elementWithIncompleteResults = new List<ElementId>();
                    }

                    foreach (var rule in allElementRules)
                    {
                        if (rule.IsRuleApplicableForDocument(document))
                            viewUsageResultsCumilative.AddRange(rule.GetConsumerElements(propertyElementIdToMatch, document, isMainDocument, documentEntityManager, incomingOnly, allConsumerElements, cachedFilteredElementListPerCall));
                    }
                    if (viewSpecificOverrideRules.Any())
                    {
                        // If allConsumerElements is null, allViews is null and the Any() call
                        // below throws.
                        var allViews = allConsumerElements?.Where(x => x is View)?.OfType<View>()?.Where(x => x.AreGraphicsOverridesAllowed())?.ToList();
                        var allViewsNonTemplate = allViews?.Where(x => !x.IsTemplate)?.ToList();

                        IEnumerable<CategoryVisibilityGraphicsOverrideTuple>? viewOverrideCatTuple = null;
                        IEnumerable<ElementVisibilityGraphicsOverrideTuple>? viewOverrideIdTuple = null;
                        IEnumerable<FilterVisibilityGraphicsOverrideTuple>? viewOverrideFilterTuple = null;

                        if (allViews.Any())
                        {
                            if (viewSpecificOverrideRules.Any(rule => rule.ConsumerObjectType == typeof(CategoryVisibilityGraphicsOverrideTuple)))
                                viewOverrideCatTuple = GetViewSpecificOverridesForView<CategoryVisibilityGraphicsOverrideTuple>(allViews, document, isMainDocument, documentEntityManager, incomingOnly).ToList();
                            if (viewSpecificOverrideRules.Any(rule => rule.ConsumerObjectType == typeof(ElementVisibilityGraphicsOverrideTuple)))
                                viewOverrideIdTuple = GetViewSpecificOverridesForView<ElementVisibilityGraphicsOverrideTuple>(allViewsNonTemplate, document, isMainDocument, documentEntityManager, incomingOnly).ToList();
                            if (viewSpecificOverrideRules.Any(rule => rule.ConsumerObjectType == typeof(FilterVisibilityGraphicsOverrideTuple)))
                                viewOverrideFilterTuple = GetViewSpecificOverridesForView<FilterVisibilityGraphicsOverrideTuple>(allViews, document, isMainDocument, documentEntityManager, incomingOnly).ToList();
                        }
                        foreach (var rule in viewSpecificOverrideRules)
                        {
                            if (rule.IsRuleApplicableForDocument(document))
                            {
                                if (rule.ConsumerObjectType == typeof(CategoryVisibilityGraphicsOverrideTuple))
                                    viewUsageResultsCumilative.AddRange(rule.GetConsumerElements(propertyElementIdToMatch, document, isMainDocument, documentEntityManager, incomingOnly, viewOverrideCatTuple));
                                if (rule.ConsumerObjectType == typeof(ElementVisibilityGraphicsOverrideTuple))
                                    viewUsageResultsCumilative.AddRange(rule.GetConsumerElements(propertyElementIdToMatch, document, isMainDocument, documentEntityManager, incomingOnly, viewOverrideIdTuple));
                                if (rule.ConsumerObjectType == typeof(FilterVisibilityGraphicsOverrideTuple))
                                    viewUsageResultsCumilative.AddRange(rule.GetConsumerElements(propertyElementIdToMatch, document, isMainDocument, documentEntityManager, incomingOnly, viewOverrideFilterTuple));
                            }
                        }
                    }
                }
            }
            else
            {
                isIncompleteList = false;
                elementWithIncompleteResults = new List<ElementId>();
            }

            // Each result is decorated for read-only situations before it is returned, whichever
            // rule produced it.
            foreach (var item in viewUsageResultsCumilative)
            {
                DecorateUserItemForElementLevelReadOnlySituation(document, item, propertyElementIdToMatch);
            }
            return viewUsageResultsCumilative;
        }

        //NOTE:- we have to do a :- group by class in here. since the nested nested graphics probelm, we have to get subcategories directly for materials. and if we delete a, we should automatically can have idea fro the family symbols or other useages
        //if we are not keeping freferenent key to has id then we have to invent a new class for this
        public static List<ElementId> GetDeleteAndCheckElementIds(Document document, ElementId elementIdToInspect, out bool isIncompleteList, out IList<ElementId> elementWithIncompleteResults)
        {
            // The set passed to the helpers below is a lazy Distinct over the raw result. A null
            // raw result gives null, and AddCategoryIdByGraphicsStyle only receives the built
            // list.
            var deleteNCheckResultsRaw = RevitUtils.GetDependentElements(document, [elementIdToInspect], true, out isIncompleteList, out elementWithIncompleteResults, true);
            var deleteNCheckResults = deleteNCheckResultsRaw?.Distinct();

            List<ElementId> returnElementIdList = [];
            if (deleteNCheckResults != null)
                returnElementIdList.AddRange(deleteNCheckResults);
            Element elementToInspect = document.GetElement(elementIdToInspect);
            // Each helper returns null when it does not apply to the element type, and the
            // null-conditional call then skips it. The Contains checks keep the list free of
            // duplicates.
            AddFamilyByFamilyType(document, elementToInspect)?.ForEach(x => { if (!returnElementIdList.Contains(x)) returnElementIdList.Add(x); });
            AddCategoryIdByGraphicsStyle(document, elementToInspect, returnElementIdList)?.ForEach(x => { if (!returnElementIdList.Contains(x)) returnElementIdList.Add(x); });
            AddFaceSplitterByInstanceForMaterial(document, elementToInspect, deleteNCheckResults)?.ForEach(x => { if (!returnElementIdList.Contains(x)) returnElementIdList.Add(x); });
            AddLevelTypeForLinePattern(document, elementToInspect, deleteNCheckResults)?.ForEach(x => { if (!returnElementIdList.Contains(x.Id)) returnElementIdList.Add(x.Id); });

            return returnElementIdList;
        }

        private static List<ElementId>? AddFamilyByFamilyType(Document document, Element elementToCheck)
        {
            // A family type's family is counted as dependent, so the family is listed alongside
            // its types.
            ElementId? family_id = (elementToCheck as FamilySymbol)?.Family?.Id;
            if (family_id != null)
                return new List<ElementId> { family_id };
            return null;
        }

        /// <summary>
        /// Only line patterns and materials map their dependent graphics styles to the style
        /// categories. Other element types return null.
        /// </summary>
        private static List<ElementId>? AddCategoryIdByGraphicsStyle(Document document, Element elementToCheck, IEnumerable<ElementId> deleteNCheckResults)
        {
            LinePatternElement? elementToCheckPat = elementToCheck as LinePatternElement;
            Material? elementToCheckMat = elementToCheck as Material;
            //NOTE:- fillpattern is a favourite of graphicsstyles also, but that is not a issue, since fillpattern is only referenced in views and frontend only have naromal delete
            if (elementToCheckPat is not null || elementToCheckMat is not null)
            {
                var returnElementIdList = new List<ElementId>();
                var graphicsStyles = deleteNCheckResults.ToList();
                foreach (var item in graphicsStyles)
                {
                    {
                        var gs = document.GetElement(item) as GraphicsStyle;
                        if (gs != null)
                        {
                            // Styles without a category, or with an invalid category id, add
                            // nothing.
                            ElementId styleCatId = gs.GraphicsStyleCategory?.Id ?? ElementId.InvalidElementId;
                            if (styleCatId != ElementId.InvalidElementId && !returnElementIdList.Contains(styleCatId))
                                returnElementIdList.Add(styleCatId);
                        }
                    };
                }
                return returnElementIdList;
            }
            return null;
        }

        /// <summary>
        /// For a material, face splitters that depend on any of the material's dependents are
        /// added. A null dependent set makes the loop throw.
        /// </summary>
        private static List<ElementId>? AddFaceSplitterByInstanceForMaterial(Document document, Element elementToCheck, IEnumerable<ElementId>? deleteNCheckResults)
        {
            if (elementToCheck is Material)
            {
                var returnElementIdList = new List<ElementId>();
                var filter = new ElementCategoryFilter(BuiltInCategory.OST_FaceSplitter);
                var graphicsStyles = deleteNCheckResults?.ToList();
                foreach (var item in graphicsStyles)
                {
                    {
                        var elementWhosGraphicsStyle = document.GetElement(item);
                        if (elementWhosGraphicsStyle != null)
                        {
                            var facesSplitterdependents = elementWhosGraphicsStyle.GetDependentElements(filter);
                            foreach (var dependentId in facesSplitterdependents)
                            {
                                // The category filter alone is not relied on. Only elements that
                                // resolve to FaceSplitter are kept.
                                if (document.GetElement(dependentId) is FaceSplitter fs)
                                    returnElementIdList.Add(dependentId);
                            }
                        }
                    };
                }
                return returnElementIdList;
            }
            return null;
        }

        private static List<LevelType>? AddLevelTypeForLinePattern(Document document, Element elementToCheck, IEnumerable<ElementId>? deleteNCheckResults)
        {
            // Level types are searched only in family documents. In project documents this returns
            // null.
            if (document.IsFamilyDocument && elementToCheck is LinePatternElement)
            {
                var returnElementIdList = new List<LevelType>();
                var rule = RevitKBRuleFactory.LinePatternUsedInLevelType;
                if (rule != null)
                {
                    // The rule runs as a non-main document with no store and no element list, so
                    // it does its own search. Results whose main object is not a LevelType are
                    // dropped.
                    foreach (var item in rule.GetConsumerElements(elementToCheck.Id, document, false, null, false, null, null)?.Select(x => x.RelatedElementInfo.MainObject))
                    {
                        if (item is LevelType lt)
                            returnElementIdList.Add(lt);
                    }
                }
                return returnElementIdList;
            }
            return null;
        }
    }
}
