/*
 * Backs a WPF dialog that lists line pattern property items from a Revit document, either every
 * line pattern in scope or a fixed preview list, and lets the user search, filter, sort, rename,
 * delete, view history of, upload or pick them. The two factory methods choose the mode. The
 * all-patterns path also cleans up stale cloud cookies and starts batched history loading. Both
 * paths start sync-state population and preview image loading in the background without awaiting
 * them. Commands read the current selection through SelectedLinePatternsList, and actions that
 * change the visible set end by refreshing LinePatternList, which recomputes the filtered,
 * searched and sorted list on each read. The constructor subscribes to the property manager's
 * removal event, and DisposeManaged unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.Analytics;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.GuardianProperties;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Rename;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProjectProperties;

public partial class ProjectLinePatternViewModel : ViewModelBase
{
    Document _revitDocument;

    /// <summary>
    /// Cached from the property manager's main document wrapper in the constructor, and used by the
    /// history, rename and delete paths.
    /// </summary>
    private Document RevitDocument
    {
        get => _revitDocument;
        set
        {
            if (Equals(_revitDocument, value)) return;
            _revitDocument = value;
            OnPropertyChanged(nameof(RevitDocument));
        }
    }

    /// <summary>
    /// Reads through Context each time, so it only works once Context is set; the constructor
    /// assigns Context before any use of GPM for this reason.
    /// </summary>
    public GuardianPropertyManager GPM => Context.GuardianPropertyManager;

    PropertyExplorerContext _context;

    /// <summary>
    /// The setter also notifies GPM, AllLinePatternsInScope and LinePatternList, because all three
    /// are computed from the context.
    /// </summary>
    public PropertyExplorerContext Context
    {
        get => _context;
        set
        {
            if (Equals(_context, value)) return;
            _context = value;
            OnPropertyChanged(nameof(GPM));
            OnPropertyChanged(nameof(AllLinePatternsInScope));
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(Context));
        }
    }

    /// <summary>
    /// Preview mode uses the caller's context and item list and passes false, so neither cookie
    /// cleanup nor history fetching runs; the upload flag keeps its default of true.
    /// </summary>
    public static ProjectLinePatternViewModel Create_forPreview(PropertyExplorerContext context,
        List<IPropertyItem> previewLinePatterns, IAssociatedWindow associatedWindow)
    {
        return new ProjectLinePatternViewModel(context, associatedWindow, previewLinePatterns, false);
    }

    /// <summary>
    /// All-patterns mode builds a context limited to the LinePattern property type and runs the
    /// init operations; isForUploadAndSync decides whether the primary button uploads or just
    /// returns a selection.
    /// </summary>
    public static ProjectLinePatternViewModel Create_forAllLinePatterns(Document document,
        IAssociatedWindow associatedWindow, bool isForUploadAndSync = true)
    {
        return new ProjectLinePatternViewModel(
            PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.LinePattern),
            associatedWindow, null, true, isForUploadAndSync);
    }

    ProjectLinePatternViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
        List<IPropertyItem> previewLinePattern, bool performInitOperations, bool isForUploadAndSync = true)
    {
        Context = context;
        RevitDocument = GPM.MainDocumentWrapper.GetRevitDocument();
        SyncDataProvider = GPM.SyncDataProvider;
        // ToList makes a separate list, so removals made here leave the caller's list untouched; a
        // null stays null, which makes AllLinePatternsInScope fall back to the manager's in-scope
        // patterns.
        PreviewLinePatternsItems = previewLinePattern?.ToList();
        AssociatedWindow = associatedWindow;
        var gpm = GPM as GuardianProjectPropertyManager;
        ProjectCookie = gpm.ProjectGuid;
        IsDialogForUploadAndSync = isForUploadAndSync;
        if (performInitOperations) {
            // Runs only in all-patterns mode. The returned state is read later by
            // PopulateSyncInfoForAllElementsAsync to re-match items whose cloud property was
            // deleted, so it must be set before that call below.
            SyncedCloudPropertyState = CloudPropertyHelper.CleanupInvalidCloudPropertyCookies(RevitDocument,
                Context.GuardianContext.WorkspaceInfo.WorkspaceGuid, ListUtils.New(PropertyType.LinePattern),
                syncedPropertyState: null, documentEntityManager: null);
            // Starts paging through history 20 items at a time; the returned task is not awaited.
            fetchHistoryInBatchesAsync(AllLinePatternsInScope?.ToList());
        }

        ShowLinePatternHistoryCommand = new ActionRelayCommand(HistoryLinePattern, CanExecuteHistory);
        ProceedWithPrimaryActionCommand = new ActionRelayCommand(ProceedWithPrimaryAction,
            CanExecuteProceedWithPrimaryAction);
        DeleteLinePatternCommand = new ActionRelayCommand(DeleteLinePatternFromProject, CanExecuteDelete);
        EditLinePatternCommand = new ActionRelayCommand(EditLinePattern, CanExecuteSingleItemCommand);
        AddNewLinePatternCommand = new ActionRelayCommand(AddNewLinePattern);
        RenameLinePatternCommand = new ActionRelayCommand(RenameLinePattern, CanExecuteSingleItemCommand);
        DuplicateLinePatternCommand = new ActionRelayCommand(DuplicateLinePattern, CanExecuteSingleItemCommand);
        SyncActionCommand = new ActionRelayParameterCommand(SyncAction);
        SortByFilterOptionCommand = new ActionRelayParameterCommand(SortBySelectedFilterOption);
        FilterForHideCloudPropertiesCommand =
            new ActionRelayCommand(FilterForHideCloudProperties, CanExecuteFilterCommands);
        ApplyShowOnlyOutOfSyncPropertiesFilterCommand = new ActionRelayCommand(ApplyShowOnlyOutOfSyncPropertiesFilter,
            CanExecuteFilterCommands);
        // Handed to the sync dialog and to per-item sync, so that when an upload replaces an item
        // this view model can drop the old one from its preview list.
        PrimaryItemReplacedCallback =
            (oldItem, newItem) => RemoveReplacedPrimaryItem(oldItem, newItem);
        // Neither task is awaited, so the dialog opens while sync info and preview images are
        // still loading.
        PopulateSyncInfoForAllElementsAsync().ConfigureAwait(false);
        AsyncUtils.ProcessInBatches(AllLinePatternsInScope, x => (x as RevitEntity)?.getPreviewImageAsync(),
            8).ConfigureAwait(false);
        // subscribe to context events
        if (Context.GuardianPropertyManager != null) {
            // Needed mainly in preview mode, where items removed by the manager must also leave
            // the copied preview list.
            Context.GuardianPropertyManager.PropertyItemsRemovedEvent += GuardianPropertyManager_PropertyItemsRemovedEvent;
        }
    }

    /// <summary>
    /// In all-patterns mode PreviewLinePatternsItems is null and nothing happens here, since
    /// AllLinePatternsInScope then reads the manager's list directly.
    /// </summary>
    private void GuardianPropertyManager_PropertyItemsRemovedEvent(List<IPropertyItem> propertyItems)
    {
        if (PreviewLinePatternsItems != null && PreviewLinePatternsItems.Any())
        {
            foreach (var removedItem in propertyItems)
            {
                if (PreviewLinePatternsItems.Contains(removedItem))
                {
                    PreviewLinePatternsItems.Remove(removedItem);
                }
            }
        }
    }

    private void EditLinePattern()
    {
        ShowToDoMessage();
    }

    private void AddNewLinePattern()
    {
        ShowToDoMessage();
    }

    /// <summary>
    /// Renames only the first selected item; the command is enabled only with exactly one
    /// selection, and an item without a name ends the method early.
    /// </summary>
    private void RenameLinePattern()
    {
        var linePatternElementToRename = SelectedLinePatternsList.FirstOrDefault();
        if (string.IsNullOrEmpty(linePatternElementToRename?.Name)) return;
        var selectedElementName = linePatternElementToRename?.Name;
        // True when the mapping interaction mode is not Readonly and the permanent mapping set
        // does not report a lock for the current project admin; a null anywhere in that chain
        // counts as no lock.
        var isMappingConfigLocked = Context.InvocationContext.InteractionMode_Mapping != GuardianInteractionMode.Readonly &&
                                    !(Context?.GuardianPropertyManager?.SessionMappingSet?.GetPermanentMappingSet()?.IsMappingConfigLockedForCurrentProjectAdmin() ?? false);
        var renameVM = new RenameViewModel(linePatternElementToRename, selectedElementName, isMappingConfigLocked, AssociatedWindow?.GetWindow(), true);
        var newName = renameVM.NewName;
        // A one-time mapping is made unless the user chose to create a saved mapping.
        var createOneTimeMapping = !renameVM.CreateSavedMapping;
        var docWrapper = new RevitDocumentWrapper(RevitDocument);
        if (renameVM.DialogResult)
        {
            // The list is refreshed only for a non-blank name whose rename pipeline returned true.
            if (!string.IsNullOrWhiteSpace(newName) && linePatternElementToRename != null &&
                RenameLinePatterns2(linePatternElementToRename, selectedElementName, newName, createOneTimeMapping,
                    docWrapper))
                RefreshProperty(nameof(LinePatternList));
        }
    }

    /// <summary>
    /// Runs the rename in stages, each gated on the result of the one before: set rename values on
    /// the entity, show the review dialog only when the rename value actually changed, then
    /// process, push analytics and update the item's history. Returns false as soon as a stage
    /// returns false.
    /// </summary>
    bool RenameLinePatterns2(IPropertyItem linePatternElementToRename, string selectedElementName,
        string newName, bool createOneTimeMapping, RevitDocumentWrapper docWrapper)
    {
        var processingContextCode = "Guardian Properties";
        var result = SyncBehaviorBase.Entity_SetRenameValues(newName, createOneTimeMapping, Context.DocumentEntityManager.DocumentWrapper,
            linePatternElementToRename, AssociatedWindow.GetWindow(), false, out var didRenameValueChange,
            Context.ElementRelationStore, Context.DocumentEntityManager, Context.InvocationContext, Context.UISettings, Context.GuardianPropertyManager);
        if (result)
        {
            bool isApproved;
            var options = ProcessingOptions.Create_Sync(processingContextCode);
            // When the value did not change, the review step is skipped and result keeps its true
            // value from the previous stage.
            if (didRenameValueChange)
                result = StandardPropertyExplorerBehavior.PresentReviewChanges(Context, AssociatedWindow.GetWindow(),
                    out isApproved, options, ListUtils.New(linePatternElementToRename));
            if (result)
            {
                var processingContext = PropertyProcessingContextFactory.Create(Context.InvocationContext, Context.GuardianContext, Context.DocumentEntityManager, Context.ElementRelationStore, Context.GuardianPropertyManager);
                // The steps from here act on SelectedLinePatternsList, a fresh copy of the
                // selection, which the command limits to the one item being renamed.
                Context.DocumentEntityManager.EnsureChangeRecords(SelectedLinePatternsList, null);
                processingContext.Process_ProjectProperties(options, Context.GuardianPropertyManager, SelectedLinePatternsList, false, AssociatedWindow.GetWindow());
                var doc = Context.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
                // The same changeset is pushed to analytics and then appended to the renamed
                // item's own history.
                var changeset = AnalyticsBuffer.Instance.CreateChangesetFromElements(doc,
                    Context.DocumentEntityManager.ProjectGuid, processingContextCode, SelectedLinePatternsList, false);
                AnalyticsStorageHelper.PushToAnaytics(doc, ListUtils.New(changeset),
                    Context.DocumentEntityManager.ProjectGuid);
                linePatternElementToRename.AcquireElementHistoryFromChangesetList(ListUtils.New<IChangeset>(changeset));
                // Brings the displayed property name in line with UPI.Name after processing.
                linePatternElementToRename.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName =
                    linePatternElementToRename.UPI.Name;
                RefreshProperty(nameof(LinePatternList));
            }
        }

        return result;
    }

    private void DuplicateLinePattern()
    {
        ShowToDoMessage();
    }

    /// <summary>
    /// Acts only with a non-empty selection and a document. The result of Entity_SetRemovalValues2
    /// gates the rest; after that the steps match the rename pipeline (change records, processing,
    /// analytics changeset) without a separate review step.
    /// </summary>
    private void DeleteLinePatternFromProject()
    {
        if (SelectedLinePatternsList != null && SelectedLinePatternsList.Count > 0 && RevitDocument != null)
        {
            var docManager = Context.DocumentEntityManager;
            var processingContext = PropertyProcessingContextFactory.Create(Context.InvocationContext, Context.GuardianContext, docManager, Context.ElementRelationStore, Context.GuardianPropertyManager);
            const string processingContextCode = "Guardian Properties";
            var options = ProcessingOptions.Create_Sync(processingContextCode);
            var approved = GuardianPropertyOperations.Entity_SetRemovalValues2(
                SelectedLinePatternsList.Select(x => (IPropertyBaseItem)x).ToList(),
                Context, AssociatedWindow);
            if (approved)
            {
                Context.DocumentEntityManager.EnsureChangeRecords(SelectedLinePatternsList, null);
                processingContext.Process_ProjectProperties(options, Context.GuardianPropertyManager, SelectedLinePatternsList, false, AssociatedWindow.GetWindow());
                var doc = docManager.DocumentWrapper.GetRevitDocument();
                var changeset = AnalyticsBuffer.Instance.CreateChangesetFromElements(doc,
                    docManager.ProjectGuid, processingContextCode, SelectedLinePatternsList, false);
                AnalyticsStorageHelper.PushToAnaytics(doc, ListUtils.New(changeset),
                    docManager.ProjectGuid);
                RefreshProperty(nameof(LinePatternList));
            }
        }
    }

    /// <summary>
    /// Opens a modal history dialog for the first selected item, owned by this dialog's window; the
    /// command enables this only for exactly one item that already has changesets.
    /// </summary>
    private void HistoryLinePattern()
    {
        var selectedGuardianTypeElement =
            SelectedLinePatternsList?.FirstOrDefault();
        if (selectedGuardianTypeElement != null)
        {
            var historyView = new PropertyHistoryView(OwnerWindow);
            var historyViewModel = new PropertyHistoryViewModel(ProjectCookie,
                RevitDocument, null, selectedGuardianTypeElement, historyView);
            historyViewModel.AssociatedWindow = historyView;
            historyView.DataContext = historyViewModel;
            historyView.ShowDialog();
        }
    }

    /// <summary>
    /// Upload mode opens the sync dialog with only the selected items whose IsSyncablePopulated is
    /// set, then refreshes the list after it closes if cloud items are hidden. Selection mode
    /// instead stores the first selected item in SelectedLinePattern, sets DialogResult and closes
    /// the owning window so the caller can read the choice.
    /// </summary>
    private void ProceedWithPrimaryAction()
    {
        if (IsDialogForUploadAndSync)
        {
            if (SelectedLinePatternsList != null)
            {
                var upsertViewModel = new SyncPropertiesViewModel(
                    SyncPropertiesViewModel.SyncPropertyUseCase.Upload,
                    SelectedLinePatternsList.Where(x => x.IsSyncablePopulated).ToList(),
                    Context, SyncDataProvider, PrimaryItemReplacedCallback);
                var linePatternUpsertView = new SyncPropertiesView(OwnerWindow);
                upsertViewModel.AssociatedWindow = linePatternUpsertView;
                linePatternUpsertView.DataContext = upsertViewModel;
                linePatternUpsertView.ShowDialog();
                if (HideLinePatternsInCloud)
                    RefreshProperty(nameof(LinePatternList));
            }
        }
        else
        {
            DialogResult = true;
            SelectedLinePattern =
                SelectedLinePatternsList?.FirstOrDefault();
            var window = AssociatedWindow.GetWindow();
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }
    }

    /// <summary>
    /// Syncs one item passed as the command parameter; anything that is not an IPropertyItem is
    /// ignored. The sync task is not awaited, so RefreshUpdatedItemMapping runs right after the
    /// sync starts rather than after it ends.
    /// </summary>
    private void SyncAction(object param)
    {
        if (param is IPropertyItem linePatternElement)
        {
            linePatternElement.SyncPropertyAsync(linePatternElement.Context, null, SyncDataProvider,
                AssociatedWindow.GetWindow(), true, PrimaryItemReplacedCallback).ConfigureAwait(false);
            (linePatternElement as RevitEntity)?.RefreshUpdatedItemMapping(linePatternElement.GPM);
        }
    }

    /// <summary>
    /// A null parameter does nothing. Otherwise the value goes through Convert.ToInt32 and is cast
    /// to SortPropertiesBy, and the three flags are kept mutually exclusive, because
    /// GetLinePatterns checks name, then author, then date. A value matching no case leaves the
    /// flags as they were but still refreshes.
    /// </summary>
    private void SortBySelectedFilterOption(object value)
    {
        if (value != null)
        {
            switch ((SortPropertiesBy)Convert.ToInt32(value))
            {
                case SortPropertiesBy.Name:
                    IsSortByAuthor = IsSortByDate = false;
                    IsSortByName = true;
                    break;
                case SortPropertiesBy.Author:
                    IsSortByName = IsSortByDate = false;
                    IsSortByAuthor = true;
                    break;
                case SortPropertiesBy.Date:
                    IsSortByName = IsSortByAuthor = false;
                    IsSortByDate = true;
                    break;
            }

            RefreshProperty(nameof(LinePatternList));
        }
    }

    /// <summary>
    /// Also used as the DeleteAction of its filter tag, so removing the tag toggles the filter back
    /// off.
    /// </summary>
    private void FilterForHideCloudProperties()
    {
        HideLinePatternsInCloud = !HideLinePatternsInCloud;
        FilterLinePatternContents();
    }

    /// <summary>
    /// Like the cloud toggle, this doubles as its tag's DeleteAction.
    /// </summary>
    private void ApplyShowOnlyOutOfSyncPropertiesFilter()
    {
        ShowOnlyOutOfSyncProperties = !ShowOnlyOutOfSyncProperties;
        FilterLinePatternContents();
    }

    /// <summary>
    /// Rebuilds the visible list on every read of LinePatternList: start from the scope, keep only
    /// linked items not in sync if that filter is on, drop items with a cloud match if hidden, keep
    /// LinePattern types, apply the search, then sort. With no sort flag set, the scope order is
    /// kept.
    /// </summary>
    private List<IPropertyItem> GetLinePatterns()
    {
        var orderedProperties = AllLinePatternsInScope;
        if (ShowOnlyOutOfSyncProperties)
            orderedProperties = orderedProperties.Where(x => !x.IsInSync && x.IsLinked);
        if (HideLinePatternsInCloud)
            orderedProperties = orderedProperties.Where(x => !x.IsMatchPresent);

        var list = orderedProperties.Select(x => x).Where(y => y.UPI.PropertyType == PropertyType.LinePattern)
            .ToList();
        list = SearchLinePatterns(list, SearchText).ToList();
        // Author sort uses each item's newest changeset's username; date sort puts the most recent
        // change first. An item with no changesets gets a null key, which OrderBy places first and
        // OrderByDescending places last. Example: A with no changes, B changed today, C changed
        // yesterday sort by date as B, C, A.
        if (IsSortByName)
            list = list.OrderBy(x => x?.Name).ToList();
        else if (IsSortByAuthor)
            list = list.OrderBy(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime)
                .FirstOrDefault()?.Username).ToList();
        else if (IsSortByDate)
            list = list.OrderByDescending(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime)
                .FirstOrDefault()?.ChangeDateLocalTime).ToList();
        return list.ToList();
    }


    /// <summary>
    /// Runs only when a manager and a list exist; the task is not awaited, so history arrives in
    /// the background.
    /// </summary>
    void fetchHistoryInBatchesAsync(List<IPropertyItem> orderedPropertyItems)
    {
        if (GPM != null && orderedPropertyItems != null)
            perform_FetchHistoryInBatchesAsync(GPM, ProjectCookie, RevitDocument, orderedPropertyItems, AssociatedWindow.GetWindow()).ConfigureAwait(false);
    }

    /// <summary>
    /// Pages through the items 20 at a time, awaiting each page before the next, and stops at the
    /// first empty page. Example: 45 items give pages of 20, 20 and 5, and the empty fourth page
    /// ends the loop. One history behavior, seeded with the project's buffered changesets and
    /// linked to a data provider that reports new changesets back to it, serves every page. Returns
    /// 1.
    /// </summary>
    public static async Task<int> perform_FetchHistoryInBatchesAsync(GuardianPropertyManager gpm, string projectCookie,
        Document revitDocument, List<IPropertyItem> orderedPropertyItems, Window ownerWindow)
    {
        var currentBatch = 0;
        var pageSize = 20;
        var lastBatchSize = 0;

        var HistoryBehavior = new StandardHistoryBehavior(propertyExplorerViewModel: null, ownerWindow: ownerWindow) {
            DocumentWrapper = gpm.MainDocumentWrapper,
            InMemoryChangesets = AnalyticsStorageHelper.GetBufferredChangesets(projectCookie, false, false)?
                .Select(x => (IChangeset)x).ToList()
        };
        var HistoryDataProvider = new ProjectHistoryDataProvider(null, ownerWindow,
            HistoryBehavior.NewChangesetArrived);
        HistoryBehavior.HistoryDataProvider = HistoryDataProvider;

        do
        {
            var batch = orderedPropertyItems.Skip(currentBatch * pageSize).Take(pageSize).ToList();
            lastBatchSize = batch.Count;
            if (lastBatchSize > 0)
                await GetHistoryForSelectedCloudPropertyAsync(HistoryBehavior, projectCookie, revitDocument, batch).ConfigureAwait(false);
            currentBatch++;
        } while (lastBatchSize > 0);

        return 1;
    }

    /// <summary>
    /// Runs the synchronous FilterHistoryStack inside a task from Task.Factory.StartNew and awaits
    /// it, with a new document wrapper made for each batch. Returns 1.
    /// </summary>
    static async Task<int> GetHistoryForSelectedCloudPropertyAsync(IPropertyExplorerHistoryBehavior historyBehavior,
        string projectCookie, Document revitDocument, IEnumerable<IPropertyItem> batch)
    {
        await Task.Factory.StartNew(() =>
            historyBehavior.FilterHistoryStack(projectCookie, batch.ToList(),
                new RevitDocumentWrapper(revitDocument))).ConfigureAwait(false);

        return 1;
    }

    /// <summary>
    /// In preview mode SyncedCloudPropertyState is null, so only the provider population runs.
    /// </summary>
    async Task PopulateSyncInfoForAllElementsAsync()
    {
        await PopulateSyncInfoForAllElementsAsync(SyncDataProvider, AllLinePatternsInScope, SyncedCloudPropertyState).ConfigureAwait(false);
    }

    /// <summary>
    /// Awaits the provider's population of sync info when it returns a task. Then, for each item
    /// whose SyncCookieGuid equals a deleted cloud property in the cleanup state, it finds the
    /// property that mapping now points to; if that one is in the synced list, it is added to the
    /// cloud entity bag and the item is marked in sync with it. A null or empty item list does
    /// nothing.
    /// </summary>
    public static async Task PopulateSyncInfoForAllElementsAsync(ISyncDataProvider SyncDataProvider, 
        IEnumerable<IPropertyItem> AllLinePatternsInProject, SyncedCloudPropertyState SyncedCloudPropertyState = null)
    {
        if (AllLinePatternsInProject?.Any() == true)
        {
            var populateTask = SyncDataProvider.PopulateSyncItems(AllLinePatternsInProject, false);
            if (populateTask != null)
                await populateTask.ConfigureAwait(false);
            // update the items that are matched to a deleted cloud property
            if (SyncedCloudPropertyState?.DeletedPropertyMappingDetails != null)
                foreach (var item in AllLinePatternsInProject.Where(x =>
                             SyncedCloudPropertyState.DeletedPropertyMappingDetails.Any(y =>
                                 string.Equals(y.CloudPropertyGuid, x.SyncCookieGuid))))
                {
                    var matchInDeleteMappingDetails =
                        SyncedCloudPropertyState.DeletedPropertyMappingDetails.FirstOrDefault(x =>
                            string.Equals(x.CloudPropertyGuid, item.SyncCookieGuid));
                    if (matchInDeleteMappingDetails != null)
                    {
                        var replacedProperty = SyncedCloudPropertyState.SyncedPropertyList.FirstOrDefault(x =>
                            string.Equals(x.CloudPropertyGuid,
                                matchInDeleteMappingDetails.EffectiveMappingDestinationGuid));
                        if (replacedProperty != null)
                        {
                            // The bag step runs only for a ProjectToCloudSyncDataProvider; with
                            // any other provider null is passed to Set_IsInSync.
                            var cloudItemInBag = (SyncDataProvider as ProjectToCloudSyncDataProvider)?.CloudDEM?.AddEntityToBag(replacedProperty, true, false, false);
                            item.Set_IsInSync(cloudItemInBag, false, false, false, true);
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Runs its work on the dialog window's dispatcher through Invoke, which blocks until it is
    /// done. oldItem leaves the preview list and the manager's bag only when it was in the preview
    /// list; the scope is refreshed only when a replacement exists. Returns true.
    /// </summary>
    public bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
    {
        AssociatedWindow?.GetWindow().Dispatcher.Invoke(() =>
        {
            if (PreviewLinePatternsItems?.Contains(oldItem) == true)
            {
                PreviewLinePatternsItems.Remove(oldItem);
                // remove from bag
                GPM?.DEM?.RemoveFromBag(oldItem);
            }
            //new item is added in bag by Upsert so no need to explicitly add it
            if (newItem != null)
                RefreshProperty(nameof(AllLinePatternsInScope));
            RefreshProperty(nameof(LinePatternList));
        });
        return true;
    }


    /// <summary>
    /// Lower-cases the phrase and returns the input unchanged when it is blank; otherwise keeps the
    /// items for which SearchInIPropertyItems matches. A null list with a non-blank phrase gives an
    /// empty collection.
    /// </summary>
    private IEnumerable<IPropertyItem> SearchLinePatterns(IEnumerable<IPropertyItem> linePatternList,
        string searchPhrase)
    {
        var phrase = searchPhrase?.ToLower();
        if (string.IsNullOrWhiteSpace(phrase))
            return linePatternList;

        var results = new ObservableCollection<IPropertyItem>();
        if (linePatternList == null)
            return results;
        {
            foreach (var item in linePatternList)
                if (item.SearchInIPropertyItems(phrase))
                    results.Add(item);
        }
        return results;
    }

    private void ShowToDoMessage()
    {
        MessageBox.Show(@"To be done!", @"To Do", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>
    /// Rename, edit and duplicate need exactly one selected item.
    /// </summary>
    private bool CanExecuteSingleItemCommand()
    {
        var result = false;
        if (SelectedLinePatternsList?.Count == 1)
            result = true;
        return result;
    }

    /// <summary>
    /// Delete accepts any non-empty selection.
    /// </summary>
    private bool CanExecuteDelete()
    {
        var result = false;
        if (SelectedLinePatternsList?.Count > 0)
            result = true;
        return result;
    }

    /// <summary>
    /// History needs exactly one selected item that already has at least one changeset.
    /// </summary>
    private bool CanExecuteHistory()
    {
        var result = false;
        var selectedType =
            SelectedLinePatternsList?.FirstOrDefault();
        if (SelectedLinePatternsList?.Count == 1 && selectedType != null)
            if (selectedType.ElementChangesets?.Count > 0)
                result = true;
        return result;
    }

    /// <summary>
    /// Selection mode needs only a non-null first item. Upload mode needs at least one selected
    /// item with IsSyncablePopulated, the same test used to filter items when the sync dialog
    /// opens.
    /// </summary>
    private bool CanExecuteProceedWithPrimaryAction()
    {
        if (!IsDialogForUploadAndSync)
            return SelectedLinePatternsList != null && SelectedLinePatternsList.FirstOrDefault() != null;

        // atleast one must be upsertable
        var result = false;
        if (SelectedLinePatternsList?.Where(x => x.IsSyncablePopulated).Any() == true) result = true;
        return result;
    }

    /// <summary>
    /// Filters are enabled only once every item in scope has sync info populated. A null scope
    /// disables them, while an empty scope enables them because Any returns false.
    /// </summary>
    bool CanExecuteFilterCommands()
    {
        return !(AllLinePatternsInScope?.Any(x => !x.IsSyncablePopulated) ?? true);
    }

    /// <summary>
    /// Rebuilds the removable filter tags from the search text and both toggles, then refreshes the
    /// list; no active filter gives an empty tag list. Clearing the search through its tag goes
    /// back through the SearchText setter, which calls this method again.
    /// </summary>
    private void FilterLinePatternContents()
    {
        var isSearchTextPresent = !string.IsNullOrWhiteSpace(SearchText);
        var newActiveFilterItems = new List<TaggbleItem>();
        if (isSearchTextPresent || HideLinePatternsInCloud || ShowOnlyOutOfSyncProperties)
        {
            if (isSearchTextPresent)
            {
                // The caption shows the substring from GetSearchContentSubstring, while the
                // tooltip keeps the full search text.
                var contentToShow = RevitUtils.GetSearchContentSubstring(SearchText);
                newActiveFilterItems.Add(new TaggbleItem
                {
                    Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, contentToShow),
                    ToolTipCaption = SearchText,
                    IsDeletable = true,
                    DeleteAction = () => { SearchText = string.Empty; }
                });
            }

            if (HideLinePatternsInCloud)
                newActiveFilterItems.Add(new TaggbleItem
                {
                    Caption = Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
                    IsDeletable = true,
                    DeleteAction = FilterForHideCloudProperties
                });
            if (ShowOnlyOutOfSyncProperties)
                newActiveFilterItems.Add(new TaggbleItem
                {
                    Caption = Resources.FilterMenu_ShowOnly_OutOfSync_Properties,
                    IsDeletable = true,
                    DeleteAction = ApplyShowOnlyOutOfSyncPropertiesFilter
                });
        }

        ActiveFilterInfo = newActiveFilterItems;
        RefreshProperty(nameof(LinePatternList));
    }

    /// <summary>
    /// Removes the handler added in the constructor so the manager's event no longer references
    /// this view model.
    /// </summary>
    protected override void DisposeManaged()
    {
        if (Context.GuardianPropertyManager != null)
        {
            Context.GuardianPropertyManager.PropertyItemsRemovedEvent -= GuardianPropertyManager_PropertyItemsRemovedEvent;
        }
    }
}
