/*
 * Builds, for one Revit document, a list of buckets that pair each PropertyType with the element
 * ids found to use it, by running knowledge-base rules in three stages: per element and
 * subcategory, then per view-specific override, then once per rule over all consumers.
 * BucketAllByElementFirstApproach drives the stages and shares a single returnList with
 * AddToBucketingTuple, EvaluateViewBasedRules and EvaluteViewOverrideTuple, which each find or
 * create the one bucket for a PropertyType and append ids to it. Work is done only for the main
 * document; any other document gets an empty list. Progress goes through uiSettings, and a
 * cancellation check between stages returns whatever buckets exist so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.RevitKnowledgebase.Tuples;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        /// <summary>
        /// Returns one bucket per PropertyType found, each listing the element ids that use that
        /// property, with duplicates removed at the end; elementsWithIncompleteResults is filled
        /// from the dependent-element search of the view stage and stays empty otherwise.
        /// </summary>
        public static List<Tuple<PropertyType, List<ElementId>>> BucketAllByElementFirstApproach(
            Document document,
            bool isMainDocument,
            NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            PropertyExplorerUISettings uiSettings,
            bool incomingOnly,
            ElementRelationInfoStore relationInfoStore,
            out IList<ElementId> elementsWithIncompleteResults,
            bool addToRelationInfoStore = false)
        {
            List<Tuple<PropertyType, List<ElementId>>> returnList = new List<Tuple<PropertyType, List<ElementId>>>();
            string elName = null;
            // Assigned before any branch so the out parameter holds an empty list on every early
            // return, including non-main documents and cancellation before the view stage.
            elementsWithIncompleteResults = new List<ElementId>();

            // Rules get the relation store only for the main document with an enabled store; a
            // null store or IsEnabled false makes relInfoObject null.
            var relInfoObject = relationInfoStore;
            if (isMainDocument == false || !(relationInfoStore?.IsEnabled ?? false))
                relInfoObject = null;

            // Returns true when the element or category maps to a property of one of the listed
            // types and the GPM entity list for that type has no entry with the same id, so the
            // caller skips it; returns false when gpm or upi is null or the type is not listed.
            bool isElementAPropertyAndDoesntExistInGPM(GuardianPropertyManager gpm, object elementOrCat)
            {
                if (gpm != null)
                {
                    var upi = Soap.Mapping.ClientModel.UniversalPropertyInfo
                        .Create(elementOrCat, document, true, false);

                    if (upi != null)
                    {
                        //if there is a property and GPM does not contain it - it means it has been filtered out on purpose
                        //in this case we skip adding this bucket item to the list
                        if (upi.PropertyType == PropertyType.Material)
                        {
                            if (!gpm.GetMaterialEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.SharedParameter)
                        {
                            if (!gpm.GetSharedParameterEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.Subcategory)
                        {
                            if (!gpm.GetSubcategoryEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.ViewFilter)
                        {
                            if (!gpm.GetViewFilterEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.ViewTemplate)
                        {
                            if (!gpm.GetViewTemplateEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.LineStyle)
                        {
                            if (!gpm.GetLineStyleEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.LinePattern)
                        {
                            if (!gpm.GetLinePatternEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.FillPattern)
                        {
                            if (!gpm.GetFillPatternEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.ExternalFamily)
                        {
                            // Only family symbols are checked against the external family
                            // entities; other ExternalFamily properties are never skipped by this
                            // function.
                            if (upi.IsFamilySymbol)
                            {
                                if (!gpm.GetExternalFamiliesEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                    return true;
                            }
                        }
                        else if (upi.PropertyType == PropertyType.SystemFamily)
                        {
                            if (!gpm.GetSystemFamilyEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                        else if (upi.PropertyType == PropertyType.LoadClassification)
                        {
                            if (!gpm.GetLoadClassificationEntities(true).Any(x => x.GetElementOrCategoryId() == upi.ElementIdWrapper?.ElementId))
                                return true;
                        }
                    }
                }

                return false;
            }

            // All gathering happens inside this branch, so a non-main document returns the empty
            // list.
            if (isMainDocument)
            {
                uiSettings?.SetProgress(null, elName, 10, 100, "Gathering usage insights", 5, 100);

                var rules = RevitKBRuleFactory.GetKBRules(document).ToList();

                // Rules for all elements or with no group type are the candidates for per-instance
                // processing.
                var instanceProcessingRulesAll = rules.Where(x => x.UserElementGroupType == UserElementGroupType.AllElements
                    || x.UserElementGroupType == null);

                // Rules whose consumer type is neither an Element nor a Category cannot be matched
                // against a single element, so they are split off to run once in the non-instance
                // stage; a rule with consumer type Wall stays per-instance.
                var nonInstanceProcessingRules = instanceProcessingRulesAll.Where(x =>
                    !typeof(Element).IsAssignableFrom(x.ConsumerObjectType) &&
                    !typeof(Autodesk.Revit.DB.Category).IsAssignableFrom(x.ConsumerObjectType)
                ).ToList();

                // Removing the split-off rules leaves only Element or Category consumers, and
                // ToList stops the filter being re-evaluated for every element.
                instanceProcessingRulesAll = instanceProcessingRulesAll.Except(nonInstanceProcessingRules).ToList();

                // Only rules for view-specific overrides go to the view stage; the other group
                // types are not processed by this method.
                var _ViewSpecificOverridesRules = rules.Where(x => x.UserElementGroupType == UserElementGroupType.ViewSpecificOverrides);

                uiSettings?.SetProgress(null, elName, 14, 100, "Instance based usage", null, null);
                // A cancellation here returns the still empty list before any element is loaded.
                if (uiSettings?.IsActiveAndCancellationRequested == true)
                    return returnList;

                var cachedObjectLists = GetCachedElementListDictionary();
                var elements = ElementStore.GetAllElements(document, isMainDocument, documentEntityManager, incomingOnly);

                var subcats = ElementStore.GetAllSubcategories(document, isMainDocument, documentEntityManager, incomingOnly);

                // Elements and subcategories are walked as one sequence of objects; Union drops
                // any object that compares equal to one already seen.
                var combo = elements.Select(x => (object)x).Union(subcats.Select(x => (object)x));

                int totalItems = combo.Count();
                uiSettings?.SetProgress(null, null, null, null, null, 0, totalItems);

                // Progress is reported every totalItems/1000 items, held between 1 and 100: 500
                // items give 0, raised to 1; 50,000 give 50; 500,000 give 500, capped to 100.
                int progressUpdateInterval = Math.Min(100, Math.Max(1, totalItems / 1000)); // Update max 1000 times, min every element
                int currentItem = 0;
                int itemsWithResults = 0;

                //properties from GPM
                var gpm = documentEntityManager?.Context?.GuardianPropertyManager;

                foreach (var el in combo)
                {
                    // The check runs before the increment, so the first item always reports
                    // progress.
                    if (currentItem % progressUpdateInterval == 0)
                    {
                        uiSettings?.SetProgress(null, null, null, null, null, currentItem, totalItems);
                        if (uiSettings?.ProgressHelper != null && uiSettings.ShowProgressBar)
                        {
                            SoapCommonUtils.DoEvents(10);
                        }
                    }
                    // Incremented before the skip check so skipped elements still count toward
                    // progress.
                    currentItem++;

                    //for example, familytype or material that doesnt exist in the model anymore but are present as Elements in the loadIntercepter
                    if (isElementAPropertyAndDoesntExistInGPM(gpm, el))
                        continue;

                    // Breaking here ends only the element loop; the later stages still run unless
                    // IsActiveAndCancellationRequested stops them.
                    if (uiSettings?.ProgressHelper?.IsCancelledByUser() == true)
                        break;

                    bool anyRuleApplied = false;
                    foreach (var rule in instanceProcessingRulesAll)
                    {
                        if (rule.IsRuleApplicableForDocument(document))
                        {
                            IEnumerable<object> cachedObjects = null;
                            // The cached list is chosen by the rule's list type; if the rule has
                            // none or the dictionary lacks it, the filter delegate receives null.
                            if (rule.GroupProcessingCachedElementListType != null)
                            {
                                if (cachedObjectLists.ContainsKey((ElementListType)rule.GroupProcessingCachedElementListType))
                                {
                                    cachedObjects = cachedObjectLists[(ElementListType)rule.GroupProcessingCachedElementListType];
                                }
                            }

                            bool applyRuleForProcessedInstance = false;
                            if (rule.GroupProcessingConsumerElementApplicabilityFilterFunc != null)
                                applyRuleForProcessedInstance = rule.GroupProcessingConsumerElementApplicabilityFilterFunc.Invoke(el, cachedObjects);

                            // A rule applies when either its filter delegate accepts the object or
                            // the object's type is assignable to the consumer type; both are
                            // evaluated every time.
                            bool applyRuleByTypeMatch = rule.ConsumerObjectType.IsAssignableFrom(el.GetType());

                            //either applicable check by delegate or via object type
                            if (applyRuleForProcessedInstance || applyRuleByTypeMatch)
                            {
                                anyRuleApplied = true;
                                var ids = rule.ScanForUsedProperty_singleConsumer(document, isMainDocument, incomingOnly, relInfoObject, documentEntityManager, el);
                                // Duplicates are removed per call only; ids repeated across
                                // elements are merged in the final pass.
                                ids = ids.Distinct().ToList();
                                if (ids.Any())
                                    AddToBucketingTuple(returnList, rule.PropertyType, ids);
                            }

                        }
                    }
                    // Counts elements where at least one rule applied, even if that rule found no
                    // ids.
                    if (anyRuleApplied)
                        itemsWithResults++;
                }


                #region _IN VIEWS
                //we handle only view-specific overrides - the rest will be handled via instance-based now
                if (_ViewSpecificOverridesRules != null && _ViewSpecificOverridesRules.Any())
                {
                    // The view stage only runs when view-specific override rules exist.
                    uiSettings?.SetProgress(null, elName, 35, 100, "Gathering view specific data - it may take a while", 10, 100);

                    if (uiSettings?.IsActiveAndCancellationRequested == true)
                        return returnList;

                    uiSettings?.SetProgress(null, null, null, null, null, 10, 100);
                    // Fill and line pattern ids seed the dependent-element search that decides
                    // which views are examined.
                    var usedFillPatterns = ElementStore.GetAllFillPatterns(document, isMainDocument, documentEntityManager, incomingOnly).Select(x => x.Id);
                    var usedLinePatterns = ElementStore.GetAllLinePatterns(document, isMainDocument, documentEntityManager, incomingOnly).Select(x => x.Id);
                    var usedIds = usedFillPatterns.Union(usedLinePatterns).ToList();

                    //get dependent elements - will be needed by some overrides
                    uiSettings?.SetProgress(null, null, null, null, null, 35, 100);
                    List<ElementId> modifiedIds = new List<ElementId>();
                    // Only the incomplete-element list from this search is kept, replacing the
                    // empty list set at the start.
                    modifiedIds.AddRange(RevitUtils.GetDependentElements(document, usedIds, true, out var incompleteResults,
                        out IList<ElementId> elementsWithIncompleteResultsOut));
                    elementsWithIncompleteResults = elementsWithIncompleteResultsOut;
                    uiSettings?.SetProgress(null, null, null, null, null, 85, 100);

                    //filter out all duplicates
                    modifiedIds = modifiedIds.Distinct().ToList();

                    // Only views that appear among the dependent elements of the patterns are
                    // evaluated.
                    var allViewInstances1 = ElementStore.GetAllViewInstances(document, isMainDocument, documentEntityManager, incomingOnly)
                        .Where(x => modifiedIds.Contains(x.Id));

                    if (allViewInstances1.Any())
                    {
                        uiSettings?.SetProgress(null, null, null, null, null, 0, 100);
                        uiSettings?.SetProgress(null, elName, 49, 100, "View based usage", null, null);

                        // Count enumerates the filtered views again, re-running the Contains test
                        // against modifiedIds.
                        int totalViews = allViewInstances1.Count();
                        uiSettings?.SetProgress(null, null, null, null, null, 0, totalViews);

                        int currentView = 0;
                        foreach (var view in allViewInstances1)
                        {
                            // Actualizace progress baru pro každé zpracování view
                            uiSettings?.SetProgress(null, null, null, null, null, currentView, totalViews);

                            // Kontrola, zda má být progress bar zobrazen
                            if (uiSettings?.ProgressHelper != null && uiSettings.ShowProgressBar)
                            {
                                SoapCommonUtils.DoEvents(10);
                            }

                            // The counter moves before the cancellation check, so a cancelled view
                            // is counted but not evaluated.
                            currentView++;

                            if (uiSettings?.IsActiveAndCancellationRequested == true)
                                break;

                            // Each view's overrides are evaluated against the same rule set and
                            // add their ids straight into returnList.
                            EvaluateViewBasedRules(document, isMainDocument, incomingOnly, returnList, documentEntityManager, _ViewSpecificOverridesRules, relInfoObject, view);
                        }
                    }

                    uiSettings?.SetProgress(null, elName, 78, 100, "View based usage", null, null);
                }
                #endregion
                // Cancellation after the view stage skips the non-instance rules and the final
                // de-duplication.
                if (uiSettings?.IsActiveAndCancellationRequested == true)
                    return returnList;

                #region NON-INSTANCE

                uiSettings?.SetProgress(null, null, null, null, null, 20, 100);
                // Each non-instance rule scans all its consumers in one call, with no per-element
                // matching.
                foreach (var rule in nonInstanceProcessingRules)
                {
                    var ids = rule.ScanForUsedProperties_allConsumers(null, document, isMainDocument, documentEntityManager, uiSettings, incomingOnly, relInfoObject, true);

                    // Results are added even when empty, so a bucket can exist with no ids.
                    AddToBucketingTuple(returnList, rule.PropertyType, ids);
                }

                #endregion

                if (uiSettings?.IsActiveAndCancellationRequested == true)
                    return returnList;

                if (returnList.Any())
                {
                    uiSettings?.SetProgress(null, elName, 82, 100, Resources.Common_Organizing_data, null, null);
                    uiSettings?.SetProgress(null, null, null, null, null, 80, 100);

                    // Buckets are de-duplicated in place because the Tuple cannot be given a new
                    // list; Distinct keeps the first occurrence order, so ids A, B, A become A, B.
                    foreach (var tpl in returnList)
                    {
                        var distincteds = tpl.Item2.Distinct().ToList();
                        tpl.Item2.Clear();
                        tpl.Item2.AddRange(distincteds);
                    }
                }

                uiSettings?.SetProgress(null, null, null, null, null, 100, 100);
            }

            return returnList;
        }

        /// <summary>
        /// Keeps at most one bucket per PropertyType: it finds the first bucket with that type or
        /// appends a new one, then appends all ids without de-duplication; an empty result still
        /// creates the bucket.
        /// </summary>
        private static void AddToBucketingTuple(List<Tuple<PropertyType, List<ElementId>>> returnList, PropertyType propertyType, IEnumerable<ElementId> result)
        {
            var tpl = returnList.FirstOrDefault(x => x.Item1 == propertyType);
            if (tpl == null)
            {
                tpl = new Tuple<PropertyType, List<ElementId>>(propertyType, new List<ElementId>());
                returnList.Add(tpl);
            }
            tpl.Item2.AddRange(result);
        }

        /// <summary>
        /// Collects the category, element and filter overrides of a single view and runs every
        /// override rule on each; views that are templates contribute no element overrides.
        /// </summary>
        private static void EvaluateViewBasedRules(Document document,
            bool isMainDocument,
            bool incomingOnly,
            List<Tuple<PropertyType, List<ElementId>>> returnList,
            NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IKBRuleIGeneric> allViewSpecificOverridesBasedRules,
            ElementRelationInfoStore relationStore,
            View view)
        {
            var viewSpecificCatOverrides = ElementStore.GetViewSpecificCategoryOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View> { view });
            var viewSpecificFilterOverrides = ElementStore.GetViewSpecificFilterOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View> { view });

            IEnumerable<ElementVisibilityGraphicsOverrideTuple> viewSpecificElOverrides;
            if (view.IsTemplate)
                viewSpecificElOverrides = new List<ElementVisibilityGraphicsOverrideTuple>();
            else
                viewSpecificElOverrides = ElementStore.GetViewSpecificElementOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View> { view });

            // Union merges the three override lists and drops tuples that compare equal, so a
            // tuple present in two lists is evaluated once.
            var allDataTuples = viewSpecificCatOverrides.Cast<object>()
                .Union(viewSpecificElOverrides.Cast<object>())
                .Union(viewSpecificFilterOverrides.Cast<object>());

            int viewOverrideTupleCount = 0;
            // Each tuple is evaluated on its own; viewOverrideTupleCount is only incremented here.
            foreach (var dataTuple in allDataTuples)
            {
                viewOverrideTupleCount++;

                EvaluteViewOverrideTuple(document, isMainDocument, incomingOnly, dataTuple, returnList, documentEntityManager, allViewSpecificOverridesBasedRules, relationStore);
            }
        }

        /// <summary>
        /// Runs each document-applicable override rule on one override tuple and appends its
        /// de-duplicated ids to the bucket for the rule's PropertyType, creating it when missing.
        /// </summary>
        private static void EvaluteViewOverrideTuple(Document document,
            bool isMainDocument,
            bool incomingOnly,
            object dataTuple,
            List<Tuple<PropertyType, List<ElementId>>> returnList,
            NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IKBRuleIGeneric> allViewSpecificOverridesBasedRules,
            ElementRelationInfoStore relationStore)
        {
            foreach (var rule in allViewSpecificOverridesBasedRules)
            {
                if (rule.IsRuleApplicableForDocument(document))
                {
                    // Unlike the element stage there is no type-match fallback: a rule applies
                    // only when its filter delegate, given no cached list, returns true.
                    var applyRuleForProcessedInstance = rule.GroupProcessingConsumerElementApplicabilityFilterFunc.Invoke(dataTuple, null);
                    if (applyRuleForProcessedInstance == true)
                    {
                        var ids = rule.ScanForUsedProperty_singleConsumer(document, isMainDocument, incomingOnly, relationStore, documentEntityManager, dataTuple);
                        // With a null returnList the rule still scans, but nothing is recorded.
                        if (returnList != null)
                        {
                            ids = ids.Distinct().ToList();
                            // Unlike AddToBucketingTuple, a bucket is created here only when there
                            // is at least one id.
                            if (ids.Any())
                            {
                                var tpl = returnList.FirstOrDefault(x => x.Item1 == rule.PropertyType);
                                if (tpl == null)
                                {
                                    tpl = new Tuple<PropertyType, List<ElementId>>(rule.PropertyType, new List<ElementId>());
                                    returnList.Add(tpl);
                                }
                                tpl.Item2.AddRange(ids);
                            }
                        }
                    }
                }
            }
        }
    }
}
