/*
 * Opens dialogs and runs the edit, sync, history and search steps for property items of one Revit
 * document. Instance methods use the document, explorer context and window given to the
 * constructor. Rename and delete share one sequence: confirm the mapping effects, ensure change
 * records, process the selected project properties, then build one analytics changeset from the
 * same items and push it. History is fetched in pages of 20 on a background task that callers
 * start but do not wait for. The static helpers take everything they need as arguments, so they
 * work without an instance.
 */
using Soap.Analytics;
using Soap.CloudProperties;
using Soap.GuardianProperties;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Rename;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GuardianPropertyManager = Soap.NewDocLoader.Explorer.GuardianPropertyManager;

namespace Soap.NewDocLoader.Entity
{
    public class GuardianPropertyOperations
    {
        Autodesk.Revit.DB.Document RevitDocument { get; set; }
        PropertyExplorerContext Context { get; set; }
        IAssociatedWindow AssociatedView { get; set; }

        /// <summary>
        /// Read again on every access, so each dialog gets the window's current owner; it is null
        /// when no associated window was given.
        /// </summary>
        Window View => AssociatedView?.GetWindow();

        /// <summary>
        /// Stores the arguments as given, with no null checks; rename, delete and history all read
        /// Context without guarding it.
        /// </summary>
        public GuardianPropertyOperations(Autodesk.Revit.DB.Document document, PropertyExplorerContext context, MVVM.IAssociatedWindow associatedWindow) 
        {
            RevitDocument = document;
            Context = context;
            AssociatedView = associatedWindow;
        }

