/*
 * Scans the property items a Revit document has in scope and records, through ElementStore,
 * RevitUtils and the relation store, which elements use them. It also has helpers that gather
 * view-specific overrides and group-based element sets. ScanAllByDeleteNScope walks ten fixed
 * buckets of in-scope items in a set order, from external families to view templates, and asks the
 * cancellation callback before each one. Each bucket goes to
 * PerformDeleteForScopeScanForAllInBucket, which calls GetConsumerElements_deleteForScope for each
 * scannable item and can also gather the consumed side. A shared running count turns each bucket's
 * item counter into one overall progress fraction.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.RevitKnowledgebase.Tuples;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// This class is used for feeding information indirectly through revit api's, because there are no direct way 
    /// to get information ...eg. map %: that is computed. etc....
    ///
    /// so , Revit's api's used in this class shouldn't be used anywhere else, n has nothing to do with ui etc causing low memory foolprint...
    ///
    ///
    /// This class 'll use Revit api's and wd compute the information and feed them elsewhere as wrapper objects that hold mapping %, status etc...
    ///
    /// this has been reorganized,
    /// do not disturbe logical changes over native functions.... 
    /// </summary>
    public partial class RevitKBManager
    {
        /// <summary>
        /// Public static and writable, so a value set by one caller stays in effect for every later
        /// caller in the process until something resets it.
        /// </summary>
        public static bool skipIgnoreRules = false;

        #region Common Methods

        /// <summary>
        /// Lazy iterator, so nothing runs until the result is enumerated. The branch is chosen by
        /// T: element, category or filter override tuples are fetched per view, and any other T
        /// yields nothing. Items are cast with "as T", so an item of another type comes out as null
        /// rather than throwing.
        /// </summary>
        private static IEnumerable<T> GetViewSpecificOverridesForView<T>(IEnumerable<View> viewsToInspect, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly) where T : class
        {
            // A null or empty view list yields an empty sequence.
            if (viewsToInspect?.Any() == true)
            {
                var forReturnType = typeof(T);

                // The category list is built once, before the view loop, and only for category
                // override tuples, then reused for every view. If neither branch below applies it
                // stays null and is passed on as null.
                IEnumerable<Category> allCategoriesToCheck = null;
                if (typeof(CategoryVisibilityGraphicsOverrideTuple) == forReturnType)
                {
                    // Unless this is the main document with incoming-only set, and provided a
                    // document is present, categories come from all subcategories in the document.
                    // Otherwise they come from the entity manager's in-scope ids.
                    if ((!incomingOnly || !isMainDocument) && document != null)
                    {
                        allCategoriesToCheck = ElementStore.GetAllSubcategories(document, isMainDocument, documentEntityManager, incomingOnly, true, false);
                    }

                    else if (documentEntityManager != null)
                    {
                        // Each in-scope id is resolved to a category, and ids that do not resolve
                        // are dropped. Select and Where are deferred, so this query runs again
                        // each time it is enumerated.
                        allCategoriesToCheck = documentEntityManager.GetElement_InscopeElementOrCategories<object>().Select(x => document.GetCategoryOrNull(x)).Where(x => x != null);
                    }
                }

                foreach (var viewToInspect in viewsToInspect)
                {
                    if (typeof(ElementVisibilityGraphicsOverrideTuple) == forReturnType)
                    {
                        // Element overrides are not read for view templates; template views add
                        // nothing to the element tuple result.
                        if (!viewToInspect.IsTemplate)
                        {
                            // Each view is wrapped in a one-item list, so the store is queried
                            // once per view and results are yielded in view order.
                            var elemOverrides = ElementStore.GetViewSpecificElementOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View>() { viewToInspect });
                            foreach (var elemOverride in elemOverrides)
                                yield return elemOverride as T;
                        }
                    }

                    else if (typeof(CategoryVisibilityGraphicsOverrideTuple) == forReturnType)
                    {
                        // ToList runs the category query fully for this view before any tuple is
                        // yielded.
                        var catOverrides = ElementStore.GetViewSpecificCategoryOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View>() { viewToInspect }, allCategoriesToCheck).ToList();

                        foreach (var catOverride in catOverrides)
                            yield return catOverride as T;
                    }

                    else if (typeof(FilterVisibilityGraphicsOverrideTuple) == forReturnType)
                    {
                        var filterOverrides = ElementStore.GetViewSpecificFilterOverrides(document, isMainDocument, documentEntityManager, incomingOnly, new List<View>() { viewToInspect });

                        foreach (var filterOverride in filterOverrides)
                            yield return filterOverride as T;
                    }
                }
            }
        }

        /// <summary>
        /// Returns elements only for the AllElements group type. Any other type gives an empty
        /// list, with anyNonDeletable false and an empty nonDeletables list. The dependent ids are
        /// deduplicated, resolved through document.GetElement and cast to T, and anything missing
        /// or not a T is dropped. For example, ids [5, 5, 7], where 7 is not a T, give one element.
        /// </summary>
        private static List<T> GetElementForGroupBasedRules_AllElements<T>(UserElementGroupType forElementGroupType, IEnumerable<ElementId> forPropertyScope, bool skipDeletingCheckedoutElements, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly, out bool anyNonDeletable, out IList<ElementId> nonDeletables) where T : class
        {
            if (forElementGroupType == UserElementGroupType.AllElements)
            {
                List<ElementId> elemIds = new List<ElementId>();
                // skipDeletingCheckedoutElements is passed through. The out parameters are set by
                // this call, which covers the definite-assignment rule for this branch.
                elemIds.AddRange(RevitUtils.GetDependentElements(document, forPropertyScope, skipDeletingCheckedoutElements, out anyNonDeletable, out nonDeletables, true));
                return elemIds.Distinct().ToList().Select(x => document.GetElement(x) as T).Where(x => x != null).ToList();
            }
            else
            {
                anyNonDeletable = false;
                nonDeletables = new List<ElementId>();
            }
            // Reached only from the non-AllElements branch, since the other branch returns early.
            return new List<T>();
        }
        #endregion

        #region Commonly used Methods

        /// <summary>
        /// Perform Scope scan for all the item in item in InScope
        /// </summary>
        /// <param name="isMainDocument"></param>
        /// <param name="document"></param>
        /// <param name="context"></param>
        /// <param name="evaluateForConsumedSideAsWell">For all the transitive mapped item, evaluate for consumed element as well</param>
        /// <param name="continueScanningCheckFunc">func to check for cancellation</param>
        public static List<Tuple<PropertyType, List<ElementId>>> ScanAllByDeleteNScope(Document document, bool isMainDocument, PropertyExplorerContext context,
                    bool evaluateForConsumedSideAsWell, Func<double, bool?> continueScanningCheckFunc, bool calledForInit)
        {
            var documentEntityManager = context.DocumentEntityManager;
            var uiSettings = context.UISettings;
            var elementRelationStore = context.ElementRelationStore;
            var invocationContext = context.InvocationContext;
            var guardianContext = context.GuardianContext;
            // Incoming-only mode comes from the invocation context and is passed to every bucket
            // scan below.
            var incomingOnly = invocationContext.IsIncomingContext;

            var messageList = new List<Tuple<PropertyType, List<ElementId>>>();
            // Count() enumerates each in-scope sequence once. These totals come from the full
            // in-scope lists, not the visual-tree subsets that are scanned later.
            var count_externalFamilies_InScope_OnlyTypes = documentEntityManager.ExternalFamilies_InScope_OnlyTypes.Count();
            var count_fillPatterns_InScope = documentEntityManager.FillPatterns_InScope.Count();
            var count_linePatterns_InScope = documentEntityManager.LinePatterns_InScope.Count();
            var count_lineStyles_InScope = documentEntityManager.LineStyle_InScope.Count();
            var count_materials_InScope = documentEntityManager.Material_InScope.Count();
            var count_sharedParams_InScope = documentEntityManager.SharedParameter_InScope.Count();
            var count_subcategories_InScope = documentEntityManager.Subcategory_InScope.Count();
            var count_systemFamilies_InScope = documentEntityManager.SystemFamilies_InScope.Count();
            var count_viewFilters_InScope = documentEntityManager.ViewFilter_InScope.Count();
            var count_viewTemplates_InScope = documentEntityManager.ViewTemplate_InScope.Count();

            double runningDoneCount = 0;
            // Sum of all bucket sizes, used as the denominator of the overall progress fraction.
            int totalPropertyCount = count_externalFamilies_InScope_OnlyTypes
                                    + count_fillPatterns_InScope
                                    + count_linePatterns_InScope
                                    + count_lineStyles_InScope
                                    + count_materials_InScope
                                    + count_sharedParams_InScope
                                    + count_subcategories_InScope
                                    + count_systemFamilies_InScope
                                    + count_viewFilters_InScope
                                    + count_viewTemplates_InScope;
            // Turns a per-bucket counter into an overall fraction. runningDoneCount is captured by
            // reference, so each call sees its current value. Example: with 10 external families,
            // 30 fill patterns and a total of 50, counter 4 in the fill pattern bucket gives (10 +
            // 4) / 50 = 0.28. The lambda returns null when no callback was given.
            Func<double, bool?> myFunc = (propCounter) => continueScanningCheckFunc?.Invoke((runningDoneCount + propCounter) / totalPropertyCount);

            // The scan runs only for the main document and only when at least one in-scope item
            // exists; otherwise an empty list is returned. The positive total also keeps myFunc
            // from dividing by zero.
            if (isMainDocument && totalPropertyCount > 0)
            {
                PropertyType currType = PropertyType.ExternalFamily;

                // Every bucket follows the same pattern. It is skipped when empty. It is skipped
                // when the callback answers false, while a null answer means continue. A false
                // answer skips only this bucket, and each later bucket asks the callback again.
                if (documentEntityManager.ExternalFamilies_InScope_OnlyTypes.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        // Sets fixed checkpoints on the outer progress bar, from 10 to 95 in
                        // bucket order, regardless of bucket sizes.
                        uiSettings?.SetProgress(null, null, 10, 100);
                        // Only the items present in the visual tree are scanned, though the full
                        // in-scope count is added to the running total afterwards.
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.ExternalFamilies_InScope_OnlyTypes_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }

                // The running total is advanced whether the bucket ran, was skipped or stopped
                // early, so later buckets keep the right offset in the overall fraction.
                runningDoneCount += count_externalFamilies_InScope_OnlyTypes;

                if (documentEntityManager.FillPatterns_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.FillPattern;
                        uiSettings?.SetProgress(null, null, 20, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.FillPatterns_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);

                    }
                }
                runningDoneCount += count_fillPatterns_InScope;
                if (documentEntityManager.LinePatterns_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.LinePattern;
                        uiSettings?.SetProgress(null, null, 30, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.LinePatterns_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_linePatterns_InScope;
                if (documentEntityManager.LineStyle_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.LineStyle;
                        uiSettings?.SetProgress(null, null, 35, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.LineStyle_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_lineStyles_InScope;
                if (documentEntityManager.Material_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.Material;
                        uiSettings?.SetProgress(null, null, 45, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.Material_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_materials_InScope;
                if (documentEntityManager.SharedParameter_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.SharedParameter;
                        uiSettings?.SetProgress(null, null, 55, 100);
                        // Shared parameters get an extra step before the per-item scan. Their ids
                        // are collected, the user is asked whether consumer elements should be
                        // processed as a group, and only on a yes are they processed in one batch.
                        var sharedParams = documentEntityManager.SharedParameter_InScope.Select(x => x.GetElementOrCategoryId()).ToList();
                        var doDeleteForEleParamMapping = GetUserChoiceFor_ConsumerElements_deleteForScope_set_processInGroup(document, elementRelationStore, sharedParams, true);
                        if (doDeleteForEleParamMapping)
                            GetConsumerElements_deleteForScope_set_processInGroup(document, true, documentEntityManager, elementRelationStore, incomingOnly, sharedParams, out _, null, false, null);

                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.SharedParameter_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);

                        // conditional checking...
                        GuardianProjectProcessingManager.ReReferPropertyItemsIfInvalid(document, documentEntityManager, documentEntityManager.ExternalFamilies_All_OnlyFamilies.ToList(), true);

                    }
                }
                runningDoneCount += count_sharedParams_InScope;
                if (documentEntityManager.Subcategory_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.Subcategory;
                        uiSettings?.SetProgress(null, null, 65, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.Subcategory_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_subcategories_InScope;
                if (documentEntityManager.SystemFamilies_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.SystemFamily;
                        uiSettings?.SetProgress(null, null, 80, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.SystemFamilies_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_systemFamilies_InScope;
                if (documentEntityManager.ViewFilter_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.ViewFilter;
                        uiSettings?.SetProgress(null, null, 90, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.ViewFilter_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_viewFilters_InScope;
                if (documentEntityManager.ViewTemplate_InScope.Any())
                {
                    if (continueScanningCheckFunc == null || (continueScanningCheckFunc(runningDoneCount) ?? true))
                    {
                        currType = PropertyType.ViewTemplate;
                        uiSettings?.SetProgress(null, null, 95, 100);
                        PerformDeleteForScopeScanForAllInBucket(currType, document, true, context, documentEntityManager.ViewTemplate_InScope_WherePresentInVisualTree(context.GuardianPropertyManager), incomingOnly, evaluateForConsumedSideAsWell, myFunc, calledForInit);
                    }
                }
                runningDoneCount += count_viewTemplates_InScope;
            }
            // The list is returned as built here.
            return messageList;
        }

        /// <summary>
        /// Scans one bucket. Items must be scannable for usage and, when the context asks for
        /// transitive-mapping-only scanning, mapped. For each item that passes, the consumer
        /// elements are gathered, the consumed side is optionally gathered, and family-level
        /// external families have their child usage counts aggregated. A false answer from the
        /// callback stops the rest of the bucket.
        /// </summary>
        public static void PerformDeleteForScopeScanForAllInBucket(PropertyType propertyType, Document document, bool isMainDocument, PropertyExplorerContext context,
                                                                    IEnumerable<IPropertyItem> propertyItems, bool incomingOnly, bool evaluateForConsumedSideAsWell,
                                                                    Func<double, bool?> continueScanningCheckFunc, bool calledForInit)
        {
            var documentEntityManager = context.DocumentEntityManager;
            var elementRelationStore = context.ElementRelationStore;
            var uiSettings = context.UISettings;
            var invocationContext = context.InvocationContext;
            var guardianContext = context.GuardianContext;

            // A null sequence counts as zero here, for use as the progress bar maximum.
            var numberOfPropertyItems = propertyItems?.Count() ?? 0;
            // When true, items that are not mapped, or only carry a cleanup mapping, are skipped
            // below.
            var propertiesToBeScanned = invocationContext.Should_OnInit_ScanTransitiveMappingONLY_PropertyType(guardianContext, propertyType);
            // Progress is shown only when the setting is on and a progress helper exists.
            var showProgressBar = uiSettings?.ShowProgressBar == true && uiSettings?.ProgressHelper != null;

            var captionHelper = Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(propertyType);
            if (propertyItems.Any() && showProgressBar)
            {
                // Starts the bucket's progress bar at 0 of the full item count, including items
                // the filters below will skip.
                uiSettings?.SetProgress(null, null, null, null, captionHelper, 0, numberOfPropertyItems);
            }

            var counter = 0;
            foreach (var propertyItem in propertyItems.Where(x => x.IsScannableForUsage))
            {
                // An item counts as mapped only when IsMapped is true and IsCleanupMapping is
                // false. A cleanup mapping alone does not count.
                var itWasMapped = propertyItem.IsMapped && !propertyItem.IsCleanupMapping;
                if (propertiesToBeScanned && !itWasMapped)
                    continue;

                // Skipped when the item's category has a parent that passes
                // IsCategoryNullOrCustom. Items with no category or no parent continue.
                if (propertyItem.UPI.Category?.Parent is Category parCat && parCat.IsCategoryNullOrCustom())
                    continue;

                // The callback gets counter, which myFunc in ScanAllByDeleteNScope offsets into an
                // overall fraction. false returns at once, and null means continue.
                if (continueScanningCheckFunc != null && !(continueScanningCheckFunc(counter) ?? true))
                    return;
                // Re-read after each callback so that changes to the progress settings made in the
                // meantime are picked up before the next update.
                if (continueScanningCheckFunc != null)
                    showProgressBar = uiSettings?.ShowProgressBar == true && uiSettings?.ProgressHelper != null;
                // counter only advances inside this branch, so with progress hidden every item
                // passes the same counter to the callback.
                if (showProgressBar)
                    uiSettings?.SetProgress(null, null, null, null, captionHelper, counter++, numberOfPropertyItems);
                
                // The returned value is discarded. The call's effect on the document entity
                // manager and relation store is what this scan needs.
                GetConsumerElements_deleteForScope(propertyType, document, isMainDocument, documentEntityManager, elementRelationStore,
                                                   incomingOnly, propertyItem.GetElementOrCategoryId(), out _);

                // Resolves the item's element or category in this document. When it cannot be
                // resolved, the consumed side is skipped for that item.
                if (evaluateForConsumedSideAsWell)
                {
                    var contextObject = propertyItem.UniversalPropertyInfo.ElementIdWrapper.ElementId.GetElementOrCategory(document);
                    if (contextObject != null)
                        GetConsumedElements(propertyType, contextObject, document, isMainDocument, documentEntityManager, elementRelationStore, incomingOnly);
                }

                // external family...?
                if (propertyItem.PropertyType == PropertyType.ExternalFamily && propertyItem.UPI != null && !propertyItem.UPI.IsFamilySymbol)
                    propertyItem.AggregateChildrenPropertyUsageCount();
            }
        }
        #endregion
    }
}
