using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.SessionCaching;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.NewDocLoader.Explorer
{
    /// <summary>
    /// Project-backed property manager: fills the property tree from the elements of the Revit
    /// document, scans their usage (delete-and-check, families) and finds duplicates in it. The
    /// project-side counterpart of GuardianCloudPropertyManager.
    /// </summary>
    public class GuardianProjectPropertyManager : GuardianPropertyManager
    {
        /// <summary>
        /// The context and its back-reference are set before Init runs, because Init reads them
        /// through Context. Counterpart contexts do not register for element-relation cache
        /// events; only the main context does.
        /// </summary>
        public static GuardianProjectPropertyManager Create(PropertyExplorerContext context, Func<ISyncDataProvider> syncDataProviderFunc)
        {
            var manager = new GuardianProjectPropertyManager();
            manager.PropertyExplorerContext = context;
            context.GuardianPropertyManager = manager;
            manager.FuncSyncDataProvider = syncDataProviderFunc;
            if (!context.IsCounterpartContext)
            {
                manager.RegisterForElementRelationCacheEvents();
            }

            manager.Init();
            return manager;
        }

        public Document Document => MainDocumentWrapper?.GetRevitDocument();

        /// <summary>
        /// The project's Soap cookie, which identifies it to the back end.
        /// </summary>
        public string ProjectGuid => DEM?.ProjectGuid;

        public void Init()
        {
            UISettings?.SetProgress(Resources.GuardianProjectPropertyManager_Initializing_project_properties, null, 0, 100);
            InitDocumentLoader();
            var displayContext = new PropertyDisplayContext { ShowFilteredItems = false };
            Context.MainThreadDispatcher.Invoke(() =>
            {
                this.VisualTreePrimary = VisualPropertyTreeRoot.Create(displayContext, PropertyTreeRoot, true);
                this.RefreshHasProperties();
            });

            InitCompleted = true;
        }

        /// <summary>
        /// Loads the bags of the context's property types, builds the tree, scans, loads and
        /// applies the project's mappings, each step as the invocation context asks.
        /// </summary>
        protected void InitDocumentLoader()
        {
            PropertyTreeRoot = new ContentLoader(Resources.ContentLoader_Not_Analyze, Context);
            var propertyTypes = InvocationContext.ForPropertyTypes ?? Global.AllPropertyTypes;
            var limitedElements = InvocationContext.LimitedElementList;

            // A subset context gets its items from the source context before Init runs.
            foreach (var propertyType in InvocationContext.IsContextSubSet ? new List<PropertyType>() : propertyTypes)
            {
                // With a limited list (incoming changes) the rest of the document is still loaded,
                // as mapping destinations, but out of scope.
                DEM.EnsureBagIsComplete(propertyType, UISettings, limitedElements == null, InvocationContext.SkipHiddenNamesakes, true, InvocationContext.LoadFamilySharedParameters);
            }

            if (limitedElements != null)
            {
                foreach (var element in limitedElements)
                {
                    var propertyType = GetPropertyTypeFromElement(Document, element);
                    if (propertyType.HasValue && propertyTypes.Contains(propertyType.Value))
                    {
                        DEM.ReplaceOrAddEntityToBag(element, true, false, true);
                    }
                }
            }

            DocumentLevelElementRelationStore.SetDictionaryCapacity(Math.Max(DEM.GetAllPropertyItems(false).Count(), 1));

            if (InvocationContext.Should_OnInit_BuildObjectTree())
            {
                foreach (var propertyItem in DEM.GetAllPropertyItems(true).ToList())
                {
                    PropertyTreeRoot.AppendToTree(propertyItem);
                }
                PropertyTreeRoot.RemoveEmptyDependencies();
            }

            if (InvocationContext.Should_OnInit_ScanProperties(Context.GuardianContext))
            {
                UISettings?.SetProgress(Resources.GuardianProjectPropertyManager_Analyzing_project_properties, null, 20, 100);
                Scan_FullScan(InvocationContext.Should_OnInit_ScanFamilies(Context.GuardianContext), true);
            }

            if (InvocationContext.Should_OnInit_LoadMappings())
            {
                UISettings?.SetProgress(Resources.GuardianProjectPropertyManager_Waiting_for_Mappings, null, 40, 100);
                perform_GetMappingAndProjectMapsetInfoAsync(MainDocumentWrapper).GetAwaiter().GetResult();
            }

            if (SessionMappingSet == null)
            {
                SessionMappingSet = new EntityMappingWorkingSet(this, new MappingSet(0, mappings: new List<MappingInfo>()));
            }

            if (InvocationContext.Should_OnInit_CreateChangeRecords())
            {
                EnsureChangeRecords();
            }

            if (InvocationContext.Should_OnInit_ApplyMappings())
            {
                UISettings?.SetProgress(Resources.GuardianProjectPropertyManager_Applying_Mappings, null, 60, 100);
                ApplyMapSetToContentTree(true);
            }

            if (InvocationContext.Should_OnInit_GatherDuplicate(Context.GuardianContext))
            {
                ScanForSuggestionsInline(UISettings, propertyTypes.ToList(), null, InvocationContext.Should_OnInit_GatherDuplicate_Family(Context.GuardianContext));
            }

            if (InvocationContext.Should_OnInit_AcquireUsageCount())
            {
                AcquireUsageCountFromRelationStore();
            }

            if (InvocationContext.Should_OnInit_MarkHardUsed_all())
            {
                CheckScannedItemsForHardUsed(null);
            }

            if (InvocationContext.Should_OnInit_SetMappingForRenumberedDuplicateFamilies(Context.GuardianContext, this))
            {
                (PropertyTreeRoot.ExternalFamiliesGroupItem as SoapExternalFamiliesGroupItem)?.SetIncomingRevitIncrementedFamilyMappingToItsPotentialOriginal(this, x => x.IsNewlyAddedItem);
            }

            if (InvocationContext.Should_OnInit_SetunusedToOneTimeRemoval(Context.GuardianContext))
            {
                PropertyTreeRoot.SetAllUnmappedToCleanupMapping(this, true);
            }

            RefreshVisibilityProperties();
            PerformSummaryCounts();
        }

        /// <summary>
        /// Usage counts come from the relation store, which holds the result of earlier scans.
        /// </summary>
        protected override void AcquireUsageCountFromRelationStore()
        {
            foreach (var propertyItem in GetAllPropertyTypeEntitites(true).ToList())
            {
                var relationDetailSet = DocumentLevelElementRelationStore.GetAllConsumerForElement_ifExists(Document, RelatedElementInfo.Create(Document, propertyItem.GetDataObject(), false, propertyItem.PropertyType));
                if (relationDetailSet != null)
                {
                    propertyItem.PropertyItemUsageUpdated(relationDetailSet);
                }
            }
        }

        /// <summary>
        /// Items found in use become hard-used; cleanup mappings of such items, and mappings the
        /// marking removed, are reported in a single message.
        /// </summary>
        public override void CheckScannedItemsForHardUsed(List<IPropertyItem> limitedList)
        {
            var mappingRemoved = false;
            foreach (var item in PropertyTreeRoot.MarkItemsForHardUse_all(UISettings, limitedList))
            {
                if (item.Item1.IsCleanupMapping && item.Item1.original_SourcePropertyIdentifier != null)
                {
                    RemoveMappingOnToBeHardUsed(item.Item1);
                    mappingRemoved = true;
                }
                else if (item.Item2)
                {
                    mappingRemoved = true;
                }
            }

            if (mappingRemoved)
            {
                MessageDialogs.MessageDialog.ShowOKDialog(Resources.GuardianPropertyManager_MappingRemovedMessage, MessageDialogs.MessageDialogStyle.Information);
            }
        }

        public override PropertyType? GetPropertyTypeFromElement(IDocumentWrapper documentWrapper, object elementOrCategory)
        {
            return GetPropertyTypeFromElement(documentWrapper?.GetRevitDocument(), elementOrCategory);
        }

        public static PropertyType? GetPropertyTypeFromElement(Document document, object elementOrCategory)
        {
            return RelatedElementInfo.DetectPropertyType(document, elementOrCategory);
        }

        /// <summary>
        /// Delete-and-check scan of every in-scope property, then, when asked, of the families
        /// that use them.
        /// </summary>
        public override void Scan_FullScan(bool scanFamilies, bool calledForInit)
        {
            Scan_SingleClickAndFamilies(doScanSingleClick: true, doScanFamilies: scanFamilies, ownerWindow: null, hideProgressWindow: calledForInit, categoryFilterFunc: null);
        }

        /// <summary>
        /// categoryFilterFunc narrows the family scan to the families whose category type it
        /// accepts; null scans every editable family.
        /// </summary>
        public void Scan_SingleClickAndFamilies(bool doScanSingleClick, bool doScanFamilies, Window ownerWindow, bool hideProgressWindow, Func<CategoryType, bool> categoryFilterFunc)
        {
            var document = Document;
            if (document == null)
            {
                return;
            }

            var uiSettings = hideProgressWindow ? null : UISettings;
            if (doScanSingleClick)
            {
                RevitKBManager.ScanAllByDeleteNScope(document, true, Context, true,
                    (progress) => uiSettings?.IsActiveAndCancellationRequested == true ? false : (bool?)true, false);
            }

            if (doScanFamilies)
            {
                var families = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
                    .Where(x => x.IsEditable && (categoryFilterFunc == null || (x.FamilyCategory != null && categoryFilterFunc(x.FamilyCategory.CategoryType))))
                    .ToList();
                int index = 0;
                try
                {
                    Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = true;
                    FailureUtils.RegisterForFailureHandling(document.Application);
                    foreach (var family in families)
                    {
                        if (uiSettings?.IsActiveAndCancellationRequested == true)
                        {
                            break;
                        }

                        uiSettings?.SetProgress(Resources.GuardianProjectPropertyManager_Scanning_family_properties, family.Name, ++index, families.Count);
                        if (!DocumentLevelElementRelationStore.HasFamilyInfo(family.Name))
                        {
                            GatherFamilyInfo(document, family, false, false, DocumentLevelElementRelationStore, DEM, InvocationContext, UISettings);
                        }
                    }
                }
                finally
                {
                    Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = false;
                    FailureUtils.UnregisterForFailureHandling(document.Application);
                }
            }

            foreach (var item in GetExternalFamiliesEntities(false).Where(x => x.UPI != null && !x.UPI.IsFamilySymbol))
            {
                item.AggregateChildrenPropertyUsageCount();
            }
        }

        /// <summary>
        /// Scans that delete-and-check cannot see: load classifications used by the families'
        /// own classifications are related to the families through the family scan records.
        /// </summary>
        public void SpecialCaseRuleBasedScans_onTopOfDnC()
        {
            var document = Document;
            if (document == null)
            {
                return;
            }

            foreach (var propertyItem in GetLoadClassificationEntities(true).ToList())
            {
                var relationDetailSet = DocumentLevelElementRelationStore.GetAllConsumerForElement_ifExists(document, RelatedElementInfo.Create(document, propertyItem.GetDataObject(), false, PropertyType.LoadClassification));
                if (relationDetailSet != null)
                {
                    propertyItem.PropertyItemUsageUpdated(relationDetailSet);
                }
            }
        }

        /// <summary>
        /// Opens the family, scans it and stores its scan record under the family's name.
        /// </summary>
        public static void GatherFamilyInfo(Document document, Family fam, bool scanSingleFamilyForUI, bool forcefullyScanFamilyThoroughly,
            ElementRelationInfoStore elementRelationInfoStore, DocumentEntityManagerBase dem, InvocationContext invocationContext, PropertyExplorerUISettings demSettings)
        {
            if (fam == null || (!forcefullyScanFamilyThoroughly && elementRelationInfoStore.HasFamilyInfo(fam.Name)))
            {
                return;
            }

            var scanInfo = ExternalRootFamilyScanInfo.CreateRootFamilyInfo(document, fam, true, invocationContext?.IsIncomingContext == true || scanSingleFamilyForUI,
                elementRelationInfoStore, dem, invocationContext, demSettings, invocationContext?.LoadFamilySharedParameters == true && !forcefullyScanFamilyThoroughly && invocationContext.ForPropertyTypes?.All(x => x == PropertyType.SharedParameter) == true);
            if (scanInfo != null)
            {
                elementRelationInfoStore.AddOrReplaceFamilyScanInfo(fam.Name, scanInfo);
            }
        }

        /// <summary>
        /// Relates each property the open family document holds to the parent family in the main
        /// document, through the main document's property of the same name.
        /// </summary>
        public static void ScanFamDoc_deleteNCheck(Document famDoc, Family parentDocfamily, ExternalFamilyScanInfo familyScanInfo, ElementRelationInfoStore elementRelationStoreToUse,
            DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, bool scanSharedParamOnly)
        {
            var propertyTypes = scanSharedParamOnly
                ? new List<PropertyType> { PropertyType.SharedParameter }
                : (invocationContextToUse?.ForPropertyTypes ?? Global.AllPropertyTypes)
                    .Where(x => x != PropertyType.ExternalFamily && x != PropertyType.LoadClassification).ToList();

            var familyInfo = RelatedElementInfo.Create(parentDocfamily.Document, parentDocfamily, true);
            int index = 0;
            foreach (var propertyType in propertyTypes)
            {
                uiSettingsToUse?.SetProgress(null, null, null, null, parentDocfamily.Name, ++index, propertyTypes.Count);
                var famDocItems = ElementStore.GetPropertyElementOrCategorysByPropertyType(famDoc, false, default, propertyType);
                if (famDocItems == null)
                {
                    continue;
                }

                foreach (var item in famDocItems)
                {
                    var name = (item as Element)?.Name ?? (item as Category)?.Name;
                    var parentName = (item as Category)?.Parent?.Name;
                    var guid = (item as SharedParameterElement)?.GuidValue.ToString();
                    var equivalentElementInMainDoc = GetMatchingMainDocumentElement(demToUse, parentName, name, guid, propertyType);
                    if (equivalentElementInMainDoc == null)
                    {
                        continue;
                    }

                    var mainDocElementInfo = RelatedElementInfo.Create(parentDocfamily.Document, equivalentElementInMainDoc, true, propertyType);
                    elementRelationStoreToUse.AddRelation_INTEGRATED(parentDocfamily.Document, familyInfo, mainDocElementInfo, RelationDetail.CreateDefault());
                }
            }
        }

        /// <summary>
        /// The main document's element or category named so, of the given type; null when the
        /// document has none.
        /// </summary>
        public static object GetMatchingMainDocumentElement(DocumentEntityManagerBase dem, string parentName, string itemName, string guidValue, PropertyType propertyType)
        {
            var document = dem?.DocumentWrapper?.GetRevitDocument();
            if (document == null || string.IsNullOrEmpty(itemName))
            {
                return null;
            }

            var propertyIdentifier = new PropertyIdentifier { ParentName = parentName, ItemName = itemName, GuidValue = guidValue, PropertyType = (int)propertyType };
            return RevitDocumentEntityManager.GetMatchingElementFromDocument(document, true, propertyIdentifier, false, false, out _, dem, false);
        }

        /// <summary>
        /// Every main-document item of the selected items' property types is a destination
        /// candidate, except the selected items themselves and, when asked, newly added items.
        /// </summary>
        public override MappingDestinationElementSet GetMappingElementsFromMainDocument(List<IPropertyItem> SelectedEntities, bool removeInComingItems)
        {
            var propertyTypes = SelectedEntities?.Where(x => x.PropertyType.HasValue).Select(x => x.PropertyType.Value).Distinct().ToList() ?? new List<PropertyType>();
            var candidates = DEM.GetAllPropertyItems(false)
                .Where(x => x.PropertyType.HasValue && propertyTypes.Contains(x.PropertyType.Value))
                .Where(x => !SelectedEntities.Contains(x))
                .Where(x => !removeInComingItems || !x.IsNewlyAddedItem)
                .Select(x => new ElementOrCategoryWrapper(x, x.IsNewlyAddedItem, x.PropertyType.Value));
            return new MappingDestinationElementSet
            {
                ElementOrCategoryCollection = new ObservableCollection<ElementOrCategoryWrapper>(candidates),
                CriteriaDescription = string.Join(", ", propertyTypes)
            };
        }

        public override async Task<MappingSet> perform_GetMappingAndProjectMapsetInfoAsync(IDocumentWrapper documentWrapper)
        {
            var document = documentWrapper?.GetRevitDocument();
            return await GetMappingAndProjectMapsetInfoAsync(document).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the duplicates of the items of each property type and links every item to its
        /// duplicates through DuplicateElementIds and a shared DuplicatePropertyItemSet.
        /// </summary>
        public override void ScanForSuggestionsInline(PropertyExplorerUISettings localUISettings, List<PropertyType> forPropertyTypes, List<IPropertyItem> forSubsetOfProperties = null, bool? forFamilyDuplicateDetection = true)
        {
            var document = Document;
            var progressHelper = localUISettings?.ProgressHelper;
            Func<double, bool?> continueFunc = (progress) => localUISettings?.IsActiveAndCancellationRequested == true ? false : (bool?)true;
            bool incomingOnly = InvocationContext.IsIncomingContext;

            foreach (var propertyType in forPropertyTypes ?? InvocationContext.ForPropertyTypes ?? Global.AllPropertyTypes)
            {
                var entities = (forSubsetOfProperties ?? GetAllPropertyTypeEntitites(true, propertyType)).Where(x => x.PropertyType == propertyType).ToList();
                if (!entities.Any())
                {
                    continue;
                }

                localUISettings?.SetProgress(null, Resources.Scanning_project_properties, null, null, propertyType.ToString());
                Dictionary<IPropertyItem, List<object>> duplicates = null;
                switch (propertyType)
                {
                    case PropertyType.ExternalFamily:
                        if (forFamilyDuplicateDetection == true)
                        {
                            duplicates = SoapExternalFamiliesGroupItem.FindMatchingDuplicateExternalFamilies(document, DEM, entities, progressHelper, continueFunc)
                                ?.ToDictionary(x => x.Key, x => x.Value.Cast<object>().ToList());
                        }
                        break;
                    case PropertyType.SystemFamily:
                        duplicates = SoapSystemFamilyTypesGroupItem.FindMatchingDuplicateSystemTypes(document, DEM, entities, progressHelper, continueFunc);
                        break;
                    case PropertyType.Subcategory:
                        duplicates = SoapSubcategoriesGroupItem.FindMatchingDuplicateSubCategories(document, DEM, entities, localUISettings, continueFunc);
                        break;
                    case PropertyType.FillPattern:
                        duplicates = SoapFillPatternsGroupItem.FindMatchingDuplicateFillPatterns(document, DEM, entities, progressHelper, continueFunc);
                        break;
                    case PropertyType.ViewFilter:
                        duplicates = SoapViewFilterGroupItem.FindMatchingDuplicateViewFilter(document, DEM, entities, incomingOnly, progressHelper, continueFunc);
                        break;
                    case PropertyType.ViewTemplate:
                        duplicates = SoapViewTemplateGroupItem.FindMatchingDuplicateViewTemplate(document, DEM, entities, progressHelper, continueFunc);
                        break;
                    case PropertyType.LoadClassification:
                        duplicates = SoapLoadClassificationGroupItem.FindMatchingDuplicateLoadClassification(document, DEM, entities, incomingOnly, progressHelper, continueFunc);
                        break;
                }

                if (duplicates != null)
                {
                    ApplyDuplicates(duplicates);
                }
            }

            PropertySummaries.HasDuplicateProperties = GetAllMappablePropertyTypeEntitites().Any(x => (x.DuplicatePropertyItemSet?.Count ?? 0) > 1);
        }

        private void ApplyDuplicates(Dictionary<IPropertyItem, List<object>> duplicates)
        {
            foreach (var entry in duplicates.Where(x => x.Value?.Any() == true))
            {
                var duplicateIds = entry.Value.Select(x => (x as Element)?.Id ?? (x as Category)?.Id ?? (x as IPropertyItem)?.UPI?.ElementIdWrapper?.ElementId)
                    .Where(x => x != null).Select(x => new ElementIdWrapper(x)).Cast<IPropertyIdWrapper>().ToList();
                entry.Key.DuplicateElementIds = duplicateIds;

                var duplicateItems = new List<IPropertyItem> { entry.Key };
                duplicateItems.AddRange(DEM.GetAllPropertyItems(false).Where(x => x.PropertyType == entry.Key.PropertyType
                    && duplicateIds.Any(y => ElementIdWrapper.AreSame(y, x.UPI?.ElementIdWrapper))));
                var duplicateSet = DuplicatePropertyItemSet.Create(duplicateItems.Distinct().ToList());
                if (duplicateSet != null)
                {
                    duplicateItems.ForEach(x => x.DuplicatePropertyItemSet = duplicateSet);
                }
            }
        }

        /// <summary>
        /// The project's own mapset is the single selected set.
        /// </summary>
        public override IEnumerable<MappingSet> GetSelectedMappingSets()
        {
            var projectGuid = ProjectGuid;
            if (!string.IsNullOrEmpty(projectGuid))
            {
                var mapset = SessionLightCache.Instance.GetMappingSetByProjectCookie(projectGuid);
                if (mapset != null)
                {
                    yield return mapset;
                }
            }
        }

        /// <summary>
        /// Each mapset with an id and unloaded details is fetched through the cache.
        /// </summary>
        public override void EnsureMappings(IEnumerable<MappingSet> mappingSets)
        {
            foreach (var mappingSet in mappingSets ?? Enumerable.Empty<MappingSet>())
            {
                if (mappingSet?.Id.HasValue == true && mappingSet.IsDetailsLoaded == false)
                {
                    SessionLightCache.Instance.GetMapset(mappingSet.Id.Value, true);
                }
            }
        }

        /// <summary>
        /// Secondary sets follow newMapsetList, or the project's selected set when that is null.
        /// On a rejected conflict check only the sets this call added are taken out again.
        /// </summary>
        public override bool UpdateSecondaryMapsets(List<MappingSet> newMapsetList, bool checkConflict = false)
        {
            SessionMappingSet.SecondaryMappingSets ??= new List<EntityMappingWorkingSet>();
            newMapsetList ??= GetSelectedMappingSets().ToList();

            var newMapsetIds = newMapsetList.Select(y => y.Id ?? 0).ToList();
            foreach (var item in SessionMappingSet.SecondaryMappingSets.Where(x => !newMapsetIds.Contains(x.GetPermanentMappingSetId())).ToList())
            {
                SessionMappingSet.SecondaryMappingSets.Remove(item);
            }

            var added = new List<EntityMappingWorkingSet>();
            foreach (var mapset in newMapsetList)
            {
                if (!SessionMappingSet.SecondaryMappingSets.Any(x => x.GetPermanentMappingSetId() == mapset.Id.GetValueOrDefault()))
                {
                    var emws = new EntityMappingWorkingSet(null, mapset);
                    added.Add(emws);
                    SessionMappingSet.SecondaryMappingSets.Add(emws);
                }
            }

            if (checkConflict && !MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(SessionMappingSet, SessionMappingSet.GetPermanentMappingList()?.Where(x => x.IsDeleted != true).ToList() ?? new List<MappingInfo>(), false))
            {
                added.ForEach(x => SessionMappingSet.SecondaryMappingSets.Remove(x));
                return false;
            }

            return true;
        }
    }
}
