/*
 * Carries out user actions on cloud property items in a property explorer: search filtering,
 * rename, delete, unit changes, change history, download to the project, and loading new cloud
 * records into the document entity manager. Each instance holds a PropertyExplorerContext, a sync
 * data provider and a window provider, and every dialog it opens is owned by that window. Rename
 * and delete share one pattern: a pre-check step that sets values and may prompt the user, then
 * ProcessingOptions.Create_Sync and Process_CloudProperties, with the returned changesets appended
 * to the shared CloudChangeset list. The static loaders merge newly fetched CloudProperty records
 * into a CloudDocument and the entity bag, then queue counter and sync-item updates on a
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows;
using MelreNix.Model;
using Soap;
using Soap.MVVM;
using Soap.Utils;
using Soap.CloudProperties;
using Microsoft.ApplicationInsights.DataContracts;
using Newtonsoft.Json;
using Soap.ClientModel;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models.Enums;
using Soap.GuardianPropertyContract;
using Soap.NewDocLoader.Explorer;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.NewDocLoader.Processor;
using Soap.Models;
using Soap.Mapping;
using Autodesk.Windows;
using Soap.GuardianProperties;
using Soap.ClientModel.SystemFamilyKinds;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Windows.Controls;
using System.Windows.Documents;
using Soap.CloudProperties.Models;
using Soap.GuardianProperties.TaskDialogs;
using Soap.LoadIntersepter.Rename;

namespace Soap.CloudProperties.Models
{
    /// <summary>
    /// Instance methods read Context, SyncDataProvider and AssociatedView set once in the
    /// constructor; the static methods take the same collaborators as parameters and can be used
    /// without an instance.
    /// </summary>
    public class CloudPropertyOperations
    {
        #region Private Properties
        public const int FIRST_PAGE_SIZE = 20;
        public const int PAGE_SIZE = 10;
        public const int FETCH_THRESHOLD = 5;
        /// <summary>
        /// Supplies DocumentEntityManager, ElementRelationStore, InvocationContext, UISettings and
        /// GuardianPropertyManager to the rename, delete and load paths; it is dereferenced without
        /// null checks in ProcessToRenamePropertyItem and EnsureNewCloudPropertiesInDocLoader.
        /// </summary>
        private PropertyExplorerContext Context { get; set; }
        /// <summary>
        /// May be null: rename skips the sync refresh, and EnsureNewCloudPropertiesInDocLoader
        /// instead marks new items as IsSyncablePopulated directly.
        /// </summary>
        private ISyncDataProvider SyncDataProvider { get; set; }

        /// <summary>
        /// Source of the owner window for every dialog and cloud call made here; most call sites
        /// use GetWindow() without a null check, so this is expected to be set.
        /// </summary>
        private IAssociatedWindow AssociatedView { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Accumulates changesets from completed renames and deletes, so a caller can read every
        /// cloud change made through this instance.
        /// </summary>
        public List<CloudPropertyChangesetV2> CloudChangeset { get; set; }
        public bool HasGenericPatterns { get; set; } = false;
        public bool HasMetricPatterns { get; set; } = false;
        public bool HasImperialPatterns { get; set; } = false;
        public CloudPropertyOperations(PropertyExplorerContext context, 
                                    ISyncDataProvider syncDataProvider, 
                                    List<CloudPropertyChangesetV2> cloudChangeset, 
                                    IAssociatedWindow associatedWindow)
        {
            // A null changeset list becomes an empty one, so CloudChangeset starts non-null and
            // AddRange after a rename works without a check.
            cloudChangeset = cloudChangeset ?? new List<CloudPropertyChangesetV2>();

            Context = context;
            SyncDataProvider = syncDataProvider;
            CloudChangeset = cloudChangeset;
            AssociatedView = associatedWindow;
        }

        /// <summary>
        /// The sync task is started and not awaited, so this method returns before the sync
        /// finishes; a null item does nothing.
        /// </summary>
        public void CloudPropertyItemSyncAction(IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                propertyItem.SyncPropertyAsync(Context, null,
                                                    SyncDataProvider, AssociatedView.GetWindow(), true, null).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// The phrase is lowercased once, and each item's SearchInIPropertyItems does the matching.
        /// A null or blank phrase (for example "   ") returns the input sequence itself, not a
        /// copy. A null item list with a non-blank phrase returns an empty collection. For example,
        /// with the phrase "Wall", "wall" is passed to every item.
        /// </summary>
        public IEnumerable<IPropertyItem> SearchPropertyFilter(IEnumerable<IPropertyItem> propertyItems, string searchPhrase)
        {
            var loweredSearchPhrase = searchPhrase?.ToLower();
            if (string.IsNullOrWhiteSpace(loweredSearchPhrase))
                return propertyItems;

            // The matches go into a new ObservableCollection, so a filtered result can be bound
            // directly and is separate from the input.
            var res = new ObservableCollection<IPropertyItem>();
            if (propertyItems is null)
                return res;


            foreach (var item in propertyItems)
            {
                if (item.SearchInIPropertyItems(loweredSearchPhrase))
                    res.Add(item);
            }
            return res;
        }

        /// <summary>
        /// Works only when exactly one item is selected; a null list, an empty list, several items,
        /// or an item with an empty Name all return false without showing a dialog.
        /// </summary>
        public bool RenameCloudPropertyItem(List<IPropertyItem> selectedPropertyItems, List<IPropertyItem> allPropertyItems)
        {
            bool res = false;
                if (selectedPropertyItems?.Count == 1)
                {
                    var firstSelectedItem = selectedPropertyItems.FirstOrDefault();
                    if (string.IsNullOrEmpty(firstSelectedItem.Name))
                    {
                        return res;
                    }

                    // The original name comes from the cloud property's
                    // PropertyBasicInfo.PropertyName, not from the item's displayed Name.
                    var propertyItem = firstSelectedItem?.GetCloudProperty();
                    var selectedPropertyItemOrgName = propertyItem.PropertyBasicInfo.PropertyName;
                    // The one-time-mapping option is offered only when mapping is not read-only
                    // and the mapping configs are not locked for the current project admin; for
                    // example, Readonly mode makes this false.
                    var createOneTimeMapping = !(Context?.InvocationContext?.InteractionMode_Mapping == GuardianInteractionMode.Readonly
                                                        || Context?.GuardianPropertyManager?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() == true);
                    // DialogResult and NewName are read right after construction, so the view
                    // model is expected to have finished its user interaction by the time the
                    // constructor returns.
                    var entityRenameViewModel = new RenameViewModel(firstSelectedItem, selectedPropertyItemOrgName, createOneTimeMapping, AssociatedView?.GetWindow(), true);

                    var newName = entityRenameViewModel.NewName;
                    // An unchecked "create saved mapping" choice means the rename is applied as a
                    // one-time mapping.
                    var oneTimeMapping = !entityRenameViewModel.CreateSavedMapping;
                    // Cancelling, or entering a blank or whitespace name, leaves everything
                    // unchanged and returns false.
                    if (entityRenameViewModel.DialogResult && !string.IsNullOrWhiteSpace(newName) && firstSelectedItem != null)
                    {
                        IList<CloudPropertyChangesetV2> cloudPropertyChangesetList;
                        // On success this also appends the resulting changesets to CloudChangeset,
                        // so they are not added again in this method.
                        bool isDone = ProcessToRenamePropertyItem(firstSelectedItem,
                                                                                    selectedPropertyItemOrgName,
                                                                                    newName,
                                                                                    oneTimeMapping,
                                                                                    out cloudPropertyChangesetList, AssociatedView.GetWindow());
                        if (isDone)
                        {
                            // The item is treated as renamed in place only when some returned
                            // change record refers to this property's CloudPropertyGuid with
                            // ChangeType equal to 2; otherwise the else branch drops the item from
                            // the full list.
                            if (cloudPropertyChangesetList is not null &&
                                    cloudPropertyChangesetList.Any(x => x.ChangeRecords?.Any(c => c.PI?.CloudPropertyGuid == propertyItem.CloudPropertyGuid &&
                                                                                                                                c.ChangeType == 2) == true))
                            {
                                // Sync items for the renamed selection are rebuilt through the
                                // provider; the true flag is passed through unchanged.
                                SyncDataProvider?.PopulateSyncItems(selectedPropertyItems, true);

                                // Only CloudEntity instances get their caption refreshed; other
                                // item types are skipped by the as-cast.
                                selectedPropertyItems.ForEach(entity =>
                                { (entity as CloudEntity)?.RefreshCaption(); });

                                // Raises change notifications for Name and Caption so bound views
                                // show the new name; every selected item must implement
                                // IPropertyBaseItem, because the direct cast throws otherwise.
                                selectedPropertyItems.ForEach(property =>
                                { ((IPropertyBaseItem)property).RefreshProperty(nameof(IPropertyItem.Name));
                                  ((IPropertyBaseItem)property).RefreshProperty(nameof(IPropertyItem.Caption)); });


                                // The last-modified date and author are taken from the changesets
                                // this rename produced.
                                if (cloudPropertyChangesetList is not null && cloudPropertyChangesetList.Any())
                                {
                                    (firstSelectedItem as CloudEntity)?.UpdateLastModifiedDateAndByFromChangesets(cloudPropertyChangesetList.Select(x => x as IChangeset).ToList());
                                }
                            }
                            else if (allPropertyItems != null && allPropertyItems.Contains(firstSelectedItem))
                            {
                                // Without a matching change record, the selected item is removed
                                // from the caller's full list.
                                allPropertyItems.Remove(firstSelectedItem);
                            }

                            // Any cached element changesets on the item are cleared after a
                            // completed rename; the direct cast requires the item to implement
                            // IHistoryItem.
                            if (((IHistoryItem)firstSelectedItem).ElementChangesets?.Count > 0)
                            {
                                ((IHistoryItem)firstSelectedItem).SetElementChangesets(null);
                            }

                            // Set only on the isDone path, so res is true only when the rename was
                            // processed.
                            res = isDone;
                        }
                    }
                }
            return res;
        }

        /// <summary>
        /// Runs a single-item rename as a batch in three steps:
        /// SyncBehaviorBase.Entity_SetRenameValues decides whether to proceed and whether mapping
        /// changes need review, an optional review dialog can cancel, and then
        /// Process_CloudProperties sends the change. The out list stays null unless processing ran.
        /// </summary>
        private bool ProcessToRenamePropertyItem(IPropertyItem entityToRename,
                                                        string selectedElementName,
                                                        string newName,
                                                        bool createOneTimeMapping,
                                                        out IList<CloudPropertyChangesetV2> cloudPropertyChangesetList,
                                                        Window ownerWindow)
        {
            string processName = "Guardian Properties";
            bool replaceInBatch = false;
            bool requiresMapping = false;
            cloudPropertyChangesetList = null;
            // A false result here ends the rename before any processing; requiresMapping is only
            // meaningful when this returns true.
            replaceInBatch = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.Entity_SetRenameValues(newName,
                                                                                                                    createOneTimeMapping,
                                                                                                                    Context.DocumentEntityManager.DocumentWrapper,
                                                                                                                    entityToRename,
                                                                                                                    AssociatedView.GetWindow(),
                                                                                                                    false,
                                                                                                                    out requiresMapping,
                                                                                                                    Context.ElementRelationStore,
                                                                                                                    Context.DocumentEntityManager,
                                                                                                                    Context.InvocationContext,
                                                                                                                    Context.UISettings,
                                                                                                                    Context.GuardianPropertyManager);
            if (replaceInBatch)
            {
                // The sync processing options are labelled with processName.
                var processingOptions = ProcessingOptions.Create_Sync(processName);

                // When the rename affects mappings, the user sees a review of the changes, and
                // declining sets replaceInBatch to false, so nothing is processed.
                if (requiresMapping)
                {
                    bool hasUserConfirmedMappingStandpoint = false;
                    replaceInBatch = StandardPropertyExplorerBehavior.PresentReviewChanges(Context,
                                                                            ownerWindow,
                                                                            out hasUserConfirmedMappingStandpoint,
                                                                            processingOptions,
                                                                            ListUtils.New<IPropertyItem>(entityToRename));
                }
                if (replaceInBatch)
                {
                    // Processes only the renamed entity; the result is cast directly to
                    // ProcessingResult, so another result type would throw here.
                    var processingResult = (ProcessingResult)PropertyProcessingContextFactory
                                                                        .Create(Context).Process_CloudProperties(processingOptions,
                                                                                                    Context.GuardianPropertyManager,
                                                                                                    ListUtils.New(entityToRename),
                                                                                                    ownerWindow: AssociatedView.GetWindow());

                    cloudPropertyChangesetList = processingResult?.CloudChangesets;

                    // The item's element history is built from the non-null returned changesets;
                    // the list passed may be null when processing returned none.
                    entityToRename.AcquireElementHistoryFromChangesetList(cloudPropertyChangesetList?.WhereNN()?.Select(x => x as IChangeset)?.ToList());
                    if (cloudPropertyChangesetList?.Any() == true)
                    {
                        // Changesets are recorded here for the rename path, whereas the delete
                        // path records them in DeleteCloudPropertyItem.
                        CloudChangeset.AddRange(cloudPropertyChangesetList);
                    }
                }
            }
            // Returns false if either the pre-check or the review dialog stopped the rename, and
            // true once processing ran, whatever it returned.
            return replaceInBatch;
        }

        /// <summary>
        /// First has DocumentEntityManager compute usage for the given properties, then shows a
        /// modal dialog listing those with a usage count above zero. Returns true only when that
        /// dialog was shown. For example, three items with counts 0, 2 and 0 open the dialog with
        /// one item and return true; all zeros return false and show nothing.
        /// </summary>
        public static bool CheckPropertyUsage(IEnumerable<IPropertyItem> propertyItems, PropertyExplorerContext context, Window ownerWindow)
        {
            context.DocumentEntityManager.EnsureUsageForGivenProperties(ownerWindow,
                                                false,
                                                false,
                                                propertyItems,
                                                context.ElementRelationStore,
                                                context.DocumentEntityManager,
                                                context.InvocationContext,
                                                context.UISettings);

            // This is a deferred query over propertyItems, so the input is enumerated again by Any
            // and by the view model; it should be a sequence that can be enumerated more than
            // once.
            var entitiesHavingUsage = propertyItems.Where(x => x.PropertyUsageCount > 0);
            if (entitiesHavingUsage.Any())
            {
                PropertyUsageViewModel propertyUsageViewModel = new PropertyUsageViewModel(context, entitiesHavingUsage);
                // The usage window is created with a null owner, so it gets no owner window from
                // this code.
                PropertyUsageView propertyUsageView = new PropertyUsageView(null);
                propertyUsageViewModel.AssociatedWindow = propertyUsageView;
                propertyUsageView.DataContext = propertyUsageViewModel;
                propertyUsageView.ShowDialog();
                return true;
            }
            return false;
        }

        //Delete Cloud Property
        public bool DeleteCloudPropertyItem(List<IPropertyItem> selectedPropertyItems, List<IPropertyItem> allPropertyItems)
        {
            // A null or empty selection returns false without any prompt or processing.
            bool res = false;
            if (selectedPropertyItems != null && selectedPropertyItems.Any())
            {
                // Prompts and processes the deletion in one call; the changesets come back through
                // the out parameter.
                res = ProcessToDeletePropertyItem(selectedPropertyItems, out IList<CloudPropertyChangesetV2> cloudPropertyChangesetList);
                if (res)
                {
                    // Only after a confirmed, processed deletion are the items removed from the
                    // caller's full list.
                    selectedPropertyItems?.ForEach(x =>
                    {
                        allPropertyItems?.Remove(x);
                    });
                    if (cloudPropertyChangesetList != null && cloudPropertyChangesetList.Any())
                    {
                        // Changesets from deletions are appended here, unlike renames, which
                        // append inside ProcessToRenamePropertyItem.
                        CloudChangeset?.AddRange(cloudPropertyChangesetList);
                    }
                }
            }
            return res;
        }

        private bool ProcessToDeletePropertyItem(IEnumerable<IPropertyItem> propertyItem, out IList<CloudPropertyChangesetV2> cloudPropertyChangesetList)
        {
            // Forwards to DeleteEntity with this instance's Context and AssociatedView.
            return DeleteEntity(propertyItem, Context, AssociatedView, out cloudPropertyChangesetList);
        }

        private bool DeleteEntity(IEnumerable<IPropertyItem> entitiesToDelete, PropertyExplorerContext context, IAssociatedWindow associatedWindow, out IList<CloudPropertyChangesetV2> cloudPropertyChangesetList)
        {
            string processName = "Guardian Properties";
            // Shows the mapping-permanency and transitive-effect prompts; false means the user
            // aborted, nothing is processed and the out list is null.
            var removalSuccess = Entity_SetRemovalValues(entitiesToDelete, context, associatedWindow);

            if (removalSuccess)
            {
                var processingOptions = ProcessingOptions.Create_Sync(processName);

                // All entities to delete are processed together in one sync batch.
                var processingResult = (ProcessingResult)PropertyProcessingContextFactory
                                                                    .Create(context).Process_CloudProperties(processingOptions,
                                                                                                context.GuardianPropertyManager, entitiesToDelete,
                                                                                                    ownerWindow: associatedWindow.GetWindow());

                cloudPropertyChangesetList = processingResult?.CloudChangesets;
                // Returns true once processing ran, even if the result or its changeset list is
                // null.
                return removalSuccess;
            }
            cloudPropertyChangesetList = null;
            return removalSuccess;
        }

        /// <summary>
        /// Decides whether a removal may proceed. It previews propagation from the first item, asks
        /// how mappings should be handled (Abort stops here), then asks the user to accept any
        /// transitive effect. Returns true only when both prompts allow it.
        /// </summary>
        public static bool Entity_SetRemovalValues(IEnumerable<IPropertyItem> entityList, PropertyExplorerContext context, IAssociatedWindow associatedWindow)
        {
            var selectedPropertyItems = new List<IPropertyBaseItem>();
            selectedPropertyItems.AddRange(entityList);

            // Propagation is previewed through the first item, cast to IMappableItem, for the
            // whole list; only IPropertyItem results are kept.
            var propagatedItems = ((IMappableItem)entityList?.FirstOrDefault())?.PreviewPropagate(entityList, null)?.OfType<IPropertyItem>();

            selectedPropertyItems.AddRange(propagatedItems);

            // isMapping is false, so the permanency check is made for a removal rather than a
            // mapping change.
            var mappingActionChoice = MappingHelper.CheckForMappingPermanency(isMapping: false, entityList.Select(x => x as IPropertyBaseItem).ToList(),
                                                                        context.InvocationContext.InteractionMode_Mapping,
                                                                        associatedWindow?.GetWindow(), context.GuardianPropertyManager,
                                                                        isFamilyManager: false);

            if (mappingActionChoice != MappingActionChoice.Abort)
            {
                // The Proceed_AsOneTime choice makes the later confirmation treat the change as a
                // one-time mapping.
                var isOneTimeMapping = mappingActionChoice == MappingActionChoice.Proceed_AsOneTime;
                var styleKind = entityList?.FirstOrDefault() as IPropertyBaseItem;
                // The category kind depends only on the first item: a SharedParameter gives
                // SystemFamilyKind.Text, and any other type gives SystemFamilyKind.Dimension.
                var isSharedParameter = styleKind?.PropertyType == PropertyType.SharedParameter;
                var currentSharedParameterKind = isSharedParameter ? (int)SystemFamilyKind.Text : (int)SystemFamilyKind.Dimension;

                // Items found by propagation are passed as ignoreThisItems, so they are left out
                // of the transitive-effect check; declining returns false.
                if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(context.GuardianPropertyManager,
                                                                                    ignoreThisItems: propagatedItems?.ToList(),
                                                                                    allowThisProperty: null,
                                                                                    createOneTimeMapping: isOneTimeMapping,
                                                                                    categoryKind: currentSharedParameterKind,
                                                                                    associatedWindow?.GetWindow(),
                                                                                    ignoreExceedingChildren: false,
                                                                                    topLevelItems: null, ignoreForSetMapping: false))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the user for a unit and applies it. The current distinct units of the affected
        /// items are shown in the dialog, and each item whose unit string differs from the chosen
        /// one is updated and uploaded.
        /// </summary>
        public void UnitActionForCloudPropertyItem(object param,
                                                        PropertyType propertyType,
                                                        List<IPropertyItem> selectedPropertyItems)
        {

            //Need to set unit to selected patterns
            var propertyItem = param as IPropertyItem;
            // Applies to the clicked item alone, unless it is part of a multi-selection; for
            // example, with three selected items that include it, all three are changed, while
            // clicking an item outside the selection changes only that item.
            var paramList = ListUtils.New(param as IPropertyItem);
            if (selectedPropertyItems?.Count > 1 && selectedPropertyItems.Contains(propertyItem))
            {
                paramList = selectedPropertyItems;
            }

            if (paramList?.Any() == true)
            {

                List<string> units = new List<string>();
                // Only line patterns, fill patterns and system families supply current units; for
                // any other type, including LineStyle, the dialog gets an empty list.
                if (propertyType == PropertyType.LinePattern)
                {
                    units = paramList.Select(x => x.GuardianPropertyRepresentation.LinePatternDetails.Unit).Distinct().ToList();
                }
                else if (propertyType == PropertyType.FillPattern)
                {
                    units = paramList.Select(x => x.GuardianPropertyRepresentation.FillPatternDetails.Unit).Distinct().ToList();
                }
                else if (propertyType == PropertyType.SystemFamily)
                {
                    // The stored display unit system is cast to PropertyUnit and shown by name; a
                    // missing value becomes an empty string.
                    units = paramList.Select(x => ((PropertyUnit?)x.GuardianPropertyRepresentation.GuardianDisplayUnitSystem)?.ToString() ?? String.Empty).Distinct().ToList();

                }


                // A null result means the dialog was dismissed, and every item is left unchanged.
                PropertyUnit? patternUnit = Soap.GuardianProperties.TaskDialogs.UnitActionDialog.ShowUnitActionDialog(this.AssociatedView.GetWindow(), units);

                if (patternUnit.HasValue)
                {
                    // Dispatcher.CurrentDispatcher belongs to the calling thread, so Invoke runs
                    // the body synchronously on that thread before the method returns.
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        /*
                        Find all cloud properites , which are having different unit with one what user applying then only call api.
                        */
                        var unit = RevitUtils.GetPropertyUnit(patternUnit.Value);
                        foreach (var item in paramList)
                        {
                            // Types not listed in the switch keep an empty old unit, so they are
                            // compared with the new unit string as empty.
                            string oldUnit = string.Empty;
                            //update IPropertyItem value 
                            var cloudProperty = item.GetCloudProperty();
                            switch (propertyType)
                            {
                                case PropertyType.FillPattern:
                                    oldUnit = cloudProperty.FillPatternDetails.Unit;
                                    break;
                                case PropertyType.LinePattern:
                                    oldUnit = cloudProperty.LinePatternDetails.Unit;
                                    break;
                                case PropertyType.SystemFamily:
                                case PropertyType.LineStyle:
                                    oldUnit = ((PropertyUnit?)cloudProperty.GuardianDisplayUnitSystem)?.ToString() ?? String.Empty;
                                    break;
                            }
                            // The display unit system is set for every item, whatever the
                            // property type, once its old unit has been read.
                            cloudProperty.GuardianDisplayUnitSystem = (int?)patternUnit.Value;
                            // The cloud update is sent only when the unit string actually changes;
                            // for example, a fill pattern whose Unit already equals the converted
                            // value gets no upload. The upload is started without being awaited.
                            if (oldUnit != unit)
                            {
                                switch (propertyType)
                                {
                                    case PropertyType.FillPattern:
                                        cloudProperty.FillPatternDetails.Unit = unit;
                                        break;
                                    case PropertyType.LinePattern:
                                        cloudProperty.LinePatternDetails.Unit = unit;
                                        break;
                                    case PropertyType.SystemFamily:
                                    case PropertyType.LineStyle:
                                        cloudProperty.GuardianDisplayUnitSystem = (int)patternUnit.Value;
                                        break;
                                }
                                ((CloudEntity)(object)item).UpdateCloudPropertyDetailsToCloud(item, AssociatedView.GetWindow()).ConfigureAwait(false);

                            }
                        }
                    });
                }

            }

        }

        #region Load Cloud Entitites/CloudPropertyItem
        /// <summary>
        /// New Cloud PropertyItem from PropertyCollection is populated in the PropertyExplorerContext.
        /// </summary>
        /// <param name="newRecords"></param>
        /// <param name="masterCollection"></param>
        /// <param name="propertyItems"></param>
        /// <param name="dispatcher"></param>
        public void EnsureNewCloudPropertiesInDocLoader(IEnumerable<CloudProperty> newRecords, ObservableCollection<CloudProperty> masterCollection,
                                                                List<IPropertyItem> propertyItems, Dispatcher dispatcher = null)
        {
            // Collects only the records for which the entity manager returned an item, so sync
            // setup runs just for those.
            List<IPropertyItem> newlyAddedPropertyItems = new();
            // Property types are initialised for the whole batch before any record is added to the
            // bag.
            GuardianPropertyFactory.InitializePropertyType(newRecords, Context.DocumentEntityManager);
            foreach (var newRecord in newRecords)
            {
                // A record is added to the master collection only if no entry there has the same
                // CloudPropertyGuid; a null master collection is skipped entirely.
                if (masterCollection != null && !masterCollection.Any(x => string.Equals(x.CloudPropertyGuid, newRecord.CloudPropertyGuid)))
                {
                    masterCollection?.Add(newRecord);
                }
                // Every record is passed to the bag, even one already in the master collection;
                // null results are ignored.
                var propertyItem = Context.DocumentEntityManager.AddEntityToBag(newRecord);
                if (propertyItem != null)
                {
                    newlyAddedPropertyItems.Add(propertyItem);
                }
            }

            // Element values for parameters are filled in a second pass, after every record in the
            // batch has been added to the bag.
            foreach (var record in newRecords)
            {
                if (record.ParameterCollection?.Any() == true)
                {
                    foreach (GuardianParameter parameter in record.ParameterCollection)
                    {
                        GuardianAssignmentFactory.PopulateElementValues(parameter);
                    }
                }
            }

            // Sync setup runs only if at least one new item was created.
            if (newlyAddedPropertyItems != null && newlyAddedPropertyItems.Any())
            {
                //Proceed for sync item setup
                if (SyncDataProvider != null)
                {
                    (SyncDataProvider as CloudToProjectSyncDataProvider).PopulateSyncItems(newlyAddedPropertyItems);
                }
                else
                {
                    // Without a provider, the items are marked as populated, so filters on
                    // IsSyncablePopulated, such as the one in DownloadRevitPropertyFromCloud,
                    // include them.
                    newlyAddedPropertyItems.ForEach(x => { (x as ISyncable).IsSyncablePopulated = true; });
                }
            }
        }

        /// <summary>
        /// Merges freshly loaded cloud properties into the document's AllCloudProperties by
        /// CloudPropertyGuid. If anything new arrived, it sets missing property kinds on ElementId
        /// parameters of system families and queues a counter-property update on the dispatcher. A
        /// null document or a null input list returns at once.
        /// </summary>
        public static void SetAssociatedProperties(IList<CloudProperty> cloudProperties,
                                                        CloudDocument cloudDocument,
                                                        ISyncDataProvider syncDataProvider,
                                                        Dispatcher dispatcher)
        {
            if (cloudDocument is null || cloudProperties is null)
            {
                return;
            }

            List<CloudProperty> newCloudProperties = null;

            // On the first load, every input property counts as new and the list becomes the
            // document's collection.
            if (cloudDocument.AllCloudProperties is null)
            {
                newCloudProperties = cloudProperties.ToList();
                cloudDocument.AllCloudProperties = newCloudProperties;
            }
            else
            {
                // New properties are those whose guid is not yet held by the document; for
                // example, loaded {A, B, C} against held {B} gives new {A, C}.
                var loadedCloudPropertyIdGuidList = cloudProperties.Select(x => x.CloudPropertyGuid);
                var documentHoldingCloudPropertyIdGuidList = cloudDocument.AllCloudProperties.Select(x => x.CloudPropertyGuid);
                var newCloudPropertiesGuidList = loadedCloudPropertyIdGuidList.Except(documentHoldingCloudPropertyIdGuidList);

                //get all cloud properties not loaded before.
                newCloudProperties = cloudProperties.Where(x => newCloudPropertiesGuidList.Contains(x.CloudPropertyGuid)).ToList();

                if (newCloudProperties != null && newCloudProperties.Any())
                {
                    cloudDocument.AllCloudProperties.AddRange(newCloudProperties);
                }

            }
            // Nothing below runs when no new properties were found, so repeated loads of the same
            // page cost only the guid comparison.
            if (newCloudProperties != null && newCloudProperties.Any())
            {
                //Associated system families
                foreach (var systemFamily in cloudDocument?.GetAllSystemFamilyTypes()?.Where(x => x.ContainsAssociatedPropertyInParameters))
                {
                    // Only ElementId parameters without a PropertyKind get one, copied from the
                    // owning system family's SystemFamilyKind; parameters that already have a kind
                    // keep it.
                    foreach (GuardianParameter parameterCollection in systemFamily.ParameterCollection.Where(x => x.ParameterStorageTypeEnum == ParameterStorageType.ElementId))
                    {
                        if (!parameterCollection.PropertyKind.HasValue)
                        {
                            parameterCollection.SetPropertyKind(systemFamily.SystemFamilyTypeDetails.SystemFamilyKind);
                        }
                    }
                }

                // System families, line patterns, fill patterns, project parameters and shared
                // parameters are combined into one set for the counter update.
                var allRequiredCloudProperties = cloudDocument?.GetAllSystemFamilyTypes()?.Union(cloudDocument?.GetAllLinePatterns())?.Union(cloudDocument?.GetAllFillPatterns())?.Union(cloudDocument?.GetAllProjectParameters())?.Union(cloudDocument?.GetAllSharedParameters());
                // The counter update is queued with InvokeAsync, so it runs later on the given
                // dispatcher, which must not be null here.
                dispatcher.InvokeAsync(() => SystemFamilyOperations.UpdateCounterProperties(allRequiredCloudProperties, syncDataProvider?.CounterpartDEM));
            }

        }

        /// <summary>
        /// Seach for all associated properties through collection system family, and load them in property collection, which are
        /// associated with input IPropertyItem list.
        /// </summary>
        /// <param name="propertyItems"></param>
        /// <param name="associatedCloudPropertyGuidList"></param>
        /// <param name="cloudDocument"></param>
        /// <param name="dispatcher"></param>
        /// <param name="context"></param>
        /// <param name="syncDataProvider"></param>
        public static void EnsureNewCloudAssociatedPropertiesInDocumentLoader(List<IPropertyItem> propertyItems,
                                                                                IEnumerable<string> associatedCloudPropertyGuidList,
                                                                                CloudDocument cloudDocument,
                                                                                Dispatcher dispatcher,
                                                                                PropertyExplorerContext context,
                                                                                ISyncDataProvider syncDataProvider,
                                                                                bool ensureCloudLinePatternsInDocumentLoader = true,
                                                                                bool ensureAllCloudAssociatedPropertiesInDocumentLoader = true)
        {
            // Adds the document's line patterns, fill patterns, shared parameters and project
            // parameters to the entity bag, then queues sync setup for those in the associated
            // guid list. With ensureAllCloudAssociatedPropertiesInDocumentLoader false, only
            // properties whose guid is in that list are added at all.
            var allRequiredCloudProperties = cloudDocument.GetAllLinePatterns();

            var associatedPropertyItems = new List<IPropertyItem>();

            //Ensuring all Linepatterns and FillPattern properties is added to PropertyCollection for a CloudSystemFamily.
            //Because load patterns are not associated as Associated properties.
            if (ensureCloudLinePatternsInDocumentLoader)
            {
                // Line patterns are loaded only when ensureCloudLinePatternsInDocumentLoader is
                // true; the other three kinds below are loaded whatever that flag says.
                foreach (var cloudLinePattern in allRequiredCloudProperties)
                {
                    // When not loading everything, a line pattern is skipped unless its guid is in
                    // the associated list; for example, list {X} with patterns {X, Y} adds only X,
                    // and a null list skips all of them.
                    if (!ensureAllCloudAssociatedPropertiesInDocumentLoader && !(associatedCloudPropertyGuidList?.Contains(cloudLinePattern.CloudPropertyGuid) == true))
                    {
                        continue;
                    }
                    var propertyItem = context.DocumentEntityManager.AddEntityToBag(cloudLinePattern);
                    if (propertyItem != null)
                    {
                        associatedPropertyItems.Add(propertyItem);
                    }
                }
            }

            //Load all cloud fill patterns in project. Cant load simply page wise.
            foreach (var cloudFillPattern in cloudDocument?.GetAllFillPatterns())
            {
                // The same guid filter applies to fill patterns as to line patterns.
                if (!ensureAllCloudAssociatedPropertiesInDocumentLoader && !(associatedCloudPropertyGuidList?.Contains(cloudFillPattern.CloudPropertyGuid) == true))
                {
                    continue;
                }
                var propertyItem = context.DocumentEntityManager.AddEntityToBag(cloudFillPattern);
                if (propertyItem != null)
                {
                    associatedPropertyItems.Add(propertyItem);
                }
            }

            //Load all cloud shared parameters in project. Cant load simply page wise.
            foreach (var cloudSharedParameter in cloudDocument?.GetAllSharedParameters())
            {
                // Shared parameters use the same guid filter.
                if (!ensureAllCloudAssociatedPropertiesInDocumentLoader && !(associatedCloudPropertyGuidList?.Contains(cloudSharedParameter.CloudPropertyGuid) == true))
                {
                    continue;
                }
                var propertyItem = context.DocumentEntityManager.AddEntityToBag(cloudSharedParameter);
                if (propertyItem != null)
                {
                    associatedPropertyItems.Add(propertyItem);
                }
            }

            //Load all cloud project parameters in project. Cant load simply page wise.
            foreach (var cloudProjectParameter in cloudDocument?.GetAllProjectParameters())
            {
                // Project parameters use the same guid filter.
                if (!ensureAllCloudAssociatedPropertiesInDocumentLoader && !(associatedCloudPropertyGuidList?.Contains(cloudProjectParameter.CloudPropertyGuid) == true))
                {
                    continue;
                }
                var propertyItem = context.DocumentEntityManager.AddEntityToBag(cloudProjectParameter);
                if (propertyItem != null)
                {
                    associatedPropertyItems.Add(propertyItem);
                }
            }

            //Proceed for sync item setup
            dispatcher.InvokeAsync(() =>
            {
                // Inside the queued work, only items that are not yet populated and whose guid is
                // in the associated list get sync setup; a null list selects none.
                var associatedPropertyItemsToPopulateSyncItems = associatedPropertyItems.Where(x => !(x as ISyncable).IsSyncablePopulated && associatedCloudPropertyGuidList?.Contains(x.GuardianPropertyRepresentation.CloudPropertyGuid) == true);
                if (associatedPropertyItemsToPopulateSyncItems?.Any() == true)
                {
                    if (syncDataProvider != null)
                    {
                        // This Invoke runs on the same dispatcher that is already running this
                        // callback, so it executes inline.
                        dispatcher.Invoke(() =>
                        {
                            (syncDataProvider as CloudToProjectSyncDataProvider).PopulateSyncItems(associatedPropertyItemsToPopulateSyncItems);
                        });
                        
                    }
                    else
                    {
                        // Without a provider, every associated item is marked populated, not only
                        // the filtered ones.
                        associatedPropertyItems.ForEach(x => { (x as ISyncable).IsSyncablePopulated = true; });
                    }
                }
            });
        }
        #endregion



        #region Show History
        public void ShowCloudPropertyHistory(string projectCookie, CloudDocumentLazyLoad cloudDocumentLazyLoad,
                                                                        IPropertyItem propertyItem)
        {
                // The history window is owned by the associated window, and ShowDialog blocks
                // until the user closes it.
                PropertyHistoryView propertyHistoryView = new PropertyHistoryView(this.AssociatedView?.GetWindow());
                // The view is passed both to the view model's constructor and as its
                // AssociatedWindow.
                var propertyHistoryViewModel = new PropertyHistoryViewModel(projectCookie, null, cloudDocumentLazyLoad, propertyItem, propertyHistoryView);
                propertyHistoryViewModel.AssociatedWindow = propertyHistoryView;
                propertyHistoryView.DataContext = propertyHistoryViewModel;

                propertyHistoryView.ShowDialog();

        }

        #endregion

        #region Sync Cloud Property to Project
        /// <summary>
        /// Makes sure each selected item has its sync data before opening the modal download
        /// dialog; an empty or null selection shows nothing.
        /// </summary>
        public void DownloadRevitPropertyFromCloud(List<IPropertyItem> selectedPropertyItems, bool isAdminLogin, Func<IPropertyItem, IPropertyItem, bool> primaryItemCallBack)
        {
            if (selectedPropertyItems != null && selectedPropertyItems.Any())
            {
                foreach (var propertyItem in selectedPropertyItems)
                {

                    // Sync data is populated only for items that lack it; if the provider is not a
                    // CloudToProjectSyncDataProvider, no population happens.
                    if (!propertyItem.IsSyncablePopulated)
                    {
                        (SyncDataProvider as CloudToProjectSyncDataProvider)?.PopulateSyncItem(propertyItem);
                    }
                }
                // Only items that are populated by now go to the dialog, so an item that still
                // could not be populated is left out of the download.
                SyncPropertiesViewModel sPVM = new SyncPropertiesViewModel(SyncPropertiesViewModel.SyncPropertyUseCase.Download,
                                                                                selectedPropertyItems.Where(x => x.IsSyncablePopulated).ToList(),
                                                                                this.Context,
                                                                                this.SyncDataProvider,
                                                                                primaryItemCallBack);

                SyncPropertiesView sPV = new SyncPropertiesView(this.AssociatedView?.GetWindow());

                sPVM.AssociatedWindow = sPV;
                sPV.DataContext = sPVM;
                // Blocks until the user closes the dialog; primaryItemCallBack is handed to the
                // view model and called from there.
                sPV.ShowDialog();
            }


        }

        #endregion
        #endregion
    }
}
