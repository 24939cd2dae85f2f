/*
 * Drives a dialog for one duplicated property found in an intercepted Revit document, and provides
 * the static scan that finds duplicate matches across property types. Create builds an explorer
 * context for the single intercepted document, refreshes synced properties, and collects the items
 * whose DuplicateElementIds are filled. It returns a view model only when exactly one such item
 * exists. The dialog's commands either close it, map the new property onto its single match, or
 * open a mapping dialog, and the last two then run ProcessEntityMapping.
 * CollectDuplicateMatchesAllPropertyTypes runs per-type finders in a fixed order, checking
 * cancellation between steps, and merges their results with AddToDictionary.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.Storage;
using Soap.Extensions;
using Soap.LoadIntersepter.Mappings;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Documents;

namespace Soap.DuplicateInterceptor
{
    /// <summary>
    /// Instances come only from Create, because the constructor is private. Each instance holds one
    /// primary entity, the elements it duplicates, and the context that every command reuses.
    /// </summary>
    public class DuplicateInterceptorViewModel : ViewModelBase
    {
        /// <summary>
        /// Maps each property item that has duplicates to the elements or categories it duplicates.
        /// In instances built by Create it holds exactly one key.
        /// </summary>
        Dictionary<IPropertyItem, List<Object>> _duplicatePropertyDictionary;
        /// <summary>
        /// Although private, the setter still raises change notifications. It returns early when
        /// the same instance is assigned again.
        /// </summary>
        private Dictionary<IPropertyItem, List<Object>> duplicatePropertyDictionary
        {
            get => _duplicatePropertyDictionary;
            set
            {
                if (Equals(_duplicatePropertyDictionary, value))
                    return;
                _duplicatePropertyDictionary = value;
                OnPropertyChanged(nameof(duplicatePropertyDictionary));
            }
        }

        /// <summary>
        /// The application handle passed to Create, stored by the constructor.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication _uiApp;
        private Autodesk.Revit.UI.UIApplication uiApp
        {
            get => _uiApp;
            set
            {
                if (Equals(_uiApp, value))
                    return;
                _uiApp = value;
                OnPropertyChanged(nameof(uiApp));
            }
        }

        private Autodesk.Revit.UI.RevitCommandId _AssociatedRevitCommandId;
        private Autodesk.Revit.UI.RevitCommandId AssociatedRevitCommandId
        {
            get => _AssociatedRevitCommandId;
            set
            {
                if (Equals(_AssociatedRevitCommandId, value))
                    return;
                _AssociatedRevitCommandId = value;
                OnPropertyChanged(nameof(AssociatedRevitCommandId));
            }
        }

        /// <summary>
        /// The explorer context built for duplicate detection. EditMapping, DeleteNewProperty and
        /// ProcessEntityMapping all take the guardian property manager, the entity manager and the
        /// stores from it.
        /// </summary>
        NewDocLoader.Explorer.PropertyExplorerContext _Context;
        public NewDocLoader.Explorer.PropertyExplorerContext Context
        {
            get => _Context;
            set
            {
                if (Equals(_Context, value))
                    return;
                _Context = value;
                OnPropertyChanged(nameof(Context));
            }
        }

        private Revit.Storage.SoapInterceptedDocumentStorage _docStorage;
        private Revit.Storage.SoapInterceptedDocumentStorage DocStorage
        {
            get => _docStorage;
            set
            {
                if (Equals(_docStorage, value))
                    return;
                _docStorage = value;
                OnPropertyChanged(nameof(DocStorage));
            }
        }
        /// <summary>
        /// Create sets this from the main document's cookie through an object initializer, so the
        /// value is assigned only after the constructor has finished.
        /// </summary>
        string _projectGuid;
        public string ProjectGuid
        {
            get => _projectGuid;
            set
            {
                if (string.Equals(_projectGuid, value))
                    return;
                _projectGuid = value;
                OnPropertyChanged(nameof(ProjectGuid));
            }
        }

        /// <summary>
        /// Create sets this inside the branch that already requires exactly one key, so there it is
        /// always true.
        /// </summary>
        bool _ValidNumberOfSourceElements;
        public bool ValidNumberOfSourceElements
        {
            get => _ValidNumberOfSourceElements;
            set
            {
                if (_ValidNumberOfSourceElements == value)
                    return;
                _ValidNumberOfSourceElements = value;
                OnPropertyChanged(nameof(ValidNumberOfSourceElements));
            }
        }
        /// <summary>
        /// These commands are wired in the constructor: keep-and-continue closes the window, delete
        /// maps the new property onto its match, and edit opens the mapping dialog.
        /// </summary>
        public ActionRelayCommand KeepAndContinueCommand { get; }
        public ActionRelayCommand DeleteNewPropertyCommand { get; }
        public ActionRelayCommand EditMappingCommand { get; }


        /// <summary>
        /// The setter notifies the two derived properties before MatchingProperties itself, so
        /// bindings re-read them from the new list.
        /// </summary>
        List<object> _MatchingProperties;
        public List<object> MatchingProperties
        {
            get => _MatchingProperties;
            set
            {
                if (Equals(_MatchingProperties, value))
                    return;
                _MatchingProperties = value;
                OnPropertyChanged(nameof(IsDuplicateToSingleProperty));
                OnPropertyChanged(nameof(MatchingSingleProperty));
                OnPropertyChanged(nameof(MatchingProperties));
            }
        }

        /// <summary>
        /// A null list gives false, because null compared with 1 is false. For example, two matches
        /// give false and one match gives true.
        /// </summary>
        public bool IsDuplicateToSingleProperty => MatchingProperties?.Count == 1 ? true : false;
        /// <summary>
        /// Returns the first match, or null when the list is empty or null. DeleteNewProperty uses
        /// it as the mapping target, so with several matches only the first is used.
        /// </summary>
        public object MatchingSingleProperty => MatchingProperties?.FirstOrDefault();


        /// <summary>
        /// The constructor copies this from PrimaryEntity.IsNewlyAddedItem.
        /// </summary>
        bool _IsPrimaryEntityNewlyAdded;
        public bool IsPrimaryEntityNewlyAdded
        {
            get => _IsPrimaryEntityNewlyAdded;
            set
            {
                if (_IsPrimaryEntityNewlyAdded == value)
                    return;
                _IsPrimaryEntityNewlyAdded = value;
                OnPropertyChanged(nameof(IsPrimaryEntityNewlyAdded));
            }
        }

        /// <summary>
        /// NewPropertyName derives from this property, so the setter raises a notification for it
        /// as well.
        /// </summary>
        IPropertyItem _PrimaryEntity;
        public IPropertyItem PrimaryEntity
        {
            get => _PrimaryEntity;
            set
            {
                if (Equals(_PrimaryEntity, value))
                    return;
                _PrimaryEntity = value;
                OnPropertyChanged(nameof(NewPropertyName));
                OnPropertyChanged(nameof(PrimaryEntity));
            }
        }

        /// <summary>
        /// Null when there is no primary entity or it has no UPI.
        /// </summary>
        public string NewPropertyName => PrimaryEntity?.UPI?.Name;

        /// <summary>
        /// The setter notifies the three caption properties, because all of them are computed from
        /// this value.
        /// </summary>
        PropertyType? _PropertyType;
        public PropertyType? PropertyType
        {
            get => _PropertyType;
            set
            {
                if (Equals(_PropertyType, value))
                    return;
                _PropertyType = value;
                OnPropertyChanged(nameof(PropertyCaption));
                OnPropertyChanged(nameof(PropertyCaption_lower));
                OnPropertyChanged(nameof(PropertyCaption_plural_lower));
                OnPropertyChanged(nameof(PropertyType));
            }
        }

        /// <summary>
        /// The singular caption. The lower-case form below is that caption lowered and trimmed, and
        /// the plural form is fetched separately with singular set to false.
        /// </summary>
        public string PropertyCaption => SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType, singular: true);
        public string PropertyCaption_lower => PropertyCaption?.ToLower()?.Trim();
        public string PropertyCaption_plural_lower => SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType, singular: false)?.ToLower()?.Trim();

        /// <summary>
        /// Returns null unless the storage holds exactly one intercepted document and that document
        /// yields exactly one property item with duplicates. Callers must therefore handle a null
        /// result as "no dialog".
        /// </summary>
        public static DuplicateInterceptorViewModel Create(SoapStorage storage, Autodesk.Revit.UI.UIApplication uiApp)
        {
            if (storage.InterceptedDocumentStorage.Count == 1)
            {
                // With a count of one, this is the same entry the loop visits. It is used only to
                // read the project cookie.
                var StorageToBeprocessed = storage.InterceptedDocumentStorage.FirstOrDefault();
                foreach (var item in storage.InterceptedDocumentStorage)
                {
                    var propContext = NewDocLoader.Explorer.PropertyExplorerContextFactory.Create_ForDuplicateDetection(item);
                    var projectGuid = MappingHelper.GetSoapDocumentCookie(StorageToBeprocessed.MainDocument);

                    // The synced-property update runs on the document before any items are read
                    // below.
                    var ws = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                    CloudProperties.CloudPropertyHelper.UpdateSyncedPropertiesPerSetting_withTran(item.MainDocument, ws, null, propContext.GuardianPropertyManager);

                    Dictionary<IPropertyItem, List<Object>> duplicateDictionary = new Dictionary<IPropertyItem, List<object>>();


                    // An item whose DuplicateElementIds is null is dropped, because null?.Count()
                    // > 0 evaluates to false.
                    var allItems = propContext.DocumentEntityManager.GetAllPropertyItems(true);
                    var duplicatedItems = allItems?.Where(x => x.DuplicateElementIds?.Count() > 0);
                    // Dictionary.Add throws if the same item object appears twice in the sequence.
                    duplicatedItems?.ToList()?.ForEach(x => duplicateDictionary.Add(x, x.GetDuplicateElementOrCategories()));

                    // When zero items, or two or more, have duplicates, control falls to the break
                    // and Create returns null.
                    if (duplicateDictionary != null && duplicateDictionary.Keys.Count == 1)
                    {
                        return new DuplicateInterceptorViewModel(propContext, duplicateDictionary, uiApp)
                        {
                            ProjectGuid = projectGuid,
                            ValidNumberOfSourceElements = duplicateDictionary?.Keys?.Count == 1
                        };
                    }
                    // Stops after the first document. Combined with the count check above, at most
                    // one document is ever examined.
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// The order of assignments matters. PrimaryEntity must be set before IsNewlyAddedItem is
        /// read, which throws on an empty dictionary, and Create only calls this with exactly one
        /// key.
        /// </summary>
        private DuplicateInterceptorViewModel(NewDocLoader.Explorer.PropertyExplorerContext context, Dictionary<IPropertyItem, List<Object>> duplicatePropertyDictionary, Autodesk.Revit.UI.UIApplication uiApp)
        {
            this.uiApp = uiApp;
            this.Context = context;

            this.duplicatePropertyDictionary = duplicatePropertyDictionary;

            // Flattens every match list into one. With the single key from Create, this is just
            // that key's list.
            this.MatchingProperties = duplicatePropertyDictionary.Values.SelectMany(x => x).ToList();
            this.PrimaryEntity = duplicatePropertyDictionary.Keys.FirstOrDefault();
            this.IsPrimaryEntityNewlyAdded = this.PrimaryEntity.IsNewlyAddedItem;

            this.Context.DocumentEntityManager.GetAllPropertyItems(true);
            // Reads the type from the same first key as PrimaryEntity, so the captions describe
            // the primary entity.
            this.PropertyType = duplicatePropertyDictionary.Keys.FirstOrDefault()?.PropertyType;

            KeepAndContinueCommand = new ActionRelayCommand(EditPropertySettingsInRevit);
            DeleteNewPropertyCommand = new ActionRelayCommand(DeleteNewProperty);
            EditMappingCommand = new ActionRelayCommand(EditMapping);
        }

        /// <summary>
        /// Keep-and-continue only closes the window and makes no mapping, so the new property stays
        /// in the document.
        /// </summary>
        private void EditPropertySettingsInRevit()
        {
            this.Close();
        }

        /// <summary>
        /// Each null-conditional step turns the call into a no-op when no window is attached.
        /// </summary>
        void Close()
        {
            this?.AssociatedWindow?.GetWindow()?.Close();
        }
        /// <summary>
        /// Hides rather than closes, so EditMapping can still pass AssociatedWindow to the mapping
        /// dialog and close it afterwards.
        /// </summary>
        void Hide()
        {
            this?.AssociatedWindow?.GetWindow()?.Hide();
        }

        /// <summary>
        /// Asks the base view model to refresh the binding named SelectedMatchingProperty whenever
        /// the selection changes.
        /// </summary>
        public void ProcessPropertySelectionChanged()
        {
            RefreshProperty("SelectedMatchingProperty");
        }

        /// <summary>
        /// Captures the primary entity, hides this dialog, and switches the shared guardian manager
        /// to one-time mapping before building the mapping view model with this window as its
        /// owner. DialogResult is checked right after that constructor returns. Only a true result
        /// runs ProcessEntityMapping, and the window closes in every case.
        /// </summary>
        void EditMapping()
        {
            IPropertyItem replacedProperty = PrimaryEntity;

            this.Hide();
            // This flag is set on the manager shared through Context, so it stays visible to later
            // users of that same manager.
            this.Context.GuardianPropertyManager.RestrictFunctionalityToOneTimeMapping = true;
            var propertyMappingVM = new MapNodeViewModel(Context, new List<IPropertyItem> { PrimaryEntity }, AssociatedWindow, true, false, null, true);

            if (propertyMappingVM.DialogResult)
            {
                this.ProcessEntityMapping(replacedProperty);
            }
            Close();
        }

        /// <summary>
        /// Maps the new primary entity onto the single match and then processes it. The mapping is
        /// skipped when EnsureIsValidItem does not return true, and the window closes either way.
        /// </summary>
        void DeleteNewProperty()
        {
            var newEntity = PrimaryEntity;
            // Wraps the matched object as a property identifier, using the new entity's property
            // type so that both sides of the mapping share one type.
            var oldEntity = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(MatchingSingleProperty, newEntity.PropertyType);

            if (newEntity != null)
            {
                if (newEntity.EnsureIsValidItem() == true)
                {
                    // Creates the mapping from the new entity to the old identifier through the
                    // shared guardian manager, with this window as owner.
                    newEntity.CreateMappingTo(Context.GuardianPropertyManager, oldEntity, true, true, AssociatedWindow?.GetWindow(), false, null);
                    this.ProcessEntityMapping(newEntity);
                }
            }
            Close();
        }
        /// <summary>
        /// Runs three steps in order on a one-item list: ensure usage data for the property,
        /// process project properties with the duplicate-detector options, then pass the invocation
        /// changesets to the analytics buffer. All three steps share the same list.
        /// </summary>
        void ProcessEntityMapping(IPropertyItem newEntity)
        {
            List<IPropertyItem> source = new List<IPropertyItem> { newEntity };

            var ctx = PropertyProcessingContextFactory.Create(this.Context);
            // Usage is ensured first, so the processing call below sees the element relations for
            // this property.
            ctx.DocumentEntityManager.EnsureUsageForGivenProperties(AssociatedWindow.GetWindow(), false, false, source, Context.ElementRelationStore, Context.DocumentEntityManager, Context.InvocationContext, Context.UISettings);

            // The options name the cleanup transaction group that the processing below runs under.
            var options = ProcessingOptions.Create_DuplicateDetector(InterceptedTransactionConfiguration.Soap_TransactionName_CleanupTranGroup);
            ctx.Process_ProjectProperties(options, Context.GuardianPropertyManager, source, false, AssociatedWindow.GetWindow(), true);

            // Feeds the changesets gathered during this invocation, together with the Revit
            // document and project id, to the analytics buffer.
            Analytics.AnalyticsBuffer.Instance.AssimilateGCChangeset(Context.InvocationContext.EventChangesetList, Context.DocumentEntityManager.DocumentWrapper.GetRevitDocument(), Context.DocumentEntityManager.ProjectGuid, source);
        }

        /// <summary>
        /// A deferred iterator, so nothing runs until the caller enumerates it. When pre-collected
        /// sets are given, each entity whose id appears in a list gets DuplicateElementIds set to
        /// the other ids of that list, and a later matching list overwrites an earlier one.
        /// Entities are yielded only if they also appear in elementForDuplicateRefresh and
        /// checkForAdditionalDuplicates is true. Without sets, all entities are yielded when the
        /// flag is true, and none when it is false.
        /// </summary>
        public static IEnumerable<IPropertyItem> GetEntityListExceptForExisting(IEnumerable<IPropertyItem> interseptedEntities, List<List<List<ElementId>>> preCollectedDucplicateSets, IEnumerable<int?> elementForDuplicateRefresh, bool checkForAdditionalDuplicates)
        {
            if (preCollectedDucplicateSets != null)
            {
                foreach (var entitiy in interseptedEntities)
                {
                    foreach (var preCollectedDucplicateSet in preCollectedDucplicateSets)
                    {
                        if (preCollectedDucplicateSet != null)
                        {
                            foreach (var preCollectedDucplicateList in preCollectedDucplicateSet)
                            {
                                if (preCollectedDucplicateList != null)
                                {
                                    // Ids are compared by their GetIdValue. For example, with the
                                    // list [10, 11, 12] and an entity id of 11,
                                    // DuplicateElementIds becomes [10, 12].
                                    if (preCollectedDucplicateList.FirstOrDefault(x => x?.GetIdValue() == entitiy?.GetElementOrCategoryId()?.GetIdValue()) != null)
                                    {
                                        var duplicateIds = preCollectedDucplicateList?.Except(new List<ElementId> { entitiy?.GetElementOrCategoryId() });
                                        // This assignment happens while the iterator walks past
                                        // the entity, so even entities that are never yielded get
                                        // their duplicate ids set, but only as far as the caller
                                        // enumerates.
                                        entitiy.DuplicateElementIds = duplicateIds?.Select<ElementId, IPropertyIdWrapper>(x => new ElementIdWrapper(x))?.ToList();
                                    }
                                }
                            }
                        }
                    }

                    // Null entries in the refresh list are compared as -1, and an entity with no
                    // id gives a null value that matches nothing. For example, with the entity 11
                    // above and the refresh list [11], the entity is yielded, while [12] skips it.
                    if (elementForDuplicateRefresh != null && checkForAdditionalDuplicates && elementForDuplicateRefresh.Any(x => (x ?? -1) == entitiy.GetElementOrCategoryId()?.GetIdValue()))
                    {
                        yield return entitiy;
                    }
                }
            }
            else if (checkForAdditionalDuplicates)
            {
                foreach (var entitiy in interseptedEntities)
                {
                    yield return entitiy;
                }
            }
        }
        /// <summary>
        /// A non-null subset replaces the full list, even when it is empty, so an empty subset
        /// scans nothing of that type. When no subset is given upstream, the Where call yields null
        /// and the full list is used.
        /// </summary>
        private static IEnumerable<IPropertyItem> GetPropertyCollectionForDuplicateScan(IEnumerable<IPropertyItem> propertyItems, IEnumerable<IPropertyItem> singlePropertyDuplicateScan)
        {
            if (singlePropertyDuplicateScan != null)
                return singlePropertyDuplicateScan;
            else return propertyItems;
        }
        /// <summary>
        /// Scans subcategories, line styles, fill patterns, system families, external family types
        /// and families, materials, line patterns, view filters, load classifications and view
        /// templates, in that order. Before each step, a cancellation request returns the partial
        /// result. A false answer from continueScanningCheckFunc skips only that step. When two
        /// steps report the same key, the first one wins.
        /// </summary>
        public static Dictionary<IPropertyItem, List<object>> CollectDuplicateMatchesAllPropertyTypes(
            Document mainDocument,
            DocumentEntityManagerBase documentEntityManager,
            NewDocLoader.Explorer.PropertyExplorerUISettings uiSettings = null,
            List<List<List<ElementId>>> preCollectedDucplicateSets = null,
            IEnumerable<int?> elementForDuplicateRefresh = null,
            bool checkForAdditionalDuplicates = true,
            List<PropertyType> forProperties = null,
            Func<double, bool?> continueScanningCheckFunc = null,
            IEnumerable<IPropertyItem> forSubsetOfProperties = null,
            bool? forFamilyDuplicateDetection_nullForBoth = null)
        {
            // Accumulates all matches, and is returned as it stands whenever cancellation stops
            // the scan early.
            Dictionary<IPropertyItem, List<Object>> duplicateDictionary = new Dictionary<IPropertyItem, List<Object>>();

            // This holds external family types (IsFamilySymbol true) and is
            // scanned in the family step. Subcategories go through the subcategories list below.
            var externalFamilyTypes = GetPropertyCollectionForDuplicateScan(documentEntityManager.ExternalFamilies_InScope_OnlyTypes_WherePresentInVisualTree(documentEntityManager.Context?.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.ExternalFamily && x.UPI != null && x.UPI.IsFamilySymbol == true));
            // Entries that are families rather than family types. Their count takes no part in the
            // progress totals below.
            var externalFamilies = GetPropertyCollectionForDuplicateScan(documentEntityManager.ExternalFamilies_InScope_OnlyFamilies, forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.ExternalFamily && x.UPI != null && x.UPI.IsFamilySymbol == false));

            // Each group is either the in-scope items present in the visual tree or the subset of
            // that property type, as chosen by GetPropertyCollectionForDuplicateScan.
            var fillPatterns = GetPropertyCollectionForDuplicateScan(documentEntityManager.FillPatterns_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.FillPattern));
            var linePatterns = GetPropertyCollectionForDuplicateScan(documentEntityManager.LinePatterns_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.LinePattern));
            var lineStyles = GetPropertyCollectionForDuplicateScan(documentEntityManager.LineStyle_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.LineStyle));
            var materials = GetPropertyCollectionForDuplicateScan(documentEntityManager.Material_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.Material));
            var subcategories = GetPropertyCollectionForDuplicateScan(documentEntityManager.Subcategory_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.Subcategory));
            var systemFamilies = GetPropertyCollectionForDuplicateScan(documentEntityManager.SystemFamilies_InScope_WherePresentInVisualTree(documentEntityManager.Context?.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.SystemFamily));
            var viewFilters = GetPropertyCollectionForDuplicateScan(documentEntityManager.ViewFilter_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.ViewFilter));
            var viewTemplates = GetPropertyCollectionForDuplicateScan(documentEntityManager.ViewTemplate_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.ViewTemplate));
            var loadClassications = GetPropertyCollectionForDuplicateScan(documentEntityManager.LoadClassification_InScope_WherePresentInVisualTree(documentEntityManager.Context.GuardianPropertyManager), forSubsetOfProperties?.Where(x => x.PropertyType == MelreNix.Model.PropertyType.LoadClassification));


            // Count() enumerates each collection. The step guards below enumerate them again.
            int externalFamilyTypesCount = externalFamilyTypes != null ? externalFamilyTypes.Count() : 0;
            int fillPatternsCount = fillPatterns != null ? fillPatterns.Count() : 0;
            int linePatternsCount = linePatterns != null ? linePatterns.Count() : 0;
            int lineStylesCount = lineStyles != null ? lineStyles.Count() : 0;
            int materialsCount = materials != null ? materials.Count() : 0;
            int subcategoriesCount = subcategories != null ? subcategories.Count() : 0;
            int systemFamiliesCount = systemFamilies != null ? systemFamilies.Count() : 0;
            int viewFiltersCount = viewFilters != null ? viewFilters.Count() : 0;
            int viewTemplatesCount = viewTemplates != null ? viewTemplates.Count() : 0;
            int loadClassificationsCount = loadClassications != null ? loadClassications.Count() : 0;

            // The sum of the counts of every step already passed, used as the progress offset for
            // the step that is running.
            double runningDoneCount = 0;
            int totalPropertyCount = externalFamilyTypesCount + fillPatternsCount + linePatternsCount
                + lineStylesCount + materialsCount + subcategoriesCount + systemFamiliesCount + viewFiltersCount
                + viewTemplatesCount + loadClassificationsCount;

            // Turns a counter inside a step into a fraction of the whole scan. For example, with
            // 20 subcategories, 30 line styles and a total of 100, a line-style counter of 5 gives
            // (20 + 5) / 100 = 0.25.
            Func<double, bool?> AdaptedProgressCheckFunc = (propCounter) => continueScanningCheckFunc?.Invoke((runningDoneCount + (double)propCounter) / totalPropertyCount);

            var currentWorkingTitle = Resources.DetectingDuplicates_Caption;
            
            // Numbers the progress sub-steps, starting at 1. It advances only when a step actually
            // reports progress.
            int propertyProcessedCounter = 1;

            // Starts the progress display at 0 of 9. The final call below sets 9 of 9.
            uiSettings?.SetProgress(null, currentWorkingTitle, 0, 9, string.Empty, 0, 100);

            // either of those take too long, so they need to be able to interrupt the check process

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            // A null result, meaning no callback was supplied, counts as continue, because only an
            // explicit false skips the step.
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.Subcategory, true) && subcategories != null && subcategories.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_Subcategories, null, null);
                    AddToDictionary(duplicateDictionary, SoapSubcategoriesGroupItem.FindMatchingDuplicateSubCategories(mainDocument, documentEntityManager, GetEntityListExceptForExisting(subcategories, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), uiSettings, AdaptedProgressCheckFunc));
                }
            }
            // The count is added whether the step ran or was skipped, so later offsets stay
            // aligned with the fixed order.
            runningDoneCount += (double)subcategoriesCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.LineStyle, true) && lineStyles != null && lineStyles.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_LineStyles, null, null);
                    // Line styles go through the same subcategory matcher as subcategories.
                    AddToDictionary(duplicateDictionary, SoapSubcategoriesGroupItem.FindMatchingDuplicateSubCategories(mainDocument, documentEntityManager, GetEntityListExceptForExisting(lineStyles, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), uiSettings, AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)lineStylesCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.FillPattern, true) && fillPatterns != null && fillPatterns.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_FillPatterns, null, null);
                    AddToDictionary(duplicateDictionary, SoapFillPatternsGroupItem.FindMatchingDuplicateFillPatterns(mainDocument, documentEntityManager, GetEntityListExceptForExisting(fillPatterns, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)fillPatternsCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.SystemFamily, true) && systemFamilies != null && systemFamilies.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_SystemFamilyTypes, null, null);
                    AddToDictionary(duplicateDictionary, SoapSystemFamilyTypesGroupItem.FindMatchingDuplicateSystemTypes(mainDocument, documentEntityManager, GetEntityListExceptForExisting(systemFamilies, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)systemFamiliesCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                // This step has no emptiness check on the group as a whole. Each of its two
                // sub-lists is checked separately below.
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.ExternalFamily, true))
                {
                    bool doTypes, doFamilies;
                    // A null value scans both lists, true scans families only, and false scans
                    // family types only.
                    if (forFamilyDuplicateDetection_nullForBoth == null)
                    {
                        doTypes = doFamilies = true;
                    }
                    else
                    {
                        doFamilies = forFamilyDuplicateDetection_nullForBoth.Value;
                        doTypes = !doFamilies;
                    }

                    if (externalFamilyTypes != null && externalFamilyTypes.Count() > 0)
                    {
                        if (doTypes)
                        {
                            // With a double progress bar the shared sub-step counter advances.
                            // Otherwise the title is replaced and the counter stays unchanged.
                            if (uiSettings?.ProgressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                                uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_FamilyTypes, null, null);
                            else
                                uiSettings?.SetProgress(null, "Family Types", 0, 0, null, null, null);
                            AddToDictionary(duplicateDictionary, SoapExternalFamiliesGroupItem.FindMatchingDuplicateExternalTypes(mainDocument, documentEntityManager, GetEntityListExceptForExisting(externalFamilyTypes, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                        }
                    }
                    if (externalFamilies != null && externalFamilies.Count() > 0)
                    {
                        if (doFamilies)
                        {
                            if (uiSettings?.ProgressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                                uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, "Families", null, null);
                            else
                                uiSettings?.SetProgress(null, "Families", 0, 0, null, null, null);

                            AddToDictionary(duplicateDictionary, SoapExternalFamiliesGroupItem.FindMatchingDuplicateExternalFamilies(mainDocument, documentEntityManager, GetEntityListExceptForExisting(externalFamilies, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                        }
                    }
                }
            }
            // Only the family-type count advances the offset, which matches totalPropertyCount,
            // since that total also leaves out the families list.
            runningDoneCount += (double)externalFamilyTypesCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.Material, true) && materials != null && materials.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_Materials, null, null);
                    AddToDictionary(duplicateDictionary, SoapMaterialsGroupItem.FindMatchingDuplicateMaterials(mainDocument, documentEntityManager, GetEntityListExceptForExisting(materials, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), false, progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)materialsCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.LinePattern, true) && linePatterns != null && linePatterns.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_LinePatterns, null, null);
                    AddToDictionary(duplicateDictionary, SoapLinePatternsGroupItem.FindMatchingDuplicateLinePatterns(mainDocument, documentEntityManager, GetEntityListExceptForExisting(linePatterns, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)linePatternsCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.ViewFilter, true) && viewFilters != null &&  viewFilters.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_ViewFilters, null, null);
                    AddToDictionary(duplicateDictionary, SoapViewFilterGroupItem.FindMatchingDuplicateViewFilter(mainDocument, documentEntityManager, GetEntityListExceptForExisting(viewFilters, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), false, progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)viewFiltersCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.LoadClassification, true) && loadClassications != null && loadClassications.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, "Load Classifications", null, null);
                    AddToDictionary(duplicateDictionary, SoapLoadClassificationGroupItem.FindMatchingDuplicateLoadClassification(mainDocument, documentEntityManager, GetEntityListExceptForExisting(loadClassications, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), false, progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)loadClassificationsCount;

            if (uiSettings?.IsActiveAndCancellationRequested == true) return duplicateDictionary;
            if (continueScanningCheckFunc?.Invoke(runningDoneCount) != false)
            {
                if (ListUtils.IsPresent(forProperties, MelreNix.Model.PropertyType.ViewTemplate, true) && viewTemplates != null && viewTemplates.Count() > 0)
                {
                    uiSettings?.SetProgress(null, currentWorkingTitle, propertyProcessedCounter++, null, Resources.ContentLoader_View_ViewTemplates, null, null);
                    AddToDictionary(duplicateDictionary, SoapViewTemplateGroupItem.FindMatchingDuplicateViewTemplate(mainDocument, documentEntityManager, GetEntityListExceptForExisting(viewTemplates, preCollectedDucplicateSets, elementForDuplicateRefresh, checkForAdditionalDuplicates), progressHelper: uiSettings?.ProgressHelper, continueScanningCheckFunc: AdaptedProgressCheckFunc));
                }
            }
            runningDoneCount += (double)viewTemplatesCount;

            // Reports completion as 9 of 9, no matter how many steps actually ran.
            uiSettings?.SetProgress(null, currentWorkingTitle, 9, 9, string.Empty, 0, 100);

            return duplicateDictionary;
        }

        /// <summary>
        /// Merges the entries of one dictionary into the other. A key already present keeps its
        /// first list, so a later step cannot replace it. A null argument on either side makes the
        /// call do nothing.
        /// </summary>
        static void AddToDictionary(Dictionary<IPropertyItem, List<Object>> mainDictionary, Dictionary<IPropertyItem, List<Object>> dictionaryTobeAdded)
        {
            if (mainDictionary != null && dictionaryTobeAdded != null)
                foreach (var item in dictionaryTobeAdded)
                {
                    if (!mainDictionary.ContainsKey(item.Key))
                        mainDictionary.Add(item.Key, item.Value);
                }
        }
    }
}
