/*
 * Links Revit project elements to cloud property definitions and keeps the per-workspace GUID
 * "sync cookies" stored on those elements consistent. Lookups go to MelreNixAppHelper.Instance by
 * GUID or by name, and the synchronous wrappers block on the async calls. Cookie cleanup gathers
 * element/GUID pairs, works out which GUIDs are still synced, clears surplus duplicates and
 * orphans, and records the cleared ids on the SyncedCloudPropertyState passed between the methods.
 * Automation, gated by workspace sync settings and license role, first links unsynced items to
 * same-named identical cloud properties and then pushes cloud changes into linked items, all
 * inside one TransactionGroup. Global.CANCEL_INPROGRESS_AUTOFIXING is checked between steps so a
 * cancel stops work early.
 */
using FastCloner.Code;
using Soap.GuardianPropertyContract;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.Models.Enums;
using Soap.ProgressDialogs;
using Soap.Utils;
using Soap.Revit.Applications;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using RvtDb = Autodesk.Revit.DB;
using Soap.NewDocLoader.DocumentLevel;
using Newtonsoft.Json;
using Yort.Ntp;
using System.IO;
using System.Windows;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Analytics;
using Soap.NewDocLoader.Explorer;
using RevitDb = Autodesk.Revit.DB;
using RevitApp = Autodesk.Revit.ApplicationServices.Application;
using Soap.LoadIntersepter;
using Soap.Properties;
using Soap.GuardianProperties;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Every member is static, so no state is held between calls; data passes through parameters,
    /// the returned SyncedCloudPropertyState and the Global flags read during automation.
    /// </summary>
    public class CloudPropertyHelper
    {
        /// <summary>
        /// Blocks the caller until the async lookup finishes; the inner awaits use
        /// ConfigureAwait(false), so their continuations do not need the blocked calling thread.
        /// </summary>
        public static IList<CloudProperty> GetCloudPropertiesByGuid(List<string> cloudPropertyGuids)
        {
            return GetCloudPropertiesByGuidAsync(cloudPropertyGuids).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public static async Task<IList<CloudProperty>> GetCloudPropertiesByGuidAsync(List<string> cloudPropertyGuids)
        {
            // A null or empty GUID list returns null rather than an empty list, so callers must
            // check for null.
            if (cloudPropertyGuids?.Any() == true)
            {
                return await MelreNixAppHelper.Instance
                    .GetCloudPropertiesByGuid(cloudPropertyGuids, "-")
                    .ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Synchronous form of the name lookup for a single property type; it blocks the same way
        /// as GetCloudPropertiesByGuid.
        /// </summary>
        public static IList<CloudProperty> GetCloudPropertiesByName(List<string> itemNames, int propertyType, bool ignoreCase)
        {
            return GetCloudPropertiesByNameAsync(itemNames, propertyType, ignoreCase)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();
        }

        /// <summary>
        /// The name query takes one property type per call, so items are grouped by PropertyType
        /// and one lookup runs per group; items whose PropertyType is null are dropped. For example
        /// three fill patterns and two line styles give two lookups, one with three names and one
        /// with two. Unlike the async name lookup this never returns null, only a possibly empty
        /// list.
        /// </summary>
        public static IList<CloudProperty> GetCloudPropertiesByName(List<IPropertyItem> items, bool ignoreCase)
        {
            var propertyItemsByTypeGrouping = items.Where(x => x.PropertyType.HasValue)
                .GroupBy(x => x.PropertyType.Value).ToList();

            var returnList = new List<CloudProperty>();

            foreach (var filteredSet in propertyItemsByTypeGrouping)
            {
                var cps = GetCloudPropertiesByNameAsync(filteredSet.ToList().Select(x => x.Name).ToList(), (int)filteredSet.Key, ignoreCase)
                    .ConfigureAwait(false)
                    .GetAwaiter().GetResult();

                if (cps != null)
                {
                    // A group whose lookup returns null adds nothing, and WhereNN drops null
                    // entries from a non-null result.
                    returnList.AddRange(cps.WhereNN().ToList());
                }
            }

            return returnList;
        }

        public static async Task<IList<CloudProperty>> GetCloudPropertiesByNameAsync(List<string> itemNames, int propertyType, bool ignoreCase)
        {
            var returnList = new List<CloudProperty>();
            // Null names are removed, then the list is split by weight with every name weighted 1
            // against a limit of 100. The chunk callbacks all write into the one returnList, which
            // is why GetCloudPropertiesByNameInto locks it; the order of results follows
            // completion, not input order.
            await AsyncUtils.ProcessInBatches(
                ListUtils.SplitListByItemWeightage(itemNames.WhereNN().ToList(), t => 1, 100),
                ns => GetCloudPropertiesByNameInto(returnList, ns, propertyType, ignoreCase), 2).ConfigureAwait(false);

            return returnList;
        }

        /// <summary>
        /// Fetches one chunk of names and appends its non-null results to the shared list; a null
        /// response adds nothing.
        /// </summary>
        private static async Task GetCloudPropertiesByNameInto(List<CloudProperty> resultList, List<string> itemNames, int propertyType, bool ignoreCase)
        {
            var cloudPropertyList = await MelreNixAppHelper.Instance
                .GetCloudPropertiesByNameCase(itemNames, propertyType, ignoreCase, "-").ConfigureAwait(false);
            if (cloudPropertyList != null)
            {
                // List<T> is not safe for concurrent writes, and several chunk callbacks can
                // append to the same list, so every append is done under a lock on that list.
                lock (resultList)
                {
                    resultList.AddRange(cloudPropertyList.WhereNN());
                }
            }
        }

        public static SyncedCloudPropertyState GetSyncCloudProperties(List<string> cloudPropertyGuids)
        {
            // Null or empty input returns null without calling the service, matching the behaviour
            // of GetCloudPropertiesByGuidAsync.
            if (cloudPropertyGuids == null || !cloudPropertyGuids.Any())
            {
                return null;
            }
            // Empty strings and repeated GUIDs are dropped before the request, so ["a","","a"] is
            // sent as ["a"].
            cloudPropertyGuids = cloudPropertyGuids?.Where(x => !string.IsNullOrEmpty(x))?.Distinct()?.ToList();
            return GetSyncCloudPropertiesAsync(cloudPropertyGuids).ConfigureAwait(false)
                .GetAwaiter().GetResult();
        }

        /// <summary>
        /// Performs no filtering of its own; callers that go straight here send their list exactly
        /// as given.
        /// </summary>
        public static async Task<SyncedCloudPropertyState> GetSyncCloudPropertiesAsync(List<string> cloudPropertyGuids)
        {
            return await MelreNixAppHelper.Instance
                .GetSyncCloudPropertiesAsync(cloudPropertyGuids, "-").ConfigureAwait(false);
        }

        /// <summary>
        /// Reads, for every element of the requested property types, the cookie GUID stored for
        /// workspaceGuid, and hands the pairs to DeleteGuidFromStorage inside one transaction. The
        /// storage clears downstream use the _woTransaction helper and depend on this transaction
        /// being open. A null document skips everything and returns the supplied
        /// syncedPropertyState unchanged.
        /// </summary>
        public static SyncedCloudPropertyState CleanupInvalidCloudPropertyCookies(
            Document document, string workspaceGuid, List<PropertyType> propertyTypes, List<CloudProperty> loadedCloudProperties = null, SyncedCloudPropertyState syncedPropertyState = null,
            DocumentEntityManagerBase documentEntityManager = null, CloudDocumentEntityManager cloudDEM = null)
        {
            if (document != null)
            {
                using (var trans = new Transaction(document))
                {
                    // Revit rejects model changes outside an open transaction, so the transaction
                    // must be started before any cookie is cleared in DeleteGuidFromStorage.
                    trans.Start(Resources.Guardian_Transaction_CloudSync);
                    // Item1 is the element and Item2 the GUID read from its storage, which can be
                    // null or empty when the element carries no cookie.
                    var elementInfoList = new List<Tuple<Element, string>>();
                    if (propertyTypes.Contains(PropertyType.FillPattern))
                    {
                        var fillPatterns = ElementStore.GetAllFillPatterns(document, true);
                        fillPatterns?.ToList()?.ForEach(x => elementInfoList.Add(new Tuple<Element, string>(x, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(x, workspaceGuid))));
                    }
                    if (propertyTypes.Contains((PropertyType.LineStyle)))
                    {
                        var lineStyles = ElementStore.GetAllLineStyles(document, true);

                        foreach (var lS in lineStyles)
                        {
                            // Line styles from the store are resolved back to elements through
                            // their Id before their storage is read.
                            var el = document.GetElement(lS.Id);

                            // A failure reading storage for one line style is swallowed so the
                            // rest are still collected; that line style is then left out of the
                            // list and its cookie is not touched.
                            try
                            {
                                elementInfoList.Add(new Tuple<Element, string>(el, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(el, workspaceGuid)));
                            }
                            catch (Exception)
                            {
                                //skip
                            }

                        }
                    }
                    if (propertyTypes.Contains((PropertyType.LinePattern)))
                    {
                        var linePatterns = ElementStore.GetAllLinePatterns(document, true);
                        linePatterns?.ToList()?.ForEach(x => elementInfoList.Add(new Tuple<Element, string>(x, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(x, workspaceGuid))));
                    }
                    if (propertyTypes.Contains((PropertyType.SystemFamily)))
                    {
                        var systemFamilyTypes = ElementStore.GetAllSystemFamilyTypes(document, true);
                        systemFamilyTypes?.ToList()?.ForEach(x => elementInfoList.Add(new Tuple<Element, string>(x, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(x, workspaceGuid))));
                    }
                    if (propertyTypes.Contains((PropertyType.ViewFilter)))
                    {
                        var viewFilters = ElementStore.GetAllViewFilters(document, true);
                        foreach (var entity in viewFilters)
                        {
                            // View filters are resolved by Id the same way, but without a
                            // try/catch, so an exception here leaves the using block without a
                            // commit and Revit rolls the transaction back.
                            var element = document.GetElement(entity.Id);
                            elementInfoList.Add(new Tuple<Element, string>(element, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(element, workspaceGuid)));
                        }
                    }

                    // The returned state replaces the one the caller passed and becomes this
                    // method's result.
                    syncedPropertyState = DeleteGuidFromStorage(document, workspaceGuid, loadedCloudProperties, elementInfoList, syncedPropertyState, documentEntityManager, cloudDEM);
                    trans.Commit();
                }
            }

            return syncedPropertyState;
        }

        /// <summary>
        /// Decides which elements lose their cookie, in a fixed order. It resolves the synced state
        /// for the distinct GUIDs, asks GetElementsToClearsyncCookie which members of each
        /// duplicate set to clear, and finally clears cookies whose GUID is neither among the
        /// synced properties nor among the deleted-property mappings. All clears happen inside the
        /// caller's open transaction.
        /// </summary>
        private static SyncedCloudPropertyState DeleteGuidFromStorage(
            Document document, string workspaceGuid, List<CloudProperty> loadedCloudProperties, List<Tuple<Element, string>> elementInfoList, SyncedCloudPropertyState syncedPropertyState = null,
            DocumentEntityManagerBase documentEntityManager = null, CloudDocumentEntityManager cloudDEM = null)
        {
            // Null and empty GUIDs are removed and the rest made distinct, so each GUID is
            // resolved only once.
            var allDistinctGuids = elementInfoList?.Where(x => x.Item2 != null && !string.IsNullOrEmpty(x.Item2))?.Select(x => x.Item2).Distinct().ToList();

            if (loadedCloudProperties != null)
            {
                // Properties the caller already loaded are reused instead of being fetched again.
                // For example GUIDs {A,B,C} with A and B loaded leaves only C to query, and A and
                // B are then appended to the returned SyncedPropertyList.
                var intersectingCloudProperties = loadedCloudProperties.Where(x => allDistinctGuids?.Contains(x.CloudPropertyGuid) ?? false).ToList();
                allDistinctGuids = allDistinctGuids?.Except(intersectingCloudProperties.Select(x => x.CloudPropertyGuid)).ToList();
                if (allDistinctGuids?.Any() == true)
                {
                    syncedPropertyState = GetSyncCloudProperties(allDistinctGuids);
                    intersectingCloudProperties.ForEach(x => syncedPropertyState.SyncedPropertyList.Add(x));
                }
                else
                {
                    // When every GUID is already loaded no service call is made, and a new state
                    // holding just the loaded matches is built.
                    syncedPropertyState = new()
                    {
                        SyncedPropertyList = intersectingCloudProperties
                    };
                }
            }
            else if (syncedPropertyState == null)
            {
                // With no loaded list and no supplied state all GUIDs are fetched; when a state is
                // supplied it is used as given.
                syncedPropertyState = GetSyncCloudProperties(allDistinctGuids);
            }

            // Duplicate sets are computed from the full element list before any cookie is cleared,
            // so they reflect storage as it was read.
            var duplicatedPropElements = GetDuplicateSets(elementInfoList);
            var cloudPropertyList = syncedPropertyState?.SyncedPropertyList?.ToList();

            //in case multiple lp with same lstyle, or multiple fp with same fp material,
            //duplication should be cleaned up first, then call sync to get synced flag (only synced will be counted duplicated later on)
            if (syncedPropertyState?.SyncedPropertyList?.Any() == true)
            {
                // Property types are initialized with cloudDEM here, before
                // GetElementsToClearsyncCookie compares elements against these properties.
                GuardianPropertyFactory.InitializePropertyType(syncedPropertyState?.SyncedPropertyList, cloudDEM);
            }

            if (duplicatedPropElements != null)
            {
                foreach (var elementPair in duplicatedPropElements)
                {
                    // Only duplicate GUIDs that resolve to a synced cloud property go through
                    // duplicate cleanup; an unresolved GUID is cleared from all its elements by
                    // the orphan pass below.
                    CloudProperty cloudProperty = cloudPropertyList?.FirstOrDefault(x => x.CloudPropertyGuid == elementPair.Key);
                    if (cloudProperty != null)
                    {
                        var elementsWithGuidToReset = GetElementsToClearsyncCookie(document, cloudProperty, elementPair.Value, documentEntityManager);
                        if (elementsWithGuidToReset != null)
                        {
                            DeleteGuidFromStorageForNonMatchingElements(document, workspaceGuid, elementsWithGuidToReset, syncedPropertyState);
                        }
                    }
                }
            }
            
            if (syncedPropertyState != null)
            {
                // Selects elements whose GUID matches no synced property, which also catches
                // elements with no cookie at all.
                var deletedElements = elementInfoList.Where(x => !syncedPropertyState.SyncedPropertyList.Any(y => string.Equals(y.CloudPropertyGuid, x.Item2))).ToList();
                // Cookies are kept when their GUID appears in DeletedPropertyMappingDetails. For
                // example, an element with cookie X, where X is neither synced nor listed as
                // deleted, is cleared; if X is listed as deleted the cookie stays.
                var entitiesToRemoveSync = deletedElements?.Where(x => !string.IsNullOrEmpty(x.Item2))?.Where(x => !syncedPropertyState.DeletedPropertyMappingDetails.Any(y => string.Equals(y.CloudPropertyGuid, x.Item2)))?.Select(x => x.Item1)?.ToList();

                DeleteGuidFromStorageForNonMatchingElements(document, workspaceGuid, entitiesToRemoveSync, syncedPropertyState);
            }

            return syncedPropertyState;
        }


        /// <summary>
        /// Same cleanup as the other overload, but the pairs are built from already-loaded property
        /// items, using each item's SyncCookieGuid instead of reading storage. A null document or
        /// an empty item set returns the supplied state unchanged.
        /// </summary>
        public static SyncedCloudPropertyState CleanupInvalidCloudPropertyCookies(
            Document document, string workspaceGuid, IEnumerable<IPropertyItem> propertyItems, List<CloudProperty> loadedCloudProperties = null, SyncedCloudPropertyState syncedPropertyState = null,
            DocumentEntityManagerBase documentEntityManager = null, CloudDocumentEntityManager cloudDEM = null)
        {
            if (document != null && propertyItems != null && propertyItems.Any())
            {
                using (var trans = new Transaction(document))
                {
                    trans.Start(Resources.Guardian_Transaction_CloudSync);
                    var elementInfoList = new List<Tuple<Element, string>>();
                    foreach (var propertyItem in propertyItems)
                    {
                        // The data object is either an Element or, for some types, a Revit
                        // Category.
                        var dataObject = propertyItem.GetRevitElementOrCategory(document);
                        Element element = dataObject as Element;

                        // Line styles and subcategories are handled as categories, so the element
                        // is fetched through the category's Id; for these two types the data
                        // object is expected to be a Category.
                        if ( propertyItem.PropertyType == PropertyType.LineStyle || propertyItem.PropertyType == PropertyType.Subcategory)
                        {
                            var category = dataObject as RvtDb.Category;
                            element = document.GetElement(category.Id);
                        }

                        elementInfoList.Add(new Tuple<Element, string>(element, propertyItem.SyncCookieGuid));
                    }
                    syncedPropertyState = DeleteGuidFromStorage(document, workspaceGuid, loadedCloudProperties, elementInfoList, syncedPropertyState, documentEntityManager, cloudDEM);
                    trans.Commit();
                }
            }
            return syncedPropertyState;
        }

        /// <summary>
        /// Given the elements that share one cloud property GUID, returns those whose cookie should
        /// be cleared. Each element is converted to a CloudProperty by the adapter for its type and
        /// compared with IsDuplicate. An identical element whose name equals the cloud property
        /// name is kept; failing that, a single identical element is kept. The input list itself
        /// has the kept element removed and is returned.
        /// </summary>
        private static List<Element> GetElementsToClearsyncCookie(Document document, CloudProperty cloudProperty, List<Element> entitiesWithGuid, DocumentEntityManagerBase documentEntityManager)
        {
            Element elementWithNameMatch = null;
            Element nonMatchingElement = null;
            int nonMatchingElementCount = 0;
            bool isDuplicateInSync = false;

            foreach (var element in entitiesWithGuid)
            {
                if (element != null)
                {
                    CloudProperty elementCloudProperty = null;

                    // The cloud property's type picks the adapter that turns the Revit element
                    // into a comparable CloudProperty; types not listed here leave
                    // elementCloudProperty null.
                    if (cloudProperty.PropertyType == (int)PropertyType.FillPattern)
                    {
                        elementCloudProperty = FillPatternHelper.GetCloudPropertyForRevitFillPattern((element as FillPatternElement)?.GetFillPattern());
                    }
                    else if (cloudProperty.PropertyType == (int)PropertyType.LineStyle)
                    {
                        elementCloudProperty = LineStylesAdapter.GetCloudPropertyForRevitLineStyle(RevitUtils.GetCategoryOrNull(document, element), documentEntityManager);
                    }
                    else if (cloudProperty.PropertyType == (int)PropertyType.LinePattern)
                    {
                        elementCloudProperty = LinePatternHelper.GetCloudPropertyForRevitLinePattern((element as LinePatternElement)?.GetLinePattern());
                    }
                    else if (cloudProperty.PropertyType == (int)PropertyType.SystemFamily)
                    {
                        elementCloudProperty = SystemFamilyTypeHelper.GetCloudPropertyForRevitSystemFamilyType(element as ElementType, documentEntityManager);
                    }
                    else if (cloudProperty.PropertyType == (int)PropertyType.ViewFilter)
                    {
                        elementCloudProperty = ViewFiltersAdapter.GetCloudPropertyForRevitViewFilter(element as ParameterFilterElement, documentEntityManager, document);
                    }
                    else if (cloudProperty.PropertyType == (int)PropertyType.SharedParameter ||
                        cloudProperty.PropertyType == (int)PropertyType.ProjectParameter)
                    {
                        elementCloudProperty = ParameterAdapter.GetCloudProperty(element as ParameterElement, documentEntityManager);
                    }

                    if (elementCloudProperty != null)
                    {
                        // The family-document flag is passed to the comparison because family
                        // documents are compared differently from project documents.
                        isDuplicateInSync = CloudProperty.IsDuplicate(elementCloudProperty, cloudProperty, document?.IsFamilyDocument ?? false);
                    }

                    if (isDuplicateInSync)
                    {
                        // The instance Equals is an ordinal, case-sensitive comparison. If several
                        // identical elements match the name, the last one seen is the one kept.
                        // For example, with elements "Dash" and "Dash 2" both identical to cloud
                        // "Dash", "Dash" is kept and "Dash 2" is returned for clearing.
                        if (cloudProperty.PropertyBasicInfo.PropertyName.Equals(element?.Name))
                        {
                            //skip - keep with name Match                    
                            elementWithNameMatch = element;
                            continue;
                        }
                    }

                    if (isDuplicateInSync)
                    {
                        //keep track for non-name match entity cookie removal.                    
                        nonMatchingElement = element;
                        nonMatchingElementCount++;
                    }
                }

            }

            // A name match takes priority. Without one, exactly one identical element is kept;
            // with two or more identical elements and no name match, nothing is removed and every
            // element in the set has its cookie cleared.
            if (elementWithNameMatch != null)
            {
                entitiesWithGuid.Remove(elementWithNameMatch);
            }
            else if (nonMatchingElementCount == 1)
            {
                if (nonMatchingElement != null)
                {
                    entitiesWithGuid.Remove(nonMatchingElement);
                }
            }

            return entitiesWithGuid;
        }

        /// <summary>
        /// Clears the workspace's cloud property storage on each element without opening a
        /// transaction, so the caller must already hold one. The cleared ids are recorded on the
        /// state so the caller can refresh those items afterwards. A null or empty list does
        /// nothing; with a null state the clears still happen but nothing is recorded.
        /// </summary>
        private static void DeleteGuidFromStorageForNonMatchingElements(Document document, string workspaceGuid, List<Element> entitiesToRemoveSync, SyncedCloudPropertyState syncedCloudPropertyState)
        {
            if (entitiesToRemoveSync != null && entitiesToRemoveSync.Any())
            {
                if (syncedCloudPropertyState != null)
                {
                    // The id list is created only when missing, so ids from the duplicate pass and
                    // the orphan pass build up on the same state.
                    if (syncedCloudPropertyState?.ElementWithCleanedUpCookies == null)
                    {
                        syncedCloudPropertyState.ElementWithCleanedUpCookies = new List<ElementId>();
                    }
                }

                foreach (var element in entitiesToRemoveSync)
                {
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(element, workspaceGuid);
                    syncedCloudPropertyState?.ElementWithCleanedUpCookies?.Add(element.Id);
                }
            }
        }

        /// <summary>
        /// Reads each element's stored GUID for workspaceGuid and defers to the tuple overload.
        /// </summary>
        private static Dictionary<string, List<Element>> GetDuplicateSets(List<Element> allProjectElements, string workspaceGuid)
        {
            return GetDuplicateSets(allProjectElements.Select(x => new Tuple<Element, string>(x, RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(x, workspaceGuid))).ToList());
        }

        /// <summary>
        /// Maps each non-empty GUID to the elements carrying it, keeping only GUIDs found on more
        /// than one element. For example, A on e1 and e2 and B on e3 gives {A:[e1,e2]}. The list is
        /// rescanned once per distinct GUID.
        /// </summary>
        private static Dictionary<string, List<Element>> GetDuplicateSets(List<Tuple<Element, string>> elementInfoList)
        {
            var propDictionary = new Dictionary<string, List<Element>>();

            foreach (var guid in elementInfoList.Select(x => x.Item2).Distinct().ToList())
            {
                if (!string.IsNullOrEmpty(guid))
                {
                    var withEntities = elementInfoList.Where(x => string.Equals(x.Item2, guid)).Select(x => x.Item1).ToList();
                    if (withEntities?.Count > 1)
                    {
                        propDictionary.Add(guid, withEntities);
                    }
                }
            }

            return propDictionary;
        }

        public static void AutoLinkIdenticalAndUpdateSyncedPerSetting(Document document, string projectCookie)
        {
            try
            {
                // Without a project cookie nothing is attempted.
                if (string.IsNullOrEmpty(projectCookie))
                {
                    return;
                }
                // Settings come from the local session's workspace info; when there is none the
                // automation is skipped.
                var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                if (workspaceInfo != null)
                {
                    AutoLinkIdenticalAndUpdateSyncedPerSetting(document, workspaceInfo);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                ex.ShowGuardianExceptionDialog(document);
            }
        }

        /// <summary>
        /// Runs the automation in a fixed order: link unsynced items to identical cloud properties,
        /// commit that transaction, then update synced items according to the workspace setting.
        /// All of it sits in one TransactionGroup, so a cancel before Assimilate rolls every step
        /// back together.
        /// </summary>
        private static void AutoLinkIdenticalAndUpdateSyncedPerSetting(Document document, WorkspaceInfo workspaceInfo)
        {
            // The paused-feature flag can turn the whole automation off regardless of the
            // workspace settings.
            if (workspaceInfo == null || !GuardianPausedFeatureFlags.IsSyncPropertiesAutomationActive) { return; }

            try
            {
                // The cancel flag is reset at the start so a cancel from an earlier run cannot
                // stop this one; the in-progress flag is cleared in the outer finally, including
                // on early returns.
                Global.CANCEL_INPROGRESS_AUTOFIXING = false;
                Global.IS_GUARDIAN_AUTOFIXING_INPROGRESS = true;

                var applicableSyncSettings = document.GetApplicableSyncSettings(workspaceInfo);
                bool mayBeAutoLink = applicableSyncSettings?.IsAutomaticallySetSyncRelationships ?? false;
                // True for any mode other than DoNothing, Manual included, and a null mode counts
                // as DoNothing.
                bool mayBeAutoUpdateSynced = applicableSyncSettings != null && applicableSyncSettings?.UpdateSyncedProjectPropertiesMode.GetValueOrDefault(UpdateSyncedProjectPropertiesMode.DoNothing) != UpdateSyncedProjectPropertiesMode.DoNothing;

                // For users who are neither admin nor project admin, Manual mode is turned off
                // here, while Automatic stays on for everyone.
                if (SoapApplication.LicenseInfo?.IsAdminLogged != true && SoapApplication.LicenseInfo?.IsProjectAdminLogged != true && applicableSyncSettings != null)
                {
                    if (applicableSyncSettings.UpdateSyncedProjectPropertiesMode.GetValueOrDefault(UpdateSyncedProjectPropertiesMode.DoNothing) == UpdateSyncedProjectPropertiesMode.Manual)
                    {
                        //only admins may auto push items to cloud
                        mayBeAutoUpdateSynced = false;
                    }
                }

                // Returns before any dialog or transaction is created when neither step applies.
                if (!mayBeAutoLink && !mayBeAutoUpdateSynced) { return; }

                var workspaceGuid = workspaceInfo.WorkspaceGuid;

                var documentTitle = document?.Title;
                var title = string.IsNullOrWhiteSpace(documentTitle) ? Resources.GuardianSync_CheckingProperties : Resources.GuardianSync_CheckingPropertiesForProject + documentTitle;
                var progressHelper = ProgressViewHelper.SetupNewProgressDialog(null, "Guardian", title, 100, null, true, false, null, false);
                if (progressHelper != null)
                {
                    // The bar is shown at 30 of 100 while the context loads, and reset to 0 once
                    // work starts.
                    progressHelper.SetProgress(null, null, 30, 100);
                }

                string projectCookie = MappingHelper.GetSoapDocumentCookie(document);
                PropertyExplorerContext primaryDocumentExplorerContext = null;

                try
                {
                    // Starts an analytics group that the finally block always closes with
                    // PushToGroup_Assimilate_ProcessingChangesets, even on an early cancel return.
                    AnalyticsStorageHelper.PushToGroup_Begin();
                    if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }

                    // Disposing a started group without Assimilate rolls it back in Revit, so a
                    // cancel return inside this block undoes both the linking and the update.
                    using (var transGroup = new TransactionGroup(document))
                    {
                        transGroup.Start(Resources.Guardian_Transaction_CloudSync);

                        if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }
                        using (var trans = new Transaction(document))
                        {
                            trans.Start(Resources.Guardian_Transaction_CloudSync);

                            // The explorer context covers every syncable property type and is
                            // disposed in the finally block.
                            primaryDocumentExplorerContext = PropertyExplorerContextFactory.Create_ForMultiplePropertyType(document, GlobalSync.SyncablePropertyTypes, true);
                            LoadIntersepterViewModel.OrganizeAllItems(primaryDocumentExplorerContext.GuardianPropertyManager.PropertyTreeRoot, false, true);

                            List<CloudProperty> cloudPropertyList = null;
                            progressHelper?.SetProgress(null, null, 0, 100);

                            if (mayBeAutoLink)
                            {
                                var localWorsksetEntities = new List<IPropertyItem>();

                                // These collections hold every in-scope item of each type, not
                                // only those without a cookie; the filter below narrows them.
                                var allFPEntityWOSyncCookie = primaryDocumentExplorerContext.DocumentEntityManager.FillPatterns_InScope.ToList();
                                var allLSEntityWOSyncCookie = primaryDocumentExplorerContext.DocumentEntityManager.LineStyle_InScope;
                                var allLPEntityWOSyncCookie = primaryDocumentExplorerContext.DocumentEntityManager.LinePatterns_InScope.ToList();
                                var allSFEntityWOSyncCookie = primaryDocumentExplorerContext.DocumentEntityManager.SystemFamilies_InScope.ToList();
                                var allVFEntityWOSyncCookie = primaryDocumentExplorerContext.DocumentEntityManager.ViewFilter_InScope;
                                var sharedParameterList = primaryDocumentExplorerContext.DocumentEntityManager.SharedParameter_InScope;


                                // EnsureSyncCookieGuid runs on each item first, so the filter
                                // below keeps only items that still have no cookie after it.
                                allFPEntityWOSyncCookie.ForEach(x => x.EnsureSyncCookieGuid(workspaceGuid));
                                foreach (var lS in allLSEntityWOSyncCookie)
                                {
                                    lS.EnsureSyncCookieGuid(workspaceGuid);
                                }
                                allLPEntityWOSyncCookie.ForEach(x => x.EnsureSyncCookieGuid(workspaceGuid));
                                allSFEntityWOSyncCookie.ForEach(x => x.EnsureSyncCookieGuid(workspaceGuid));
                                foreach (var vF in allVFEntityWOSyncCookie)
                                {
                                    vF.EnsureSyncCookieGuid(workspaceGuid);
                                }
                                foreach (var shrdProp in sharedParameterList)
                                {
                                    shrdProp.EnsureSyncCookieGuid(workspaceGuid);
                                }
                                localWorsksetEntities.AddRange(allFPEntityWOSyncCookie);
                                localWorsksetEntities.AddRange(allLSEntityWOSyncCookie);
                                localWorsksetEntities.AddRange(allLPEntityWOSyncCookie);
                                localWorsksetEntities.AddRange(allSFEntityWOSyncCookie);
                                localWorsksetEntities.AddRange(allVFEntityWOSyncCookie);
                                localWorsksetEntities.AddRange(sharedParameterList);


                                // This is a deferred query, so it is evaluated when the linking
                                // step enumerates it, after all the ensure calls.
                                IEnumerable<IPropertyItem> allEntityWOSyncCookie = localWorsksetEntities.Where(x => string.IsNullOrEmpty(x.SyncCookieGuid));

                                // The cloud properties returned by linking are passed to the
                                // update step as its loaded list.
                                cloudPropertyList = AutomaticallySetSyncRelationForIdenticals_woTran(document, workspaceInfo, allEntityWOSyncCookie, progressHelper, applicableSyncSettings: applicableSyncSettings, projectGPM: primaryDocumentExplorerContext.GuardianPropertyManager);
                            }

                            // The commit runs only while the transaction is still Started;
                            // otherwise the using block just disposes it.
                            if (trans.GetStatus() == TransactionStatus.Started)
                                trans.Commit();

                            if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }

                            // Runs after the linking transaction has committed but still inside
                            // the group, so its own changes join the same undo step.
                            UpdateSyncedPropertiesPerSetting_woTran(document, projectCookie, workspaceInfo, cloudPropertyList, primaryDocumentExplorerContext.GuardianPropertyManager, progressHelper, applicableSyncSettings);
                        }

                        // Assimilate merges all transactions in the group into a single undo
                        // entry.
                        transGroup.Assimilate();
                    }
                }
                finally
                {
                    primaryDocumentExplorerContext?.Dispose();
                    AnalyticsStorageHelper.PushToGroup_Assimilate_ProcessingChangesets(projectCookie, Resources.Guardian_Transaction_CloudSync);

                    // The dialog closes as finished or as cancelled depending on whether the
                    // process reported completion.
                    if (progressHelper.ProgressViewModel.ProcessFinished)
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();
                    }
                    else
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    }
                }
            }
            finally
            {
                Global.IS_GUARDIAN_AUTOFIXING_INPROGRESS = false;
            }
        }

        /// <summary>
        /// Public linking entry that opens its own transaction. Returns null when the workspace
        /// setting is off, when no items are supplied, or after an error has been logged and shown.
        /// </summary>
        public static List<CloudProperty> AutomaticallySetSyncRelationForIdenticals_withTran(
            Document document, WorkspaceInfo workspaceInfo, IEnumerable<IPropertyItem> allFPEntityWOSyncCookie,
            GuardianPropertyManager projectDEM)
        {
            try
            {
                var applicableSyncSettings = document.GetApplicableSyncSettings(workspaceInfo);
                // Null settings or a null flag count as disabled.
                if (applicableSyncSettings?.IsAutomaticallySetSyncRelationships.GetValueOrDefault(false) != true)
                {
                    return null;
                }

                if (allFPEntityWOSyncCookie != null && allFPEntityWOSyncCookie.Any())
                {
                    using (var trans = new Transaction(document))
                    {
                        trans.Start(Resources.Guardian_Transaction_CloudSync);
                        // Runs without a progress dialog.
                        var updatedCPList = AutomaticallySetSyncRelationForIdenticals_woTran(document, workspaceInfo, allFPEntityWOSyncCookie, null, applicableSyncSettings, projectDEM);
                        trans.Commit();
                        return updatedCPList;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                ex.ShowGuardianExceptionDialog(document);
            }

            return null;
        }

        /// <summary>
        /// Checks the auto-link setting again and, when it is off, returns null without linking.
        /// </summary>
        private static List<CloudProperty> AutomaticallySetSyncRelationForIdenticals_woTran(
            Document document, WorkspaceInfo workspaceInfo, IEnumerable<IPropertyItem> allEntityWOSyncCookie, ProgressViewHelper progressHelper,
            WorkspaceSyncSettings applicableSyncSettings, GuardianPropertyManager projectGPM)
        {
            bool autoSetSyncRelation = applicableSyncSettings?.IsAutomaticallySetSyncRelationships.GetValueOrDefault(false) == true;

            if (!autoSetSyncRelation)
            {
                return null;
            }

            progressHelper?.SetProgress(Resources.GuardianSync_Automatically_synchronizing_properties);

            return SetSyncRelationForSuppliedProperties_woTran(document, workspaceInfo, allEntityWOSyncCookie, progressHelper, projectGPM: projectGPM);
        }

        /// <summary>
        /// User-driven linking from the project side, wrapped in an optional progress dialog that
        /// the finally block closes as finished or cancelled.
        /// </summary>
        public static List<CloudProperty> SetSyncRelationForIdenticals_withTran_ProjectToCloud(
            Document document, WorkspaceInfo workspaceInfo, IEnumerable<IPropertyItem> revitEntities_unsyncedIdenticals, bool showProgressbar, bool populateSyncItems, ISyncDataProvider syncDataProvider)
        {
            ProgressViewHelper progressHelper = null;
            var title = Resources.GuardianSync_CheckingProperties;
            if (showProgressbar)
            {
                progressHelper = ProgressViewHelper.SetupNewProgressDialog(null, "Guardian", title, 100, null, true, false, null, false);
            }

            try
            {
                return setSyncRelationForIdenticals_withTran(document, workspaceInfo, revitEntities_unsyncedIdenticals.ToList(), populateSyncItems, syncDataProvider, progressHelper);
            }
            finally
            {
                if (progressHelper?.ProgressViewModel != null)
                {
                    if (progressHelper.ProgressViewModel.ProcessFinished)
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();
                    }
                    else
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    }
                }
            }

        }

        /// <summary>
        /// Links the supplied items inside one transaction. When populateSyncItems is set, the
        /// items are flagged as in progress and their sync state is rebuilt after the commit,
        /// because their cookies have changed. Errors are logged and shown and null is returned;
        /// the finally block clears in-progress flags left set on the error path.
        /// </summary>
        private static List<CloudProperty> setSyncRelationForIdenticals_withTran(Document document, WorkspaceInfo workspaceInfo, List<IPropertyItem> revitEntities,
            bool populateSyncItems, ISyncDataProvider syncDataProvider, ProgressViewHelper progressHelper, IList<CloudProperty> cloudPropertyList = null)
        {
            try
            {
                progressHelper?.SetProgress(null, null, 0, 100);
                // Null or empty input returns null without opening a transaction.
                if (revitEntities != null && revitEntities.Any())
                {
                    progressHelper?.SetProgress(Resources.GuardianSync_Synchronizing_properties);
                    using (var trans = new Transaction(document))
                    {
                        if (populateSyncItems)
                        {
                            revitEntities.ForEach(x => x.SyncAttemptInProcess = true);
                        }

                        trans.Start(Resources.Guardian_Transaction_CloudSync);
                        var updatedCPList = SetSyncRelationForSuppliedProperties_woTran(document, workspaceInfo, revitEntities, progressHelper, cloudPropertyList: cloudPropertyList);
                        trans.Commit();
                        if (populateSyncItems)
                        {
                            // After the commit each item's sync data is reset and repopulated so
                            // it reflects the cookies just written.
                            revitEntities.ForEach(x => x.ResetSyncItems(true, true));
                            syncDataProvider?.PopulateSyncItems(revitEntities, true);
                        }
                        if (populateSyncItems)
                        {
                            revitEntities.ForEach(x => x.SyncAttemptInProcess = false);
                        }
                        return updatedCPList;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                ex.ShowGuardianExceptionDialog(document);
            }
            finally
            {
                if (populateSyncItems)
                {
                    // Only flags still true are cleared, which covers an exception thrown between
                    // setting and clearing them.
                    revitEntities.Where(x => x.SyncAttemptInProcess == true).ToList().ForEach(x => x.SyncAttemptInProcess = false);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Cloud-to-project linking. For each unsynced cloud item whose same-named project
        /// counterpart is identical, the project counterpart is linked, with the cloud items'
        /// CloudProperty representations as the candidate list. For example, an unsynced cloud
        /// "Hatch A" with an identical project "Hatch A" leads to the project element receiving the
        /// cloud GUID for "Hatch A".
        /// </summary>
        public static List<CloudProperty> SetSyncRelationForIdenticals_withTran_CloudToProject(
            Document document, WorkspaceInfo workspaceInfo, IEnumerable<IPropertyItem> cloudEntities_unsyncedIdenticals, bool showProgressbar, bool populateSyncItems, ISyncDataProvider syncDataProvider)
        {
            ProgressViewHelper progressHelper = null;
            var title = Resources.GuardianSync_CheckingProperties;
            if (showProgressbar)
            {
                progressHelper = ProgressViewHelper.SetupNewProgressDialog(null, "Guardian", title, 100, null, true, false, null, false);
            }
            progressHelper?.SetProgress(null, null, 0, 100);

            var unsyncedIdenticals = cloudEntities_unsyncedIdenticals.ToList();

            try
            {
                if (populateSyncItems)
                {
                    unsyncedIdenticals.ForEach(x => x.SyncAttemptInProcess = true);
                }

                //For unsynced identicals, find CP for the counterpart and push to Revit - use that
                var alreadySyncedCounterparts =
                    unsyncedIdenticals.Where(x => x.IsCounterpartWithSameNameAlsoIdentical)
                    .Select(x => x.CounterpartWithSameName).ToList();

                // The inner call is given populateSyncItems false and no provider, so it does not
                // repopulate the project items; repopulation is done below on the cloud items
                // instead.
                var updatedCPList = setSyncRelationForIdenticals_withTran(document, workspaceInfo, alreadySyncedCounterparts.ToList(), false, null, progressHelper, unsyncedIdenticals.Select(x => x.GuardianPropertyRepresentation).ToList());

                if (populateSyncItems && syncDataProvider != null)
                {
                    syncDataProvider.PopulateSyncItems(unsyncedIdenticals, true);
                }
                
                if (populateSyncItems)
                {
                    unsyncedIdenticals.ForEach(x => x.SyncAttemptInProcess = false);
                }

                return updatedCPList;
            }
            finally
            {
                if (progressHelper?.ProgressViewModel != null)
                {
                    if (progressHelper.ProgressViewModel.ProcessFinished)
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();
                    }
                    else
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    }
                }
                if (populateSyncItems)
                {
                    unsyncedIdenticals.ForEach(x => x.SyncAttemptInProcess = false);
                }
            }

        }

        /// <summary>
        /// Core linking step, run inside the caller's transaction. For each item not checked out by
        /// another user, it finds a candidate cloud property of the same type and kind with the
        /// exact same name, confirms with IsDuplicate, checks the matched elements out and writes
        /// the cloud GUID into their storage. It returns the candidate list used, or null when it
        /// stops early or is given no items.
        /// </summary>
        private static List<CloudProperty> SetSyncRelationForSuppliedProperties_woTran(
              Document document, WorkspaceInfo workspaceInfo, IEnumerable<IPropertyItem> allEntityWOSyncCookie, ProgressViewHelper progressHelper,
              IList<CloudProperty> cloudPropertyList = null, GuardianPropertyManager projectGPM = null)
        {
            string workspaceId = workspaceInfo.WorkspaceGuid;

            // Items whose element or category is checked out by another user are skipped, since
            // their storage cannot be written.
            List<IPropertyItem> checkedOutProperties = allEntityWOSyncCookie.Where(x => !RevitUtils.IsCheckedoutByOthers(document, x.GetElementOrCategoryId())).ToList();
            if (allEntityWOSyncCookie != null && allEntityWOSyncCookie.Any())
            {
                if (cloudPropertyList == null)
                {
                    // By default the candidates are the cloud counterparts that share each item's
                    // name.
                    cloudPropertyList = allEntityWOSyncCookie.Where(x => x.CounterpartWithSameName != null).Select(x => x.CounterpartWithSameName.GuardianPropertyRepresentation).ToList();
                }
                // A count mismatch means some items have no candidate. For example, five items
                // with three counterparts gives 5 versus 3, so the method waits for the sync data
                // and uses every cloud property in the counterpart cloud document. An explicit
                // list of a different length is replaced the same way.
                if (allEntityWOSyncCookie.Count() != cloudPropertyList.Count)
                {
                    // Getting CPs from CM for Primary
                    projectGPM?.SyncDataProvider?.AwaitData();
                    cloudPropertyList = ((projectGPM?.SyncDataProvider?.CounterpartDEM as CloudDocumentEntityManager)?.CloudDocument)
                        ?.AllCloudProperties;
                }
                if (cloudPropertyList != null && cloudPropertyList.Any())
                {

                    var totalCount = checkedOutProperties.Count;
                    int count = 0;
                    List<Tuple<Element, string>> elementWithGuidList = new List<Tuple<Element, string>>();

                    foreach (var projectEntity in checkedOutProperties)
                    {
                        Element projectElement = projectEntity.GetDataObject() as Element;
                        // Items backed by a Category are resolved to their Revit element so
                        // storage can be written on it.
                        if (projectEntity.GetDataObject() is RvtDb.Category)
                        {
                            projectElement = projectEntity.GetRevitElement();
                        }
                        if (projectElement != null)
                        {
                            // Stops when no transaction is open or a cancel was requested; nothing
                            // has been written yet because writes happen in the second loop.
                            if (!document.IsModifiable) { return null; }
                            if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return null; }

                            progressHelper?.SetProgress(null, string.Format(Resources.GuardianSync_Setting_up_sync_for, projectEntity.Caption), ++count, totalCount);
                            var cloudProperty = cloudPropertyList?.FirstOrDefault(x => (x.IsCloudPropertyOfSimilarPropertyTypeAndKind(projectEntity.GuardianPropertyRepresentation) && string.Equals(x.PropertyBasicInfo.PropertyName, projectEntity.Name)));
                            if (cloudProperty != null)
                            {
                                if (projectEntity.GuardianPropertyRepresentation != null)
                                {
                                    bool isDuplicateInSync = CloudProperty.IsDuplicate(projectEntity.GuardianPropertyRepresentation, cloudProperty, document?.IsFamilyDocument ?? false);
                                    if (isDuplicateInSync)
                                    {
                                        elementWithGuidList.Add(new Tuple<Element, string>(projectElement, cloudProperty.CloudPropertyGuid));
                                    }
                                }
                            }
                        }
                    }

                    // Only elements that the checkout succeeds for are written to; the others keep
                    // no cookie.
                    var checkedOutElements = RevitUtils.TryCheckoutElements(document, elementWithGuidList.Select(x => x.Item1.Id));

                    totalCount = checkedOutElements?.Count() ?? 0;
                    if (totalCount > 0)
                    {
                        count = 0;
                        foreach (var elementPair in elementWithGuidList)
                        {
                            // A cancel here returns null, but GUIDs already written stay in the
                            // caller's transaction, which the callers still commit.
                            if (!document.IsModifiable || Global.CANCEL_INPROGRESS_AUTOFIXING) { return null; }

                            if (checkedOutElements.Contains(elementPair.Item1.Id))
                            {
                                RevitExtensibleStorageHelper.SetMultiCloudProperties(elementPair.Item1, elementPair.Item2, workspaceId);
                            }
                        }

                    }

                    // The bar is set to full whether or not anything was written.
                    progressHelper?.SetProgress(null, null, totalCount, totalCount);

                }

                // Returns the whole candidate list, not only the properties that were actually
                // linked.
                return cloudPropertyList?.ToList();
            }

            return null;
        }

        /// <summary>
        /// Copies the pattern details and pattern name onto the line style's details; when either
        /// argument is null nothing changes.
        /// </summary>
        public static void SetLinePatternDataForLineStyle(CloudProperty lineStyle, CloudProperty linePattern)
        {
            if (lineStyle != null && linePattern != null)
            {
                lineStyle.LineStyleDetails.LinePattern = linePattern.LinePatternDetails;
                lineStyle.LineStyleDetails.LinePatternName = linePattern.PropertyBasicInfo.PropertyName;
            }
        }

        /// <summary>
        /// Public update entry that wraps the update in a transaction group and an analytics group;
        /// it returns early unless the mode is Automatic or Manual.
        /// </summary>
        public static void UpdateSyncedPropertiesPerSetting_withTran(Document document, WorkspaceInfo workspaceInfo, List<CloudProperty> loadedCloudProperties, GuardianPropertyManager projectGPM)
        {
            var applicableSyncSettings = document.GetApplicableSyncSettings(workspaceInfo);
            if (applicableSyncSettings == null) { return; }

            bool mayBeAutoUpdateSynced = applicableSyncSettings?.UpdateSyncedProjectPropertiesMode == UpdateSyncedProjectPropertiesMode.Automatic;
            bool mayBeManualUpdateSynced = applicableSyncSettings?.UpdateSyncedProjectPropertiesMode == UpdateSyncedProjectPropertiesMode.Manual;

            if (!mayBeAutoUpdateSynced && !mayBeManualUpdateSynced)
            {
                return;
            }

            if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }

            var projectCookie = MappingHelper.GetSoapDocumentCookie(document);

            try
            {
                AnalyticsStorageHelper.PushToGroup_Begin();
                using (var transGroup = new TransactionGroup(document))
                {
                    transGroup.Start(Resources.Guardian_Transaction_CloudSync);
                    UpdateSyncedPropertiesPerSetting_woTran(document, projectCookie, workspaceInfo, loadedCloudProperties, projectGPM, null, applicableSyncSettings);
                    transGroup.Assimilate();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                ex.ShowGuardianExceptionDialog(document);
            }
            finally
            {
                AnalyticsStorageHelper.PushToGroup_Assimilate(projectCookie, Resources.Guardian_Transaction_CloudSync);
            }
        }

        /// <summary>
        /// Core update step. It gathers newly added items with a cookie that are not checked out by
        /// others, refreshes their sync state, and then by mode either pushes the cloud version
        /// into linked but out-of-sync items (Automatic) or runs cookie cleanup and opens the
        /// manage-sync dialog (Manual). Manual requires an admin or project admin login.
        /// </summary>
        private static void UpdateSyncedPropertiesPerSetting_woTran(Document document, string projectCookie, WorkspaceInfo workspaceInfo, List<CloudProperty> loadedCloudProperties, GuardianPropertyManager projectGPM, ProgressViewHelper progressHelper, 
            WorkspaceSyncSettings applicableSyncSettings, SyncedCloudPropertyState syncedCloudPropertyState = null)
        {
            if (applicableSyncSettings == null) { return; }

            bool mayBeAutoUpdateSynced = applicableSyncSettings?.UpdateSyncedProjectPropertiesMode == UpdateSyncedProjectPropertiesMode.Automatic;
            bool mayBeManualUpdateSynced = applicableSyncSettings?.UpdateSyncedProjectPropertiesMode == UpdateSyncedProjectPropertiesMode.Manual;

            progressHelper?.SetProgress(Resources.GuardianSync_Gathering_properties_to_be_updated, "", 10, 100);

            // Non-admins lose only Manual mode; Automatic continues for them.
            if (SoapApplication.LicenseInfo?.IsAdminLogged != true && SoapApplication.LicenseInfo?.IsProjectAdminLogged != true)
            {
                mayBeManualUpdateSynced = false;
            }
            if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }

            if (!mayBeAutoUpdateSynced && !mayBeManualUpdateSynced)
            {
                return;
            }

            var workspaceId = workspaceInfo.WorkspaceGuid;

            // Synced properties from the supplied state are merged into the loaded list, skipping
            // GUIDs already present, so the cleanup below does not fetch them again.
            if (loadedCloudProperties == null)
            {
                loadedCloudProperties = new List<CloudProperty>();
            }
            if (syncedCloudPropertyState?.SyncedPropertyList?.Any() == true)
            {
                foreach (var syncedProp in syncedCloudPropertyState.SyncedPropertyList)
                {
                    if (!loadedCloudProperties.Any(x => string.Equals(x.CloudPropertyGuid, syncedProp.CloudPropertyGuid)))
                    {
                        loadedCloudProperties.Add(syncedProp);
                    }
                }
            }

            var allSyncedEntities = new List<IPropertyItem>();
            allSyncedEntities.AddRange(projectGPM.DEM.FillPatterns_InScope);
            allSyncedEntities.AddRange(projectGPM.DEM.LineStyle_InScope);
            allSyncedEntities.AddRange(projectGPM.DEM.LinePatterns_InScope);
            allSyncedEntities.AddRange(projectGPM.DEM.SystemFamilies_InScope);
            allSyncedEntities.AddRange(projectGPM.DEM.ViewFilter_InScope);
            allSyncedEntities.AddRange(projectGPM.DEM.SharedParameter_InScope);

            // Only newly added items that carry a cookie and are not checked out by another user
            // are considered.
            var allWithValidGuid = allSyncedEntities.Where(x => x.IsNewlyAddedItem && !string.IsNullOrEmpty(x.SyncCookieGuid)).Where(x => !RevitUtils.IsCheckedoutByOthers(document, x.GetElementOrCategoryId())).ToList();

            if (allWithValidGuid != null && allWithValidGuid.Any())
            {
                try
                {
                    GetCloudPropertiesByGuid(allWithValidGuid.Where(x => x.EnsureIsValidItem() && !loadedCloudProperties.Any(y => string.Equals(y.CloudPropertyGuid, x.SyncCookieGuid))).Select(x => x.SyncCookieGuid).ToList());

                    var syncDataProvider = projectGPM.SyncDataProvider;

                    // Populating sync items brings IsLinked, IsInSync and the mismatch flags up to
                    // date before they are used in the filters below.
                    syncDataProvider.PopulateSyncItems(allWithValidGuid, true);

                    // The automatic push is skipped when the invocation context is incoming.
                    if (mayBeAutoUpdateSynced && !projectGPM.InvocationContext.IsIncomingContext)
                    {
                        try
                        {
                            // Built-in category items are left out even when linked and out of
                            // sync.
                            var allNotInSyncItems = allWithValidGuid.Where(x =>
                            x.IsLinked &&
                            !x.IsInSync && !x.IsBuiltInCategotyItem).ToList();

                            var totalCount = allNotInSyncItems.Count;
                            int count = 0;

                            List<Tuple<IPropertyItem, Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>>> revitElementSyncRelType = new List<Tuple<IPropertyItem, Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>>>();

                            foreach (var notInSyncItem in allNotInSyncItems)
                            {
                                if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }

                                progressHelper?.SetProgress(Resources.GuardianSync_Updating_synchronized_properties, Resources.GuardianSync_Gathering_property_details, ++count, totalCount);

                                var cloudPropertyCounterPart = notInSyncItem.CounterpartSyncableItem;
                                if (cloudPropertyCounterPart != null)
                                {
                                    if (notInSyncItem.IsNotInSync_NameMismatch)
                                    {
                                        // A non-empty validation message means the cloud name
                                        // cannot be used in this project, so the item is skipped.
                                        if (!string.IsNullOrEmpty(syncDataProvider.ValidateNewPropertyNameInPrimaryDocument(notInSyncItem.PropertyType.Value, cloudPropertyCounterPart.Name, notInSyncItem.UPI.ElementIdWrapper)))
                                        {
                                            //do not process property with name that is duplicate in the project document
                                            continue;
                                        }
                                    }
                                    // The unit system travels with the sync instruction: fill and
                                    // line patterns take it from their own details, system
                                    // families, view filters and line styles from
                                    // GuardianDisplayUnitSystem, and other types such as
                                    // parameters pass null.
                                    var displayUnitSystem = (PropertyUnit?)null;
                                    var cloudProperty = cloudPropertyCounterPart?.GetCloudProperty();
                                    var pType = notInSyncItem.PropertyType;
                                    if (pType.HasValue)
                                    {
                                        switch (pType.Value)
                                        {
                                            case PropertyType.FillPattern:
                                                displayUnitSystem = cloudProperty?.FillPatternDetails?.FillPatternUnitEnum;
                                                break;
                                            case PropertyType.LinePattern:
                                                displayUnitSystem = cloudProperty?.LinePatternDetails?.LinePatternUnitEnum;
                                                break;
                                            case PropertyType.SystemFamily:
                                            case PropertyType.ViewFilter:
                                            case PropertyType.LineStyle:
                                                displayUnitSystem = (PropertyUnit?)cloudProperty?.GuardianDisplayUnitSystem;
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // The cloud side wins (TakeSecondary), and only the parts that
                                    // differ are changed. For example, a matching name with
                                    // different content gives ModifyName false and ModifyContent
                                    // true.
                                    var relationInstruction = new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(displayUnitSystem, new PropertySyncOptions()
                                    {
                                        LinkProperties = true,
                                        TakeSecondary = true,
                                        ModifyName = notInSyncItem.IsNotInSync_NameMismatch,
                                        ModifyContent = notInSyncItem.IsNotInSync_ContentMismatch
                                    }, cloudPropertyCounterPart);

                                    revitElementSyncRelType.Add(new Tuple<IPropertyItem, Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>>(notInSyncItem, relationInstruction));
                                }
                            }

                            // Items whose element or category cannot be checked out are skipped
                            // without any message.
                            var checkedOutElements = RevitUtils.TryCheckoutElements(document, revitElementSyncRelType.Select(x => x.Item1.GetElementOrCategoryId()).ToList());

                            totalCount = checkedOutElements?.Count() ?? 0;

                            if (totalCount > 0)
                            {
                                count = 0;

                                foreach (var tuple in revitElementSyncRelType)
                                {
                                    if (Global.CANCEL_INPROGRESS_AUTOFIXING) { return; }
                                    if (checkedOutElements.Contains(tuple.Item1.GetElementOrCategoryId()))
                                    {
                                        var iPropRevit = tuple.Item1;

                                        // The caption names what is updated: both name and
                                        // definition, the name only, or otherwise the definition
                                        // only.
                                        var syncedItemType = iPropRevit.IsNotInSync_NameMismatch && iPropRevit.IsNotInSync_ContentMismatch ? Resources.Common_name_and_definition : iPropRevit.IsNotInSync_NameMismatch ? Resources.Common_name : Resources.Common_definition;

                                        progressHelper?.SetProgress(Resources.GuardianSync_Updating_synchronized_properties, string.Format(Resources.GuardianSync_Updating_synchronized_properties_caption, iPropRevit.Caption, syncedItemType), ++count, totalCount);

                                        // Both flags are set on the options object just before the
                                        // sync, so every property synced here uses them.
                                        tuple.Item2.Item2.SkipIfMappingConflict = true;
                                        tuple.Item2.Item2.RenameAsOneTimeMapping = true;
                                        iPropRevit.SyncProperty(iPropRevit.Context, tuple.Item2, syncDataProvider, null, true, null);
                                    }
                                }
                            }

                            progressHelper?.ProgressViewModel.SetProcessSuccessFullyFinished();
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                        }
                        catch (Exception ex)
                        {
                            progressHelper?.ProgressViewModel.SetProcessSuccessFullyCancelled();

                            DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                            ex.ShowGuardianExceptionDialog(document);
                        }
                    }

                    if (mayBeManualUpdateSynced)
                    {
                        progressHelper?.ProgressViewModel.SetProcessSuccessFullyFinished();

                        //for reporting 'warnings' in synchronize settings dialog
                        var allSyncedEntitiesWithCookies = allWithValidGuid.Where(x => !string.IsNullOrEmpty(x.SyncCookieGuid)).ToList();

                        // Cleanup and the dialog run only when at least one cookie-bearing item is
                        // still out of sync.
                        if (allSyncedEntitiesWithCookies.Any(x => !x.IsInSync))
                        {
                            // The pending analytics group is assimilated before the cleanup opens
                            // its own transaction.
                            Analytics.AnalyticsStorageHelper.PushToGroup_Assimilate(projectCookie, Resources.Guardian_Transaction_CloudSync);

                            // The cloud entity manager is passed only when the provider is a
                            // ProjectToCloudSyncDataProvider; otherwise cleanup gets null.
                            syncedCloudPropertyState = CleanupInvalidCloudPropertyCookies(document, workspaceId, GlobalSync.SyncablePropertyTypes, loadedCloudProperties, null, projectGPM?.DEM,
                                projectGPM?.SyncDataProvider is ProjectToCloudSyncDataProvider cloudSyncDataProvider ? cloudSyncDataProvider.CloudDEM as CloudDocumentEntityManager : null);

                            if (syncedCloudPropertyState?.ElementWithCleanedUpCookies != null)
                            {
                                // Only items whose cookie was just cleared are reset and
                                // repopulated, so the dialog shows their new unlinked state.
                                var refreshedItems = projectGPM?.GetAllPropertyTypeEntitites(true)?.Where(x => syncedCloudPropertyState.ElementWithCleanedUpCookies.Any(y => y == x.GetElementOrCategoryId()))?.ToList();
                                refreshedItems?.ForEach(x => x.ResetSyncItems(true, true));
                                syncDataProvider.PopulateSyncItems(refreshedItems, true);
                            }

                            if (!projectGPM.InvocationContext.IsIncomingContext)
                            {
                                // The dialog opens only when the invocation context is not
                                // incoming.
                                ManageSyncPropertiesViewModel.ShowManageSync(document, workspaceId, projectGPM, syncDataProvider, syncedCloudPropertyState, showDialog: true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    progressHelper?.ProgressViewModel.SetProcessSuccessFullyCancelled();

                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(document));
                    ex.ShowGuardianExceptionDialog(document);
                }
                finally
                {
                    // With a null helper, !null is null and null == true is false, so nothing
                    // happens; a dialog that is not finished is marked cancelled.
                    if (!progressHelper?.ProgressViewModel.ProcessFinished == true)
                    {
                        progressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    }
                }
            }
        }
    }
}