        /// <summary>
        /// Does nothing when the list is null or empty. It awaits the provider's task only if one
        /// is returned. Then, for items whose SyncCookieGuid matches a deleted mapping's
        /// CloudPropertyGuid, it finds the synced property at that mapping's
        /// EffectiveMappingDestinationGuid and sets the item's in-sync state from adding it to the
        /// cloud bag. Example: item cookie "A", deleted mapping A→B, synced list holding "B":
        /// property B is bagged and its result is passed to Set_IsInSync.
        /// </summary>
        public static async Task PopulateSyncInfoForAllElementsAsync(ISyncDataProvider SyncDataProvider, IEnumerable<IPropertyItem> allPropertyItemList, Soap.Models.SyncedCloudPropertyState SyncedCloudPropertyState = null)
        {
            if (allPropertyItemList?.Any() ?? false)
            {
                var populateTask = SyncDataProvider.PopulateSyncItems(allPropertyItemList);
                if (populateTask is not null)
                {
                    await populateTask.ConfigureAwait(false);
                }

                // The `is var` pattern always matches, so only the null check on
                // DeletedPropertyMappingDetails filters here; the Where query is deferred and runs
                // in the foreach.
                if(SyncedCloudPropertyState?.DeletedPropertyMappingDetails is not null
                    && allPropertyItemList?.Where(x => SyncedCloudPropertyState.DeletedPropertyMappingDetails.Any(y => string.Equals(y.CloudPropertyGuid, x.SyncCookieGuid))) is var deletedItemGuids)
                {
                    foreach (var item in deletedItemGuids)
                    {
                        var matchInDeleteMappingDetails = SyncedCloudPropertyState.DeletedPropertyMappingDetails.FirstOrDefault(x => string.Equals(x.CloudPropertyGuid, item.SyncCookieGuid));
                        if(matchInDeleteMappingDetails is not null)
                        {
                            var matchInSyncedCloudPropertyList = SyncedCloudPropertyState.SyncedPropertyList.FirstOrDefault(x => string.Equals(x.CloudPropertyGuid, matchInDeleteMappingDetails.EffectiveMappingDestinationGuid));
                            if (matchInSyncedCloudPropertyList is not null)
                            {
                                // Only a ProjectToCloudSyncDataProvider has a cloud bag; for any
                                // other provider this yields null, and that null is what the item
                                // receives.
                                var CloudItemAddedToBag = (SyncDataProvider as ProjectToCloudSyncDataProvider)?.CloudDEM?.AddEntityToBag(matchInSyncedCloudPropertyList);
                                item.Set_IsInSync(CloudItemAddedToBag);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null list does nothing. Items not yet populated are populated only through a
        /// ProjectToCloudSyncDataProvider, and items that are still unpopulated afterwards are left
        /// out of the upload dialog.
        /// </summary>
        public void UploadRevitPropertyItemsToCloud(List<IPropertyItem> selectedPropertyItems, ISyncDataProvider syncDataProvider, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback = null)
        {
            if (selectedPropertyItems is not null)
            {
                foreach (var item in selectedPropertyItems)
                {
                    if (!item.IsSyncablePopulated)
                    {
                        (syncDataProvider as ProjectToCloudSyncDataProvider)?.PopulateSyncItem(item);
                    }
                }
                
                var viewModel = new SyncPropertiesViewModel(SyncPropertiesViewModel.SyncPropertyUseCase.Upload, selectedPropertyItems.Where(x => x.IsSyncablePopulated).ToList(), Context, syncDataProvider, primaryItemReplacedCallback);

                var syncPropertiesView = new SyncPropertiesView(View);
                // The view model gets its window before it becomes the DataContext. ShowDialog is
                // modal and returns only once the dialog closes.
                viewModel.AssociatedWindow = syncPropertiesView;
                syncPropertiesView.DataContext = viewModel;
                syncPropertiesView.ShowDialog();
            }
        }

        /// <summary>
        /// Returns false without showing anything when the item or its name is null or blank.
        /// Otherwise the result is whatever the rename processing reports after the dialog is
        /// accepted.
        /// </summary>
        public bool RenameRevitPropertyItem(IPropertyItem propertyItemToRename, List<IPropertyItem> selectedPropertyItems)
        {
            bool outcome = false;

            if (string.IsNullOrWhiteSpace(propertyItemToRename?.Name))
            {
                return outcome;
            }

            var initRenameName = propertyItemToRename.Name;
            // True unless mapping interaction is Readonly or the permanent mapping set reports its
            // config as locked for the current project admin. Because of `!= true`, a missing
            // manager, set or config counts as not locked.
            bool isOneTimeMapping = Context.InvocationContext.InteractionMode_Mapping != MelreNix.Model.GuardianInteractionMode.Readonly && Context?.GuardianPropertyManager?.SessionMappingSet?.GetPermanentMappingSet()?.IsMappingConfigLockedForCurrentProjectAdmin() != true;

            var renameVM = new RenameViewModel(propertyItemToRename, initRenameName, isOneTimeMapping, View, false);
            // The dialog's results are read straight from the view model once it has been
            // constructed.
            var newName = renameVM.NewName;
            // Inverted on purpose: leaving "create saved mapping" unset means the rename goes
            // through as a one-time mapping.
            var _isOneTimeMapping = !renameVM.CreateSavedMapping;
            if (renameVM.DialogResult &&
                !string.IsNullOrWhiteSpace(newName) &&
                propertyItemToRename is not null)
            {
                outcome = ProcessToRenamePropertyItem(propertyItemToRename, newName, _isOneTimeMapping, selectedPropertyItems);
            }
            return outcome;
        }

        /// <summary>
        /// Entity_SetRenameValues applies the new name and reports through bShowMappingChanges
        /// whether mapping changes need review. If a review is shown, its result replaces the
        /// outcome. Only then are the selected items processed and logged to analytics. The review
        /// covers only the renamed item, but processing and the changeset cover every selected
        /// item.
        /// </summary>
        bool ProcessToRenamePropertyItem(IPropertyItem propertyItemToRename, string newName, 
            bool createOneTimeMapping, List<IPropertyItem> selectedPropertyItems)
        {
            string title = "Guardian Properties";
            bool bShowMappingChanges;
            var entityManager = Context.DocumentEntityManager;
            var outcome = SyncBehaviorBase.Entity_SetRenameValues(newName, createOneTimeMapping, entityManager.DocumentWrapper, propertyItemToRename,
                View, false, out bShowMappingChanges,
                Context.ElementRelationStore,
                entityManager,
                Context.InvocationContext,
                Context.UISettings,
                Context.GuardianPropertyManager);

            if (outcome)
            {
                bool bReviewAccepted;
                var processOptions = ProcessingOptions.Create_Sync(title);
                if (bShowMappingChanges)
                {
                    outcome = StandardPropertyExplorerBehavior.PresentReviewChanges(Context,
                        View, out bReviewAccepted, processOptions, ListUtils.New<IPropertyItem>(propertyItemToRename));
                }

                if (outcome)
                {
                    var processingContext = PropertyProcessingContextFactory.Create(Context.InvocationContext,
                        Context.GuardianContext,
                        entityManager,
                        Context.ElementRelationStore, 
                        Context.GuardianPropertyManager);

                    // Change records are ensured for all selected items before they are processed,
                    // so the processing step and the changeset work on the same set.
                    Context.DocumentEntityManager.EnsureChangeRecords(selectedPropertyItems);
                    processingContext.Process_ProjectProperties(processOptions, Context.GuardianPropertyManager, 
                        selectedPropertyItems, false, View);

                    var doc = entityManager.DocumentWrapper.GetRevitDocument();
                    var changeset = AnalyticsBuffer.Instance.CreateChangesetFromElements(doc, entityManager.ProjectGuid, title, selectedPropertyItems);
                    AnalyticsStorageHelper.PushToAnaytics(doc, ListUtils.New(changeset), entityManager.ProjectGuid);
                    // The new changeset is also attached to the renamed item's history, so its
                    // history shows the rename without a reload.
                    propertyItemToRename.AcquireElementHistoryFromChangesetList(ListUtils.New<IChangeset>(changeset));

                    // Copies the name back from UPI so the displayed property name matches the
                    // renamed entity.
                    propertyItemToRename.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName = propertyItemToRename.UPI.Name;
                }
            }
            return outcome;
        }

        /// <summary>
        /// Needs a non-empty list and a document. It uses the same processing and analytics steps
        /// as rename, but only after Entity_SetRemovalValues2 confirms the removal; a cancelled or
        /// declined confirmation returns false and changes nothing.
        /// </summary>
        public bool DeleteRevitPropertyItems(List<IPropertyItem> selectedPropertyItems)
        {
            bool outcome = false;
            if (selectedPropertyItems is not null && selectedPropertyItems.Any() && RevitDocument is not null)
            {
                var documentEntityManager = Context.DocumentEntityManager;
                var processContext = PropertyProcessingContextFactory.Create(Context.InvocationContext,
                    Context.GuardianContext,
                    documentEntityManager,
                    Context.ElementRelationStore,
                    Context.GuardianPropertyManager);
                var title = "Guardian Properties";
                var processOptions = ProcessingOptions.Create_Sync(title);

                // Each item is upcast to IPropertyBaseItem because the removal check takes the
                // base interface.
                outcome = Entity_SetRemovalValues2(selectedPropertyItems.Select(x=> (IPropertyBaseItem)x).ToList(), Context, AssociatedView);
                if (outcome)
                {
                    Context.DocumentEntityManager.EnsureChangeRecords(selectedPropertyItems);
                    processContext.Process_ProjectProperties(processOptions, Context.GuardianPropertyManager,
                       selectedPropertyItems, false, View);

                    var doc = documentEntityManager.DocumentWrapper.GetRevitDocument();
                    var changeset = AnalyticsBuffer.Instance.CreateChangesetFromElements(doc, documentEntityManager.ProjectGuid, title, selectedPropertyItems);
                    AnalyticsStorageHelper.PushToAnaytics(doc, ListUtils.New(changeset), documentEntityManager.ProjectGuid);
                }
            }
            return outcome;
        }

        /// <summary>
        /// Treats the first entity as primary. The user's choice about mapping permanency comes
        /// first, and Cancelled returns false. Otherwise the primary's PreviewPropagate supplies
        /// the items that would be affected transitively. These are shown for confirmation, and
        /// true comes back only when the user accepts. The action type is strong for a shared
        /// parameter and weak for anything else, judged from the first entity only.
        /// </summary>
        public static bool Entity_SetRemovalValues2(List<Soap.GuardianPropertyContract.IPropertyBaseItem> entities,
           
          
            PropertyExplorerContext context,
            IAssociatedWindow associatedWindow)
        {
            var interactionMode = context.InvocationContext.InteractionMode_Mapping;
            IPropertyItem primaryEntity = entities.FirstOrDefault() as IPropertyItem;

            List<IPropertyBaseItem> mappingSet = new List<IPropertyBaseItem>();
            mappingSet.Add(primaryEntity);

            MappingActionChoice maChoice = MappingHelper.CheckForMappingPermanency(false,
                entities.ToList(), interactionMode, associatedWindow?.GetWindow(), context.GuardianPropertyManager);

            if (maChoice != MappingActionChoice.Cancelled)
            {
                IEnumerable<IPropertyItem> augItems = primaryEntity?.PreviewPropagate(entities, null)?.OfType<IPropertyItem>();

                mappingSet.AddRange(augItems);

                // Proceed_AsOneTime maps to a one-time removal; any other non-cancelled choice is
                // treated as permanent in the confirmation.
                var proceedAsOneTimeMapping = maChoice == MappingActionChoice.Proceed_AsOneTime;
                var PA = entities.FirstOrDefault()?.PropertyType == MelreNix.Model.PropertyType.SharedParameter ? PropertyActionType.StrongPropertySpecific : PropertyActionType.WeakPropertySpecific;
                if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(context.GuardianPropertyManager, augItems?.ToList(), (PropertyIdentifierWithItemElementId)null, proceedAsOneTimeMapping, PA, associatedWindow?.GetWindow()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null item opens nothing. Otherwise the history dialog opens modally with this document
        /// and the given project cookie.
        /// </summary>
        public void ShowRevitPropertyHistory(IPropertyItem selectedPropertyItem, string projectCookie)
        {
            if (selectedPropertyItem is not null)
            {
                var propertyHistoryView = new PropertyHistoryView(View);
                var propertyHistoryViewModel = new PropertyHistoryViewModel(projectCookie, RevitDocument, null, selectedPropertyItem, propertyHistoryView);
                propertyHistoryViewModel.AssociatedWindow = propertyHistoryView;
                propertyHistoryView.DataContext = propertyHistoryViewModel;
                propertyHistoryView.ShowDialog();
            }
        }

        /// <summary>
        /// The parameter is typed object, as a command parameter would be, and anything that is not
        /// an IPropertyItem is ignored. The sync task is started but not awaited. The mapping
        /// refresh therefore runs right after the sync starts, without waiting for it to finish,
        /// and only for RevitEntity items.
        /// </summary>
        public void RevitPropertyItemSyncAction(object parameterPropertyItem, Soap.GuardianPropertyContract.ISyncDataProvider syncDataProvider, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback = null)
        {
            var propertyItem = parameterPropertyItem as IPropertyItem;
            if (propertyItem is not null)
            {
                ((ISyncable)propertyItem).SyncPropertyAsync(propertyItem.Context, null, syncDataProvider, View, startNewTransaction: true, primaryItemReplacedCallback: primaryItemReplacedCallback).ConfigureAwait(false);
                (propertyItem as RevitEntity)?.RefreshUpdatedItemMapping(propertyItem.GPM);
            }
        }

        /// <summary>
        /// Uses this instance's property manager, document and window.
        /// </summary>
        public void FetchHistoryInBatchesAsync(List<IPropertyItem> orderedPropertyItems, string projectCookie)
        {
            FetchHistoryInBatchesAsync(Context.GuardianPropertyManager, RevitDocument, orderedPropertyItems, projectCookie, View);
        }

        /// <summary>
        /// Returns as soon as the batched fetch has started, because its task is neither awaited
        /// nor stored. A null manager or a null or empty list starts nothing.
        /// </summary>
        public static void FetchHistoryInBatchesAsync(GuardianPropertyManager guardianPropertyManager, Autodesk.Revit.DB.Document document, List<IPropertyItem> orderedPropertyItems, string projectCookie, System.Windows.Window view)
        {
            if (guardianPropertyManager is not null && orderedPropertyItems is not null && orderedPropertyItems.Any())
            {
                PerformFetchHistoryInBatchesAsync(guardianPropertyManager, projectCookie, document, orderedPropertyItems, view).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The phrase is lowercased before it is checked and matched, so SearchInIPropertyItems
        /// always gets lowercase text. A blank phrase returns the input unchanged, even when it is
        /// null. A null input with a real phrase returns null. Any other input returns a new
        /// collection of the matches, in their original order.
        /// </summary>
        public static IEnumerable<IPropertyItem> SearchPropertyItems(IEnumerable<IPropertyItem> propertyItems, string searchPhrase)
        {
            searchPhrase = searchPhrase?.ToLower();

            if (string.IsNullOrWhiteSpace(searchPhrase))
            {
                return propertyItems;
            }

            if (propertyItems is null)
            {
                return null;
            }

            var searchedPropertyItemList = new System.Collections.ObjectModel.ObservableCollection<IPropertyItem>();

            foreach (IPropertyItem item in propertyItems)
            {
                if (item.SearchInIPropertyItems(searchPhrase))
                {
                    searchedPropertyItemList.Add(item);
                }
            }

            return searchedPropertyItemList;
        }

        /// <summary>
        /// Builds one history behavior for the whole run. It holds the main document wrapper, the
        /// buffered in-memory changesets for this project and a data provider that reports new
        /// changesets back to it. Each batch is awaited before the next is taken. The return value
        /// is always 1.
        /// </summary>
        static async Task<int> PerformFetchHistoryInBatchesAsync(GuardianPropertyManager gpm, string projectCookie, Autodesk.Revit.DB.Document revitDocument, List<IPropertyItem> orderedPropertyItems, Window ownerWindow)
        {
            int count = 0;
            int pageSize = 20;
            int lastBatchSize = 0;
            var HistoryBehavior = new StandardHistoryBehavior(null, ownerWindow);    
            HistoryBehavior.DocumentWrapper = gpm.MainDocumentWrapper;
            HistoryBehavior.InMemoryChangesets = AnalyticsStorageHelper.GetBufferredChangesets(projectCookie, false, false)?.Select(x=> (IChangeset)x).ToList();
            ProjectHistoryDataProvider m_DataProvider = new ProjectHistoryDataProvider(null, ownerWindow, HistoryBehavior.NewChangesetArrived);
            HistoryBehavior.HistoryDataProvider = m_DataProvider;

            do
            {
                // Pages of 20. Example with 45 items: pages of 20, 20 and 5, then an empty page
                // ends the loop after four passes.
                var batch = orderedPropertyItems.Skip(count*pageSize).Take(pageSize).ToList();
                lastBatchSize = batch.Count;
                if(lastBatchSize > 0)
                {
                    await GetHistoryForSelectedCloudPropertyAsync(HistoryBehavior, projectCookie, revitDocument, batch).ConfigureAwait(false);
                }
                count++;
            } while (lastBatchSize > 0);

            return 1;
        }

        static async Task<int> GetHistoryForSelectedCloudPropertyAsync(IPropertyExplorerHistoryBehavior historyBehavior, string projectCookie, Autodesk.Revit.DB.Document revitDocument, IEnumerable<IPropertyItem> batch)
        {
            // Runs the filtering on a thread-pool task, with the batch copied to a list and the
            // document wrapped anew for each batch; the result is always 1.
            await System.Threading.Tasks.Task.Factory.StartNew(() => historyBehavior.FilterHistoryStack(projectCookie, batch.ToList(), new LoadIntersepter.RevitDocumentWrapper(revitDocument))).ConfigureAwait(false);
            return 1;
        }
    }
}
