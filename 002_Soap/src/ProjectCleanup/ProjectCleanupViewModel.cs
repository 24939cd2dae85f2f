/*
 * Backs the project cleanup window as its WPF view model over one Revit document. The constructor
 * builds a PropertyExplorerContext for the document, wires the commands and pushes new
 * ID-dictionary entries; Init then attaches the history behavior and its data provider. Most
 * commands and tree state are forwarded to a lazily created StandardPropertyExplorerBehavior, and
 * every history list is forwarded to the history behavior set in Init. Scans, cleanup and previews
 * run on the calling thread with the form's hit testing switched off, then refresh changesets,
 * sorting and tabs. The nested ElementRelationshipExport types turn the document-level relation
 * store into an XML file.
 */
using Autodesk.Revit.DB;
using Microsoft.Win32;
using Soap.Analytics;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Mapping.ClientModel.Factory;
using Soap.MessageDialogs;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.ProjectProperties;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;


namespace Soap.ProjectCleanup
{
    public class ProjectCleanupViewModel : ViewModelBase, IPropertyExplorerViewModel
    {
        /// <summary>
        /// Null until Init assigns a StandardHistoryBehavior. Every history property and both
        /// transaction preview commands dereference it, so none of them may be read before Init
        /// runs.
        /// </summary>
        IPropertyExplorerHistoryBehavior historyBehavior = null;
        Dispatcher dispatcher;
        Document document;
        string projectCookieGuid;
        /// <summary>
        /// Becomes true only when a full suggestion scan finishes without being cancelled. The scan
        /// command's CanExecute reads this field, so the command stays disabled from then on.
        /// </summary>
        bool isScanForSuggestionsUsed = false;
        IPropertyExplorerBehavior _behavior;
        public System.Windows.Window ParentView => AssociatedWindow?.GetWindow();
        public IPropertyExplorerBehavior Behavior
        {
            // Created on first read and then reused, so every forwarding property below talks to
            // the same behavior instance, which is given this view model.
            get => _behavior ?? (_behavior = new StandardPropertyExplorerBehavior(this));
        }
        public ActionRelayCommand RenameCommand { get => Behavior.RenameCommand; }
        public ActionRelayCommand MappingCommand { get => Behavior.MappingCommand; }
        public ActionRelayCommand RemoveMappingCommand { get => Behavior.RemoveMappingCommand; }
        public ActionRelayCommand ToggleOneTimeMappingCommand { get => Behavior.ToggleOneTimeMappingCommand; }
        public ActionRelayParameterCommand ToggleCleanupCommand { get => Behavior.ToggleCleanupCommand; }
        /// <summary>
        /// Reads HistoryBehavior, which is null until Init, so a binding that evaluates this
        /// earlier throws. The HistoryBehavior setter raises change notifications for both
        /// transaction commands once it is assigned.
        /// </summary>
        public ActionRelayParameterCommand PreviewMonitoredTransasctionCommand { get => HistoryBehavior.PreviewMonitoredTransasctionCommand; }
        public ActionRelayParameterCommand PreviewUnmonitoredTransasctionCommand { get => HistoryBehavior.PreviewUnmonitoredTransasctionCommand; }
        public ActionRelayCommand ScanProjectSuggestionsCommand { get; }
        public ActionRelayParameterCommand ScanProjectSuggestionsForSinglePropertyTypeCommand { get; }
        public ActionRelayParameterCommand ScanProjectDuplicateFamiliesCommand { get; }
        public ActionRelayCommand ContentCleanupCommand { get => Behavior.ContentCleanupCommand; }
        public ActionRelayCommand ShowInProjectCommand { get; }
        public ActionRelayCommand ExportUsageCommand { get; }
        public ActionRelayCommand ReviewChangesCommand { get => Behavior.ReviewChangesCommand; }
        public ActionRelayCommand FilterForMappedElementsCommand => Behavior.FilterForMappedElementsCommand;
        public ActionRelayCommand FilteroutNonDeletableElementsCommand => Behavior.FilteroutNonDeletableElementsCommand;
        public ActionRelayCommand FilterForUnusedElementsCommand => Behavior.FilterForUnusedElementsCommand;
        public ActionRelayCommand FilterForDuplicateElementsCommand => Behavior.FilterForDuplicateElementsCommand;
        public ActionRelayCommand ExpandCommand => Behavior.ExpandCommand;
        public ActionRelayCommand CollapseCommand => Behavior.CollapseCommand;
        public ActionRelayCommand ExpandAllCommand => Behavior.ExpandAllCommand;
        public ActionRelayCommand CollapseAllCommand => Behavior.CollapseAllCommand;
        public ActionRelayCommand ToggleShowMoreLessCommand { get => Behavior.ToggleShowMoreLessCommand; }
        public ActionRelayCommand ShowCacheCommand { get => Behavior.ShowCacheCommand; }
        /// <summary>
        /// The setter compares against the behavior's current collection and writes straight
        /// through to the behavior, so the view model keeps no copy of its own.
        /// </summary>
        public ObservableCollection<ContextCommandViewModel> LoaderItemsContext { get => Behavior.LoaderItemsContext; set { if (Equals(LoaderItemsContext, value)) return; Behavior.LoaderItemsContext = value; NotifyPropertyChanged(nameof(LoaderItemsContext)); } }

        public ActionRelayCommand MappingLayersCommand { get => Behavior.MappingLayersCommand; }
        public ActionRelayCommand ResetMappingsCommand { get => Behavior.ResetMappingsCommand; }
        public ActionRelayCommand RemoveAllMappingsCommand { get => Behavior.RemoveAllMappingsCommand; }
        public ActionRelayCommand RemoveSavedMappingsCommand { get => Behavior.RemoveSavedMappingsCommand; }
        public ActionRelayParameterCommand CheckCommand { get => Behavior.CheckCommand; }
        public ActionRelayCommand PreviewPropertyItemsCommand { get; }
        public ActionRelayCommand CloseCommand { get; }
        /// <summary>
        /// Order matters here. The ID-dictionary snapshot is taken before LoadContent_Light builds
        /// the context, and the later push compares against that snapshot. ProjectCookie must be
        /// set before the push because the request carries it. The command predicates read GPM and
        /// other state only when queried, so creating them before the context exists does no harm.
        /// </summary>
        public ProjectCleanupViewModel(Document document)
        {
            // Dispatcher.FromThread returns null when the constructing thread has no dispatcher
            // yet; the value is stored through UIDispatcher.
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            this.Document = document;
            // Snapshot of the session's ID dictionary before any context is loaded; ToList freezes
            // it. A null dictionary leaves the snapshot null, and PushIdDictionaryEntries then
            // lets every current entry through.
            var returnValue = RevitSessionLocal.Instance.GetIDDictionary(Document)?.ToList();

            // Enabled until one full scan completes without cancel.
            ScanProjectSuggestionsCommand = new ActionRelayCommand(ScanProjectSuggestions, () => !isScanForSuggestionsUsed);
            // CanExecute is IsPropertyTypeDuplicatesCheckedPending. Besides answering, it writes
            // the checked state into ProjectGPM and GPM each time WPF re-queries it.
            ScanProjectSuggestionsForSinglePropertyTypeCommand = new ActionRelayParameterCommand(ScanProjectSuggestionsForSinglePropertyType, IsPropertyTypeDuplicatesCheckedPending);
            // The parameter is ignored by CanExecute: once a family duplicate scan has finished,
            // the command is disabled for every parameter.
            ScanProjectDuplicateFamiliesCommand = new ActionRelayParameterCommand(ScanProjectDuplicateFamilies, x => !IsFamilyDuplicateChecked);
            // Enabled only when the selected rows in the other-using list contain instances that
            // ShowInProject can turn into element IDs.
            ShowInProjectCommand = new ActionRelayCommand(ShowInProject, () => RelationResult.AreThereFilterGroupedFlatWrapperForInstances(this.Behavior.OtherUsingSelectedProperties_SelectedItems_casted));
            // ExportUsage is static, so the lambda hands it the cookie, manager and window as they
            // are at execution time. GPM's null-conditional keeps CanExportUsage false while the
            // relation store is missing.
            ExportUsageCommand = new ActionRelayCommand( () => ExportUsage(this.ProjectCookie, GPM, this.AssociatedWindow), () => CanExportUsage(this.GPM?.DocumentLevelElementRelationStore));
            // Setting the cookie raises notifications for IsAdminUser and the mode properties
            // computed from it.
            this.ProjectCookie = document.GetSoapDocumentCookie();
            PreviewPropertyItemsCommand = new ActionRelayCommand(PreviewElement, CanExecutePreviewCommand);
            CloseCommand = new ActionRelayCommand(CloseProjectProperties);
            // Builds the PropertyExplorerContext. GPM, DEM, Title and all other context-derived
            // properties work only after this call.
            LoadContent_Light();

            // Pushes only the entries that appeared in the session dictionary after the snapshot
            // above, which includes any added while the context was loading.
            PushIdDictionaryEntries(returnValue);  

            // Null when the session has no workspace info.
            this.WorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;

            #pragma warning disable CS0618 // Type or member is obsolete
            // Refreshes IsAdminUser now that ProjectCookie is known, because its value depends on
            // the cookie's admin rights.
            RefreshProperty(nameof(IsAdminUser));
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Must run after construction. The behavior is created before the data provider, and
        /// populateInMemoryChangsets runs before InitDataLoading. This way, locally buffered
        /// changesets reach MasterChangesetList and the history lists before the provider's loading
        /// is started.
        /// </summary>
        public void Init(Window ownerWindow, ChangesetV2 changesetToPreselect)
        {
            HistoryBehavior = new StandardHistoryBehavior(this, ownerWindow);
            // The one history list shows the added changesets (ProjectHistory), as the company
            // window's does, so its selection is the one read for the history filter.
            HistoryBehavior.LastChangeType = MelreNix.Analytics.POCO.ChangeType.Added;
            // NewChangesetArrived is the callback for changesets the provider delivers later.
            HistoryDataProvider = new ProjectHistoryDataProvider(this, ownerWindow, NewChangesetArrived);
            HistoryBehavior.HistoryDataProvider = HistoryDataProvider;
            populateInMemoryChangsets(changesetToPreselect);
            HistoryDataProvider.InitDataLoading();
            // With a preselected changeset the view is told the history tab selection is final,
            // so the filter below keeps it selected while the tree is narrowed to it.
            // AssociatedWindow must already be set at this point, because it is dereferenced
            // without a null check.
            if (changesetToPreselect != null)
            {
                var view = AssociatedWindow.GetWindow() as ProjectCleanupView;
                view?.SetHistoryTabSelectionFinalized();
                SetSelectedProjectHistoryChangesets(new List<IChangeset> { changesetToPreselect });
            }

            DEM.FillPatterns_InScope.ToList().Select(x => x.SyncCookieGuid).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
        }

        /// <summary>
        /// Decides preview enablement in two passes. First, some selected node must wrap a property
        /// item with a UPI and a syncable PropertyType; for system families that node also needs a
        /// GuardianPropertyKind that GlobalSync accepts. Second, for shared parameters at least one
        /// selected item must also pass IsSyncablePropertyItem. Example: a selected shared
        /// parameter that is syncable by type but fails IsSyncablePropertyItem gives false on its
        /// own, and true once a second item passing both checks is selected.
        /// </summary>
        bool CanExecutePreviewCommand()
        {
            bool result = false;

            // Shared first-pass test. The chained null checks stop nodes that wrap other payloads,
            // or property items without a UPI, from enabling the command.
            Func<PropertyHierarchyItem, bool> elementFilter = x => x.IsPayloadAsIPropertyItem  && x.PayloadAsIPropertyItem != null && x.PayloadAsIPropertyItem.UPI != null && GlobalSync.IsSyncablePropertyType(x.PayloadAsIPropertyItem.PropertyType);

            if (this.SelectedPropertyType == PropertyType.SystemFamily)
            {
                // The trailing ?? false makes a null selection disable the command for system
                // families.
                result = SelectedElements?.Where(elementFilter)?.Where(x => x.PayloadAsIPropertyItem?.GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.GuardianPropertyKind != null)?.Any(x => GlobalSync.IsSyncablePropertyKind(x.PayloadAsIPropertyItem.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind)) ?? false;
            }
            else
            {
                result = SelectedElements.Any(elementFilter);
            }

            if (result)
            {
                if (this.SelectedPropertyType == PropertyType.SharedParameter)
                {
                    result = SelectedElements.Any(x => x.IsPayloadAsIPropertyItem && x.PayloadAsIPropertyItem != null && GlobalSync.IsSyncablePropertyItem(x.PayloadAsIPropertyItem));
                }
            }

            return result;
        }

        /// <summary>
        /// Opens a modal preview window for the selected syncable items of the current type, then
        /// refreshes history and selection. Material, Subcategory and ViewTemplate open nothing but
        /// still fall through to the refresh steps after the switch, as does any type without a
        /// case.
        /// </summary>
        private void PreviewElement()
        {
            if (SelectedElements?.Count() > 0)
            {
                var selectedPreviewElements = GetPreviewElements()?.ToList();

                // Returns before any refresh when no selected node passes GetPreviewElements.
                if (selectedPreviewElements == null || !selectedPreviewElements.Any())
                {
                    return;
                }

                switch (SelectedPropertyType)
                {
                case PropertyType.Material:
                    break;
                case PropertyType.Subcategory:
                    break;
                case PropertyType.ViewTemplate:
                    break;
                case PropertyType.FillPattern:


                    // Each case follows one pattern. It builds the window owned by ParentView and
                    // creates its view model in a using block. It binds both ways through
                    // AssociatedWindow and DataContext and shows the window modally. Finally it
                    // clears DataContext before the using block disposes the view model, so the
                    // closed window no longer binds to a disposed object.
                    ProjectFillPatternView fillPatternView = new ProjectFillPatternView(ParentView);
                    using (var fillPatternViewModel = ProjectFillPatternViewModel.Create_forPreview(Context, selectedPreviewElements, fillPatternView))
                    {
                        fillPatternViewModel.AssociatedWindow = fillPatternView;
                        fillPatternView.DataContext = fillPatternViewModel;
                        fillPatternView.ShowDialog();

                        
                        fillPatternView.DataContext = null;
                    }
                    break;
                case PropertyType.LineStyle:
                    ProjectLineStylesView lineStylesView = new ProjectLineStylesView(ParentView);
                    using (ProjectLineStylesViewModel viewModel = ProjectLineStylesViewModel.Create(Context, selectedPreviewElements, lineStylesView))
                    {
                        viewModel.AssociatedWindow = lineStylesView;
                        lineStylesView.DataContext = viewModel;
                        lineStylesView.ShowDialog();
                        lineStylesView.DataContext = null;
                    }
                    break;
                case PropertyType.LinePattern:
                    ProjectLinePatternView linePatternView = new ProjectLinePatternView(ParentView);
                    using (ProjectLinePatternViewModel viewModel2 = ProjectLinePatternViewModel.Create_forPreview(Context, selectedPreviewElements, linePatternView))
                    {
                        viewModel2.AssociatedWindow = linePatternView;
                        linePatternView.DataContext = viewModel2;
                        linePatternView.ShowDialog();
                        linePatternView.DataContext = null;
                    }
                    break;
                case PropertyType.ViewFilter:
                    ProjectViewFiltersView viewFiltersView = new ProjectViewFiltersView(ParentView);
                    using (ProjectViewFiltersViewModel viewModel3 = ProjectViewFiltersViewModel.Create(Context, selectedPreviewElements, viewFiltersView))
                    {
                        viewModel3.AssociatedWindow = viewFiltersView;
                        viewFiltersView.DataContext = viewModel3;
                        viewFiltersView.ShowDialog();
                        viewFiltersView.DataContext = null;
                    }
                    break;
                case PropertyType.SystemFamily:
                    ProjectSystemFamilyTypesView systemFamilyTypesView = new ProjectSystemFamilyTypesView(ParentView);
                    // Only system family items whose GuardianPropertyKind passes
                    // IsSyncablePropertyKind are handed to the preview.
                    var sysFamilyProperties = selectedPreviewElements.Where(x => GlobalSync.IsSyncablePropertyKind(x.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind)).ToList();

                    using (ProjectSystemFamilyTypeViewModel viewModel4 = ProjectSystemFamilyTypeViewModel.CreateForPreview(Context, sysFamilyProperties, systemFamilyTypesView))
                    {
                        viewModel4.AssociatedWindow = systemFamilyTypesView;
                        systemFamilyTypesView.DataContext = viewModel4;
                        systemFamilyTypesView.ShowDialog();
                        systemFamilyTypesView.DataContext = null;
                    }
                    break;
                case PropertyType.SharedParameter:
                    // Tells the shared parameter window whether the manager's main document is a
                    // family document; a missing context or document counts as a project.
                    var doc1 = Context?.GuardianPropertyManager?.MainDocumentWrapper?.GetRevitDocument();
                    ProjectSharedParametersView SharedParameterView = new ProjectSharedParametersView(ParentView, doc1?.IsFamilyDocument ?? false);
                    // Narrows to items GlobalSync accepts one by one, matching the second check in
                    // CanExecutePreviewCommand.
                    var validSelection = selectedPreviewElements.Where(x => GlobalSync.IsSyncablePropertyItem(x)).ToList();
                    using (ProjectSharedParametersViewModel viewModel5 = ProjectSharedParametersViewModel.Create(Context, validSelection, SharedParameterView))
                    {
                        viewModel5.AssociatedWindow = SharedParameterView;
                        SharedParameterView.DataContext = viewModel5;
                        SharedParameterView.ShowDialog();
                        SharedParameterView.DataContext = null;
                    }
                    break;
                default:
                    break;
                }

                // After the dialog closes, buffered changesets are reloaded so any buffered while
                // it was open reach history. The tree is then resorted for the current type and
                // the selection-dependent panels are recomputed.
                populateInMemoryChangsets();
                this.View?.SortTreeviewAfterProcess(SelectedPropertyType);
                View?.EnsureHistoryTab(false);
                ContentSelectionChanged();
            }
        }

        /// <summary>
        /// Forwards provider changesets to the history behavior. When the tree has no selection,
        /// the view is also asked to fetch data for its active list.
        /// </summary>
        private void NewChangesetArrived(IEnumerable<IChangeset> newRecords)
        {
            HistoryBehavior.NewChangesetArrived(newRecords);
            if (SelectedElements?.Any() != true)
            {
                View.FetchDataForActiveUnderThreasold();
            }
        }

        /// <summary>
        /// Yields the property items behind selected nodes whose type is syncable and whose
        /// UPI.Type passes ReflectionUtils.Is against Element or Category. Evaluation is deferred,
        /// so each enumeration rereads SelectedElements.
        /// </summary>
        public IEnumerable<IPropertyItem> GetPreviewElements() => SelectedElements.Where(x => x.IsPayloadAsIPropertyItem && GlobalSync.IsSyncablePropertyType(x.PayloadAsIPropertyItem.PropertyType) && (ReflectionUtils.Is(x.PayloadAsIPropertyItem.UPI.Type, typeof(Element)) || ReflectionUtils.Is(x.PayloadAsIPropertyItem.UPI.Type, typeof(Category)))).Select(x => x.PayloadAsIPropertyItem);

        /// <summary>
        /// Sends only entries that are new since the constructor's snapshot. The dictionary is read
        /// again, every entry whose Key.RUid matches a snapshot key is dropped, and each survivor
        /// becomes an IdDictionaryDTO with 1. Example: snapshot keys a and b with current keys a, b
        /// and c send one DTO for c; a null snapshot sends all three.
        /// </summary>
        private void PushIdDictionaryEntries(List<KeyValuePair<PropertyIdentityInfo, long>> idPairs)
        {
            RequestIdDictionaryData requestIdDictionaryData = new RequestIdDictionaryData
            {
                ProjectCookie = this.ProjectCookie,
                IdDictionaryEntryList = new List<IdDictionaryDTO>()
            };
            // The null-conditional spans the whole chain, so a null dictionary replaces the list
            // with null and the count check below skips the push.
            requestIdDictionaryData.IdDictionaryEntryList = RevitSessionLocal.Instance.GetIDDictionary(Document)?.ToList()
            .Where(x => idPairs == null || !idPairs.Any(y => string.Equals(y.Key.RUid, x.Key.RUid)))
            .Select(x=>new IdDictionaryDTO(x.Key,1)).ToList();

            if (requestIdDictionaryData?.IdDictionaryEntryList?.Count > 0)
            {
                // Started without awaiting, so the constructor returns before the push completes
                // and the returned count is not read here.
                perform_PushIdDictionaryEntries(requestIdDictionaryData).ConfigureAwait(false);
            }
        }

        async Task<int> perform_PushIdDictionaryEntries(RequestIdDictionaryData  reqData)
        {
            return await MelreNixAppHelper.Instance.PushIDDictionaryAsync(reqData).ConfigureAwait(false);
        }

        /// <summary>
        /// Advanced mode needs both admin rights for the current cookie and the persisted UI flag.
        /// The setter stores value &amp;&amp; IsAdminUser, so a non-admin who turns it on persists
        /// false and the getter stays false.
        /// </summary>
        public bool IsAdvancedModeOn
        {
            get => IsAdminUser && PersistentUIStateManager.Instance.IsUIAdvanceModeOn;
            set
            {
                if (IsAdvancedModeOn == value) return;
                PersistentUIStateManager.Instance.IsUIAdvanceModeOn = value && IsAdminUser;
                RefreshProperty(nameof(IsAdvancedModeOn));
                RefreshProperty(nameof(AdvanceModeToggleCaption));
                NotifyPropertyChanged(nameof(AdvanceModeToggleCaption));
                NotifyPropertyChanged(nameof(IsAdvancedModeOn));
            }
        }

        /// <summary>
        /// Property types whose single-type duplicate scan has completed.
        /// ScanProjectSuggestionsForSinglePropertyType fills it, and
        /// IsPropertyTypeDuplicatesChecked hands it to GPM.
        /// </summary>
        private List<PropertyType> _duplicateCheckFinished = new List<PropertyType>();
 
        /// <summary>
        /// Shows the ShowLess text while advanced mode is on and the ShowMore text otherwise.
        /// </summary>
        public string AdvanceModeToggleCaption => IsAdvancedModeOn ? Resources.ContentLoader_View_ShowLess : Resources.ContentLoader_View_ShowMore;

        public bool CurrentDocHasMappingsWithDescription => Behavior.CurrentDocHasMappingsWithDescription;

        /// <summary>
        /// The toggle is offered only to admins, and only when the behavior reports mappings with
        /// descriptions in the current document.
        /// </summary>
        public bool CanToggleShowMoreLess => IsAdminUser && CurrentDocHasMappingsWithDescription;

        /// <summary>
        /// IsAdminUser reads rights for this cookie, so changing the cookie also notifies it and
        /// the three properties computed from it.
        /// </summary>
        public string ProjectCookie
        {
            get => projectCookieGuid;
            set
            {
                if(string.Equals(projectCookieGuid, value)) return;
                projectCookieGuid = value;
                NotifyPropertyChanged(nameof(IsAdminUser));
                NotifyPropertyChanged(nameof(IsAdvancedModeOn));
                NotifyPropertyChanged(nameof(AdvanceModeToggleCaption));
                NotifyPropertyChanged(nameof(CanToggleShowMoreLess));
                NotifyPropertyChanged(nameof(ProjectCookie));
            }
        }
        
#pragma warning disable CS0618 // Type or member is obsolete
        /// <summary>
        /// Asks the session on every read; nothing is cached here.
        /// </summary>
        public bool IsAdminUser => RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(this.ProjectCookie);
#pragma warning restore CS0618 // Type or member is obsolete

        /// <summary>
        /// Appends ': ' and the session mapping set caption when one exists. Example: caption Set A
        /// gives the title resource followed by ': Set A'; a null or empty caption gives the
        /// resource alone.
        /// </summary>
        public string Title {
            get {
                string label = string.Empty;
                if (!string.IsNullOrEmpty(this?.GPM?.SessionMappingSet?.Caption))
                    label = ": " + this?.GPM?.SessionMappingSet?.Caption;

                return Resources.ProjectCleanupView_Title + label;
            }
        }

        public bool? IsFirstSelectedElementOneTimeMapping { get => Behavior.IsFirstSelectedElementOneTimeMapping; }

        public ElementRelationInfoStore ElementRelationLocalCache { get => Context.ElementRelationStore; }

        /// <summary>
        /// Private wrapper that raises change notification; the scan command's CanExecute reads the
        /// backing field directly.
        /// </summary>
        private bool IsScanForSuggestionsUsed
        {
            get => isScanForSuggestionsUsed; set
            {
                if (isScanForSuggestionsUsed == value) return;
                isScanForSuggestionsUsed = value;
                NotifyPropertyChanged(nameof(IsScanForSuggestionsUsed));
            }
        }

        public void ContentSelectionChanged()
        {
            // Lets the behavior recompute the selection-dependent panels; preview and cleanup call
            // it when they finish.
            Behavior.ContentSelectionChanged();
        }

        public void FilterHistoryStack()
        {
            // Filters history for the current project cookie, with both other filter arguments
            // left null.
            HistoryBehavior.FilterHistoryStack(this.ProjectCookie, null, null);
        }

        IHistoryDataProvider historyDataProvider;
        public IHistoryDataProvider HistoryDataProvider
        {
            get => historyDataProvider;
            set
            {
                if (Equals(historyDataProvider, value)) return;
                historyDataProvider = value;
                NotifyPropertyChanged(nameof(HistoryDataProvider));
            }
        }

        /// <summary>
        /// Null whenever the context or its manager is missing.
        /// </summary>
        public ISyncDataProvider SyncDataProvider => Context?.GuardianPropertyManager?.SyncDataProvider;

        string workspaceGuid;
        public string WorkspaceGuid
        {
            get => workspaceGuid;
            set
            {
                if (string.Equals(workspaceGuid, value, StringComparison.Ordinal)) return;
                workspaceGuid = value;
                NotifyPropertyChanged(nameof(WorkspaceGuid));
            }
        }

        /// <summary>
        /// Changing the type also invalidates PropertyTypeToolTip, which is computed from it.
        /// </summary>
        public PropertyType? SelectedPropertyType { get => selectedPropertyType; set
            {
                if (object.Equals(selectedPropertyType, value)) return;
                selectedPropertyType = value;
                NotifyPropertyChanged(nameof(PropertyTypeToolTip));
                NotifyPropertyChanged(nameof(SelectedPropertyType));
            }
        }

        PropertyType? selectedPropertyType;
        /// <summary>
        /// Returns an empty string for Material, Subcategory, ViewTemplate, null and any type
        /// without a case. Otherwise it returns the Preview resource, a space and the type's
        /// caption. Example: FillPattern gives Resources.Preview, a space, then
        /// Caption_FillPattern_SingularOrPlural.
        /// </summary>
        public string PropertyTypeToolTip
        {
            get
            {
                string toolTip = Resources.Preview;
                string toolTipContent = string.Empty;

                switch (SelectedPropertyType)
                {
                    case PropertyType.Material:
                        break;

                    case PropertyType.Subcategory:
                        break;

                    case PropertyType.ViewTemplate:
                        break;

                    case PropertyType.FillPattern:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_FillPattern_SingularOrPlural);
                        break;

                    case PropertyType.LineStyle:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_LineStyle_SingularOrPlural);
                        break;

                    case PropertyType.LinePattern:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_LinePattern_SingularOrPlural);
                        break;

                    case PropertyType.ViewFilter:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_ViewFilter_SingularOrPlural);
                        break;
                    case PropertyType.SystemFamily:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_SystemFamilyType_SingularOrPlural);
                        break;

                    case PropertyType.SharedParameter:
                        toolTipContent = string.Concat(toolTip, " ", Resources.Caption_SharedParameter_SingularOrPlural);
                        break;

                    default:
                        break;
                }

                return toolTipContent;
            }
        }

        /// <summary>
        /// Starts with project-properties defaults. CleanupContent writes into it during a run and
        /// replaces it with fresh defaults afterwards.
        /// </summary>
        ProcessingOptions processingOptions = ProcessingOptions.Create_ProjectProperties();

        #region IPropertyExplorerViewModel Properties
        public IPropertyItem LastSelectedEntity { get => Behavior.LastSelectedEntity; }
        /// <summary>
        /// Every history property reads through this object, so the setter raises change
        /// notification for each of them as well as for itself.
        /// </summary>
        public IPropertyExplorerHistoryBehavior HistoryBehavior
        {
            get => historyBehavior; set
            {
                if (Equals(historyBehavior, value)) return;
                historyBehavior = value;
                NotifyPropertyChanged(nameof(PreviewMonitoredTransasctionCommand));
                NotifyPropertyChanged(nameof(PreviewUnmonitoredTransasctionCommand));
                NotifyPropertyChanged(nameof(ProjectHistory));
                NotifyPropertyChanged(nameof(ProjectHistory_modified));
                NotifyPropertyChanged(nameof(ProjectHistory_deleted));
                NotifyPropertyChanged(nameof(AllElementHistoryUnsegregated));
                NotifyPropertyChanged(nameof(AllElementHistory));
                NotifyPropertyChanged(nameof(AllElementHistory_modified));
                NotifyPropertyChanged(nameof(AllElementHistory_deleted));
                NotifyPropertyChanged(nameof(FilteredProjectHistory));
                NotifyPropertyChanged(nameof(FilteredProjectHistory_modified));
                NotifyPropertyChanged(nameof(FilteredProjectHistory_deleted));
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsAdded));
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsModified));
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsDeleted));
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetCasted));
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetUncasted));
                NotifyPropertyChanged(nameof(InMemoryChangesets));
                NotifyPropertyChanged(nameof(HistoryBehavior));
            }
        }

        /// <summary>
        /// Like the other history properties below, a pure pass-through: equality is checked
        /// against the behavior's current value, and the new value is stored only in the behavior.
        /// </summary>
        public IEnumerable<IChangeset> ProjectHistory
        {
            get => HistoryBehavior.ProjectHistory;
            set
            {
                if(Equals(ProjectHistory, value)) return;
                HistoryBehavior.ProjectHistory = value;
                NotifyPropertyChanged(nameof(ProjectHistory));
            }
        }
        public IEnumerable<IChangeset> ProjectHistory_modified
        {
            get => HistoryBehavior.ProjectHistory_modified;
            set
            {
                if(Equals(ProjectHistory_modified, value)) return;
                HistoryBehavior.ProjectHistory_modified = value;
                NotifyPropertyChanged(nameof(ProjectHistory_modified));
            }
        }
        public IEnumerable<IChangeset> ProjectHistory_deleted
        {
            get => HistoryBehavior.ProjectHistory_deleted;
            set
            {
                if(Equals(ProjectHistory_deleted, value)) return;
                HistoryBehavior.ProjectHistory_deleted = value;
                NotifyPropertyChanged(nameof(ProjectHistory_deleted));
            }
        }
        public List<IChangeset> AllElementHistoryUnsegregated
        { 
            get => HistoryBehavior.AllElementHistoryUnsegregated; 
            set 
            {
            if (Equals(AllElementHistoryUnsegregated, value)) return;
                HistoryBehavior.AllElementHistoryUnsegregated = value;
                NotifyPropertyChanged(nameof(AllElementHistoryUnsegregated)); 
            }
        }
        public IEnumerable<IChangeset> AllElementHistory { get => HistoryBehavior.AllElementHistory; set
            {
                if(Equals(AllElementHistory, value)) return;
                HistoryBehavior.AllElementHistory = value;
                NotifyPropertyChanged(nameof(AllElementHistory));
            }
        }
        public IEnumerable<IChangeset> AllElementHistory_modified { get => HistoryBehavior.AllElementHistory_modified; set 
            {
                if(Equals(AllElementHistory_modified, value)) return;
                HistoryBehavior.AllElementHistory_modified = value;
                NotifyPropertyChanged(nameof(AllElementHistory_modified));
            }
        }
        public IEnumerable<IChangeset> AllElementHistory_deleted { get => HistoryBehavior.AllElementHistory_deleted; set
            {
                if(Equals(AllElementHistory_deleted, value)) return;
                HistoryBehavior.AllElementHistory_deleted = value;
                NotifyPropertyChanged(nameof(AllElementHistory_deleted));
            }
        }
        public IEnumerable<IChangeset> FilteredProjectHistory
        {
            get => HistoryBehavior.FilteredProjectHistory; 
            set
            {
                if(Equals(FilteredProjectHistory, value)) return;
                HistoryBehavior.FilteredProjectHistory = value;
                NotifyPropertyChanged(nameof(FilteredProjectHistory));
            }
        }
        public IEnumerable<IChangeset> FilteredProjectHistory_modified
        {
            get => HistoryBehavior.FilteredProjectHistory_modified;
            set
            {
                if(Equals(FilteredProjectHistory_modified, value)) return;
                HistoryBehavior.FilteredProjectHistory_modified = value;
                NotifyPropertyChanged(nameof(FilteredProjectHistory_modified));
            }
        }
        public IEnumerable<IChangeset> FilteredProjectHistory_deleted
        {
            get => HistoryBehavior.FilteredProjectHistory_deleted;
            set
            {
                if(Equals(FilteredProjectHistory_deleted, value)) return;
                HistoryBehavior.FilteredProjectHistory_deleted = value;
                NotifyPropertyChanged(nameof(FilteredProjectHistory_deleted));
            }
        }
        /// <summary>
        /// Any selected node that wraps a property item counts, whatever its property type.
        /// </summary>
        public bool HasSelectedElementValidForHistory => SelectedElements.Any(x => x.IsPayloadAsIPropertyItem);
        
        public IList SelectedProjectHistoryChangesetsAdded
        {
            get => HistoryBehavior.SelectedProjectHistoryChangesetsAdded;
            set
            {
                if(Equals(SelectedProjectHistoryChangesetsAdded, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsAdded = value;
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsAdded));
            }
        }
        public IList SelectedProjectHistoryChangesetsModified
        {
            get => HistoryBehavior.SelectedProjectHistoryChangesetsModified;
            set
            {
                if(Equals(SelectedProjectHistoryChangesetsModified, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsModified = value;
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsModified));
            }
        }
        public IList SelectedProjectHistoryChangesetsDeleted
        {
            get => HistoryBehavior.SelectedProjectHistoryChangesetsDeleted;
            set
            {
                if(Equals(SelectedProjectHistoryChangesetsDeleted, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsDeleted = value;
                NotifyPropertyChanged(nameof(SelectedProjectHistoryChangesetsDeleted));
            }
        }
        public IList OtherUsingSelectedProperties_SelectedItems
        {
            get => Behavior.OtherUsingSelectedProperties_SelectedItems;
            set
            {
                if(Equals(OtherUsingSelectedProperties_SelectedItems, value)) return;
                Behavior.OtherUsingSelectedProperties_SelectedItems = value;
                NotifyPropertyChanged(nameof(OtherUsingSelectedProperties_SelectedItems));
            }
        }
        public ObservableCollection<IPropertyItem> SelectedElements_OtherUsingSelectedProperties
        {
            get => Behavior.SelectedElements_OtherUsingSelectedProperties;
            set
            {
                if (Equals(SelectedElements_OtherUsingSelectedProperties, value)) return;
                Behavior.SelectedElements_OtherUsingSelectedProperties = value;
                NotifyPropertyChanged(nameof(SelectedElements_OtherUsingSelectedProperties));
            }
        }
        public ObservableCollection<IPropertyItem> SelectedElements_SelectedPropertiesUsingOthers { get => Behavior.SelectedElements_SelectedPropertiesUsingOthers; set
            {
                if(Equals(SelectedElements_SelectedPropertiesUsingOthers, value))return;
                Behavior.SelectedElements_SelectedPropertiesUsingOthers = value;
                NotifyPropertyChanged(nameof(SelectedElements_SelectedPropertiesUsingOthers));
            }
        }
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get => Behavior.SelectionHandler_CurrentTab;
            set 
            {
                if(Equals(SelectionHandler_CurrentTab, value)) return;
                Behavior.SelectionHandler_CurrentTab = value;
                NotifyPropertyChanged(nameof(SelectionHandler_CurrentTab));
            }
        }
        public string SearchText
        {
            get => Behavior.SearchText;
            set
            {
                if (String.Equals(SearchText, value, StringComparison.Ordinal)) return;
                Behavior.SearchText = value;
                NotifyPropertyChanged(nameof(SearchText));
            }
        }
        public Dispatcher UIDispatcher
        {
            get => dispatcher;
            set
            {
                if (Equals(dispatcher, value)) return;
                dispatcher = value;
                NotifyPropertyChanged(nameof(UIDispatcher));
            }
        }

        /// <summary>
        /// Live selection of the current tab, as held by the behavior.
        /// </summary>
        public IEnumerable<PropertyHierarchyItem> SelectedElements => Behavior.SelectedElements;

        /// <summary>
        /// IsWorkShared and IsFamilyDocument are derived from the document, so replacing it
        /// notifies both.
        /// </summary>
        public Document Document
        {
            get => document;
            set
            {
                if (Equals(document, value)) return;
                document = value;
                NotifyPropertyChanged(nameof(IsWorkShared));
                NotifyPropertyChanged(nameof(IsFamilyDocument));
                NotifyPropertyChanged(nameof(Document));
            }
        }
        /// <summary>
        /// False when no document is set.
        /// </summary>
        public bool IsWorkShared => Document?.IsWorkshared ?? false;
        public bool IsFamilyDocument => Document?.IsFamilyDocument ?? false;
        #endregion

        #region History Management
        public void FilterContent(bool clearContent = true)
        {
            // CleanupContent passes false here, while SetSelectedProjectHistoryChangesets uses the
            // default of true.
            Behavior.FilterContent(clearContent);
        }

        public ActionRelayParameterCommand SyncActionCommand { get => Behavior.SyncActionCommand; }

        /// <summary>
        /// Null when there is no associated window, or when its window does not implement
        /// IPropertyExplorerView.
        /// </summary>
        public IPropertyExplorerView View { get => AssociatedWindow?.GetWindow() as IPropertyExplorerView; }
        public List<TaggbleItem> ActiveFilterInfoList
        {
            get => Behavior.ActiveFilterInfoList;
            set
            {
                if(Equals(ActiveFilterInfoList, value)) return;
                Behavior.ActiveFilterInfoList = value;
                NotifyPropertyChanged(nameof(ActiveFilterInfoList));
            }
        }

        /// <summary>
        /// Resets all four content filters, clears the history tab selection and empties the search
        /// text. Each assignment goes through its property, so the behavior is updated and change
        /// notifications fire.
        /// </summary>
        public void ClearAllContentFilters()
        {
            FilterForMappedEntities = false;
            FilterNonDeletableElements = false;
            FilterForUnusedEntities = false;
            FilterForDuplicateEntities = false;
            View?.ClearHistoryTabSelection();
            SearchText = string.Empty;
        }

        /// <summary>
        /// Each filter flag lives in the behavior, and unchanged values are skipped, so repeated
        /// assignment raises no notification.
        /// </summary>
        public bool FilterForMappedEntities { get => Behavior.FilterForMappedEntities; set
        {
                if (this.FilterForMappedEntities == value) return;
                Behavior.FilterForMappedEntities = value;
                NotifyPropertyChanged(nameof(FilterForMappedEntities));
        } 
        }
        public bool FilterNonDeletableElements { get => Behavior.FilterNonDeletableElements; set
        { 
                if (this.FilterNonDeletableElements == value) return;
                Behavior.FilterNonDeletableElements = value;
                NotifyPropertyChanged(nameof(FilterNonDeletableElements));
        }
        }
        public bool FilterForUnusedEntities { get => Behavior.FilterForUnusedEntities; set
            {
                if (this.FilterForUnusedEntities == value) return;
                Behavior.FilterForUnusedEntities = value;
                NotifyPropertyChanged(nameof(FilterForUnusedEntities));
            }
        }
        public bool FilterForDuplicateEntities { get => Behavior.FilterForDuplicateEntities; set
            {
                if (this.FilterForDuplicateEntities == value) return;
                Behavior.FilterForDuplicateEntities = value;
                NotifyPropertyChanged(nameof(FilterForDuplicateEntities));
            }
        }
        List<PropertyType> DuplicateCheckFinished { get => _duplicateCheckFinished; set {
                if(object.Equals(_duplicateCheckFinished, value)) return;
                _duplicateCheckFinished = value;
                NotifyPropertyChanged(nameof(this.DuplicateCheckFinished));
            }
        }
        /// <summary>
        /// CanExecute for the single-type scan. It is true only for a PropertyType argument whose
        /// scan has not completed; any other argument, including null, disables the command.
        /// </summary>
        private bool IsPropertyTypeDuplicatesCheckedPending(object propertyType)
        {
             return propertyType is PropertyType propertyType1 && this.DuplicateCheckFinished != null && !this.IsPropertyTypeDuplicatesChecked(propertyType1);
        }

        /// <summary>
        /// Answers whether the type is in DuplicateCheckFinished. As a side effect, it writes that
        /// answer to ProjectGPM.HasDuplicateProcessed and hands the current list to
        /// GPM.DuplicateProcessedCollection, so both managers are updated each time the command is
        /// re-queried.
        /// </summary>
        private bool IsPropertyTypeDuplicatesChecked(PropertyType propertyType)
        {
            if (this.DuplicateCheckFinished != null)
            {
                bool returnValue = this.DuplicateCheckFinished.IsPresent(propertyType);
                this.ProjectGPM.HasDuplicateProcessed = returnValue;
                this.GPM.DuplicateProcessedCollection = this.DuplicateCheckFinished;
                return returnValue;
            }
            return false;
        }

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public List<PropertyType?> ForProjectPropertyTypes => new List<PropertyType?>() { PropertyType.FillPattern, PropertyType.LinePattern };

        bool isFamilyDuplicateChecked = false;
        bool IsFamilyDuplicateChecked
        {
            get => isFamilyDuplicateChecked;
            set
            {
                if (isFamilyDuplicateChecked == value) return;
                isFamilyDuplicateChecked = value;
                NotifyPropertyChanged(nameof(IsFamilyDuplicateChecked));
            }
        }

        /// <summary>
        /// Any PropertyType argument triggers the same ExternalFamily scan with family duplicate
        /// detection on; the specific value is not used. The flag is set only when the scan was not
        /// cancelled, so a cancelled scan can be run again.
        /// </summary>
        private void ScanProjectDuplicateFamilies(object propertyTypeObject) 
        {
            if (propertyTypeObject is PropertyType)
            {
                if (!IsFamilyDuplicateChecked)
                {
                    if (ScanProjectSuggestions(ListUtils.New(PropertyType.ExternalFamily),true))
                    {
                        IsFamilyDuplicateChecked = true;
                    }
                }
            }
        }
        /// <summary>
        /// Scans one property type with family duplicate detection off. After an uncancelled scan,
        /// the type is recorded once in DuplicateCheckFinished, which disables the command for that
        /// type. Example: cancelling a FillPattern scan leaves the list unchanged, so the command
        /// stays enabled for FillPattern.
        /// </summary>
        private void ScanProjectSuggestionsForSinglePropertyType(object propertyTypeObject)
        {
            if (propertyTypeObject is PropertyType propertyType1 && this.DuplicateCheckFinished != null)
            {
                PropertyType propertyType = (PropertyType)propertyTypeObject;
                if (!IsPropertyTypeDuplicatesChecked(propertyType))
                {
                    if (ScanProjectSuggestions(ListUtils.New((PropertyType)propertyTypeObject),false))
                    {
                        if (!this.DuplicateCheckFinished.Contains(propertyType))
                            this.DuplicateCheckFinished.Add(propertyType);
                    }
                }
            }
        }

        /// <summary>
        /// Full scan with a null type list and a null family flag. IsScanForSuggestionsUsed becomes
        /// true only when the scan was not cancelled, which disables ScanProjectSuggestionsCommand.
        /// </summary>
        private void ScanProjectSuggestions() { IsScanForSuggestionsUsed = ScanProjectSuggestions(null, null); }

        /// <summary>
        /// Runs GPM.ScanForSuggestionsInline synchronously behind a progress dialog with a range of
        /// 100, and returns true unless the user cancelled. The cancel callback only sets a
        /// captured local and returns true; the local is checked after the scan returns to mark the
        /// dialog cancelled or finished. Hit testing is restored in finally even if the scan
        /// throws, and the exception then propagates with no result returned.
        /// </summary>
        private bool ScanProjectSuggestions(List<PropertyType> forPropertyType, bool? forFamilyDuplicateDetection_nullForBoth = true)
        {
            bool isCancelled = false;
            try
            {
                View?.SetFormHitVisibility(false);
                var uiSettings = new PropertyExplorerUISettings(true)
                {
                    ProgressHelper = ProgressViewHelper.SetupNewProgressDialog(this.AssociatedWindow?.GetWindow(), Resources.ProjectCleanupProgressbar_Title, Resources.Common_Scanning_for_duplicates, 100, () => { isCancelled = true; return true; })
                };
                // Blocks until the scan returns; isCancelled can be set only by the progress
                // dialog's callback during this call.
                GPM.ScanForSuggestionsInline(uiSettings, forPropertyType,null,forFamilyDuplicateDetection_nullForBoth);
                
                if (isCancelled)
                {
                    uiSettings.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                }
                else
                {
                    uiSettings.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();

                }
            }
            finally
            {
                View?.SetFormHitVisibility(true);
            }
            return !isCancelled;
        }

        private void UpdateChangesetCounts()
        {
            HistoryBehavior.UpdateChangesetCounts();
        }
        /// <summary>
        /// Delegates to LoadIntersepterViewModel.OrganizeAllItems with sortNodes passed through;
        /// nodes are left unsorted by default.
        /// </summary>
        public virtual void ExpandContentView(IPropertyTreeRoot used, bool sortNodes = false)
        {
            LoadIntersepterViewModel.OrganizeAllItems(used, false, sortNodes);
        }

        #endregion

        #region Data Source Preparation
        /// <summary>
        /// Always returns true; the actual work is creating the context in LoadContent2.
        /// </summary>
        private bool LoadContent_Light()
        {
            return LoadContent2();
        }

        /// <summary>
        /// Turns the selected other-using relation rows into instance element IDs and asks
        /// RevitUtils to show them in the document.
        /// </summary>
        private void ShowInProject()
        {
            List<ElementId> elementIds = RelationResult.FilterGroupedFlatWrapperForInstances(this.Behavior.OtherUsingSelectedProperties_SelectedItems_casted)?.ToList();
            RevitUtils.ShowInProject(Document, elementIds);
        }

        /// <summary>
        /// Builds a project-properties context from the backing document field. Assigning it
        /// through Context raises notifications for every property derived from it.
        /// </summary>
        bool LoadContent2()
        {
            PropertyExplorerContext context = PropertyExplorerContextFactory.Create_ForProjectProperties(this.document);
            this.Context = context;

            return true;
        }

        PropertyExplorerContext context;

        /// <summary>
        /// GPM, DEM, ProjectGPM, Title, UISettings and the other context-derived properties all
        /// read through this, so the setter notifies each of them.
        /// </summary>
        public PropertyExplorerContext Context
        {
            get => context; set
            {
                if (Equals(context, value)) return;
                context = value;
                NotifyPropertyChanged(nameof(ElementRelationLocalCache));
                NotifyPropertyChanged(nameof(SyncDataProvider));
                NotifyPropertyChanged(nameof(DocumentEntityManager));
                NotifyPropertyChanged(nameof(DEM));
                NotifyPropertyChanged(nameof(GuardianPropertyManager));
                NotifyPropertyChanged(nameof(GPM));
                NotifyPropertyChanged(nameof(Title));
                NotifyPropertyChanged(nameof(ProjectGPM));
                NotifyPropertyChanged(nameof(UISettings));
                NotifyPropertyChanged(nameof(Context));
            }
        }

        public DocumentEntityManagerBase DocumentEntityManager
        {
            get => Context.DocumentEntityManager;
        }

        public GuardianPropertyManager GuardianPropertyManager
        {
            get => this.Context.GuardianPropertyManager;
        }

        /// <summary>
        /// Same manager as GuardianPropertyManager, under a shorter name.
        /// </summary>
        public GuardianPropertyManager GPM
        {
            get => this.Context.GuardianPropertyManager;
        }

        public GuardianProjectPropertyManager ProjectGPM
        {
            // Null when the manager is not a GuardianProjectPropertyManager, because of the as
            // cast.
            get => this.Context.GuardianPropertyManager as GuardianProjectPropertyManager;
        }

        public DocumentEntityManagerBase DEM { get => DocumentEntityManager; }

        public PropertyExplorerUISettings UISettings
        { get => Context?.UISettings;
        }

        /// <summary>
        /// Returns the set of elements that consume entityToInspect. It returns null, with
        /// isIncompleteList false, when the document is invalid or the item cannot be resolved in
        /// the entity manager's document. After the set is collected, a family item whose UPI is
        /// not a family symbol gets its children's usage counts aggregated, and the manager
        /// reassesses rename candidates for the item.
        /// </summary>
        internal static RelationDetailSet RevealConsumerElements_set(Document document, IPropertyItem entityToInspect, DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly, out bool isIncompleteList, System.Windows.Window ownerWindow)
        {
            var retValue = entityToInspect.GetRevitElementOrCategory(documentEntityManager.DocumentWrapper.GetRevitDocument());
            if (document?.IsValidObject == true && retValue != null)
            {
                var set = RevitKBManager.GetConsumerElements_deleteForScope_set(entityToInspect.PropertyType.Value, document, true, documentEntityManager, elementRelationInfoStore, incomingOnly, entityToInspect?.GetElementOrCategoryId(), out isIncompleteList, false, ownerWindow);
                if (entityToInspect.PropertyType == PropertyType.ExternalFamily && entityToInspect.UPI != null && !entityToInspect.UPI.IsFamilySymbol)
                {
                    entityToInspect.AggregateChildrenPropertyUsageCount();
                }
                documentEntityManager?.Context?.GuardianPropertyManager?.ReassessRenameCandidates(ListUtils.New<IPropertyBaseItem>(entityToInspect));
                return set;
            }
            isIncompleteList = false;
            return null;
        }

        /// <summary>
        /// Consumed-elements counterpart with the same guards. It returns null when the document is
        /// invalid or the item cannot be resolved; otherwise it passes the resolved element or
        /// category to RevitKBManager.
        /// </summary>
        internal static RelationDetailSet RevealConsumedElements_set(Document document, IPropertyItem entityToInspect, DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationInfo, bool incomingOnly)
        {

            var retValue = entityToInspect.GetRevitElementOrCategory(documentEntityManager.DocumentWrapper.GetRevitDocument());
            if (document?.IsValidObject == true && retValue != null)
            {
                RelatedElementInfo.Create(document, entityToInspect, true, null, null, true);
                return RevitKBManager.GetConsumedElements_set(entityToInspect.PropertyType.Value, retValue, document, true, documentEntityManager, elementRelationInfo, incomingOnly);
            }
            return null;
        }
        #endregion

        public IEnumerable<IChangeset> SelectedProjectHistoryChangesetCasted => HistoryBehavior.SelectedProjectHistoryChangesetCasted;
        public IList SelectedProjectHistoryChangesetUncasted => HistoryBehavior.SelectedProjectHistoryChangesetUncasted;
      
        /// <summary>
        /// Requires a view. The history selection is pushed into the view first, then FilterContent
        /// refilters the tree against it with its default argument.
        /// </summary>
        public void SetSelectedProjectHistoryChangesets(IList chansetList)
        {
            View.SetSelectedHistoryItems(chansetList);
            this.FilterContent();
        }

        /// <summary>
        /// Private, but still raises change notification; the HistoryBehavior setter notifies it as
        /// well.
        /// </summary>
        private IList<IChangeset> InMemoryChangesets
        {
            get => HistoryBehavior.InMemoryChangesets;
            set
            {
                if(Equals(InMemoryChangesets, value)) return;
                HistoryBehavior.InMemoryChangesets = value;
                NotifyPropertyChanged(nameof(InMemoryChangesets));
            }
        }

        void refreshChangesetForProcessingResults(ProcessingResult result)
        {
            // Updates changeset counts from a processing result, using this project's main
            // document wrapper and cookie.
            HistoryBehavior.UpdateChangesetCountsForProcessingResults(this.GPM?.MainDocumentWrapper, this.ProjectCookie, result);
        }
        /// <summary>
        /// Merges locally buffered changesets for the cookie into the provider's
        /// MasterChangesetList. Each one whose ChangesetCustomGuid is not already present is added,
        /// and only the added ones are passed to the history behavior. A preselected changeset goes
        /// in first and without that check. Example: master holds A and B and the buffer holds B
        /// and C, so only C is added and ProjectHistoryLoaded receives C.
        /// </summary>
        public void populateInMemoryChangsets(IChangeset changesetToPreselect = null)
        {
             // Buffered changesets are cast to IChangeset; a null buffer makes the list null.
             List<IChangeset> scannedChangesets = AnalyticsStorageHelper.GetBufferredChangesets(this.ProjectCookie, false, false)?.Select(x=> (IChangeset)x)?.ToList();
            this.InMemoryChangesets = scannedChangesets;
            List<IChangeset> newChangesets = new List<IChangeset>();
            if (changesetToPreselect != null)
            {
                // Added without the guid check used for buffered entries below, so a buffered
                // changeset with the same guid then matches it and is skipped.
                HistoryDataProvider.MasterChangesetList.Add(changesetToPreselect);
                newChangesets.Add(changesetToPreselect);
            }
            foreach (IChangeset ch in this.InMemoryChangesets)
            {
                if (!HistoryDataProvider.MasterChangesetList.Any(x => x.ChangesetCustomGuid == ch.ChangesetCustomGuid))
                {
                    HistoryDataProvider.MasterChangesetList.Add(ch);
                    newChangesets.Add(ch);
                }
            }
            ProjectHistoryLoaded(newChangesets);
        }

        
        /// <summary>
        /// Replaced with fresh defaults by CleanupContent after each run that does not throw.
        /// </summary>
        public ProcessingOptions ProcessingOptions { get => processingOptions; set
            {
                if(Equals(processingOptions,value)) return;
                processingOptions = value;
                NotifyPropertyChanged(nameof(ProcessingOptions));
            }
        }
        /// <summary>
        /// Applies all pending processing payloads to the project and records the run in analytics.
        /// It returns early with a warning when LoadIntersepterViewModel rejects the checked types.
        /// Otherwise it processes every item with a processing payload, refilters without clearing,
        /// and builds a changeset from the items gathered before processing. Errors are logged and
        /// rethrown, and the finally block restores hit testing on every path, including the early
        /// return.
        /// </summary>
        public void CleanupContent()
        {
            try
            {
                View?.SetFormHitVisibility(false);
                // Local alias of the shared options instance; the two settings below are written
                // into that instance, which is replaced with defaults at the end.
                ProcessingOptions processingOptions = this.ProcessingOptions;
                if (!LoadIntersepterViewModel.ValidateCheckedTypes(new List<PropertyExplorerContext>() { this.Context }))
                {
                    MessageDialog.ShowOKDialog(Resources.ContentLoader_View_OneFamilyTypeValidation, MessageDialogStyle.Warning);
                    return;
                }
                List<IPropertyItem> properties = DEM.GetAllPropertyItems(true).Where(x => x.HasProcessingPayload).ToList();
                PropertyProcessingContext propertyProcessingContext = PropertyProcessingContextFactory.Create(this.Context.InvocationContext, this.Context.GuardianContext, this.DEM, this.Context.ElementRelationStore, this.Context.GuardianPropertyManager);
                // Namesake cleanup is forced on for every cleanup run, whatever the earlier option
                // state.
                processingOptions.CleanupNamesakes = true;
                // Carries the window's IncludeIndirectFamiliesWhileSaving choice into this run.
                processingOptions.IncludeIndirectFamiliesWhileSaving = this.IncludeIndirectFamiliesWhileSaving;
                // Gathered before Process_ProjectProperties runs, so the changeset below is built
                // from the items that had a payload before processing.
                List<IPropertyItem> properties2 = DEM.GetAllPropertyItems(true).Where(x => x.HasProcessingPayload).ToList();
                // The Where query is passed unevaluated. AssociatedWindow must be set here because
                // GetWindow is called on it without a null check.
                ProcessingResult processingResult = propertyProcessingContext.Process_ProjectProperties(processingOptions, this.Context.GuardianPropertyManager, DEM.GetAllPropertyItems(true).Where(x => x.HasProcessingPayload), true, this.AssociatedWindow.GetWindow());
                this.FilterContent(false);
                // The changeset is named with the cleanup transaction group name and pushed to
                // analytics with the project cookie.
                ChangesetV2 changesetV = AnalyticsBuffer.Instance.CreateChangesetFromElements(this.DEM.DocumentWrapper.GetRevitDocument(), this.ProjectCookie, InterceptedTransactionConfiguration.Soap_TransactionName_CleanupTranGroup, properties2.ToList(), this.Context.InvocationContext.IsAllProjectPropertiesContext);
                AnalyticsStorageHelper.PushToAnaytics(this.DEM.DocumentWrapper.GetRevitDocument(), new ChangesetV2[] { changesetV }.ToList(), ProjectCookie);
                this.View.SortTreeviewAfterProcess(null);
                refreshChangesetForProcessingResults(processingResult);
                populateInMemoryChangsets();
                // Re-executes the mapped filter so its result is recomputed against the processed
                // items.
                if (FilterForMappedEntities)
                {
                    FilterForMappedElementsCommand.Execute(null); 
                }
                View?.EnsurePropertyTab();
                View?.EnsureHistoryTab(false);
                View?.OnCleanupProcessingFinished();
                ContentSelectionChanged();
                // Resets the options so flags set for this run don't carry into the next; this is
                // skipped when an exception is thrown.
                ProcessingOptions = ProcessingOptions.Create_ProjectProperties();
            }                
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
                throw;
            }
            finally
            {
                View?.SetFormHitVisibility(true);
            }

        }

        private void ProjectHistoryLoaded(IList<IChangeset> newChangesetList)
        {
            this.HistoryBehavior?.ProjectHistoryLoaded(newChangesetList);
        }

        bool _firstBatchOfHistoryAssigned = false;
        public bool firstBatchOfHistoryAssigned
        {
            get => _firstBatchOfHistoryAssigned;
            set
            {
                if (_firstBatchOfHistoryAssigned == value) return;
                _firstBatchOfHistoryAssigned = value;
                NotifyPropertyChanged(nameof(firstBatchOfHistoryAssigned));
            }
        }

        public void RefreshHistoryTabSelection() 
        {
            HistoryBehavior.RefreshHistoryTabSelection();
        }


        /// <summary>
        /// Picks the in-scope list for the requested type and hands it to
        /// HandlePropertyItemExpanded, but only if at least one of the five listed types is
        /// syncable. SystemFamily and any other type leave the list null, which
        /// HandlePropertyItemExpanded ignores.
        /// </summary>
        public void InitPropertyTabOnOpen(PropertyType propertyType, System.Windows.Window ownerWindow = null)
        {
            IEnumerable<IPropertyItem> list = null;

            if (GlobalSync.IsSyncablePropertyType(PropertyType.FillPattern) || GlobalSync.IsSyncablePropertyType(PropertyType.LineStyle) || GlobalSync.IsSyncablePropertyType(PropertyType.LinePattern) || GlobalSync.IsSyncablePropertyType(PropertyType.ViewFilter) || GlobalSync.IsSyncablePropertyType(PropertyType.SystemFamily))
            {
                if (propertyType == PropertyType.FillPattern)
                {
                    list = DEM.FillPatterns_InScope;
                }
                else if (propertyType == PropertyType.LineStyle)
                {
                    list = DEM.LineStyle_InScope;
                }
                else if (propertyType == PropertyType.LinePattern)
                {
                    list = DEM.LinePatterns_InScope;
                }
                else if (propertyType == PropertyType.ViewFilter)
                {
                    list = DEM.ViewFilter_InScope;
                }

                this.HandlePropertyItemExpanded(list);
            }
        }

        /// <summary>
        /// Starts preview image loading in batches of 8 and sync population for the items without
        /// awaiting either, so the call returns at once. The property type is taken from the first
        /// item. For line styles, line patterns not yet sync-populated are populated as well.
        /// System family and shared parameter lists are first narrowed to items GlobalSync accepts,
        /// and nothing further starts if none remain.
        /// </summary>
        public void HandlePropertyItemExpanded(IEnumerable<IPropertyItem> projectPropertyItems)
        {

            if (projectPropertyItems != null && projectPropertyItems.Any())
            {


                // Non-RevitEntity items are skipped. The returned task is not awaited, so image
                // loading runs alongside the rest of this method.
                projectPropertyItems.ProcessInBatches(async (p) =>
                {
                    var entity = p as RevitEntity;
                    if (entity != null)
                    {
                        await entity.getPreviewImageWideAsync(); 
                    }
                }, batchSize: 8).ConfigureAwait(false);
                
                // Value throws if the first item has no PropertyType; the whole list is handled as
                // that one type.
                var propertyType = projectPropertyItems.First().PropertyType.Value;

                if (propertyType == PropertyType.LineStyle)
                {
                    var propertyItems = DEM.LinePatterns_InScope.Where(x => !x.IsSyncablePopulated);
                    this.ProjectGPM.SyncDataProvider.PopulateSyncItems(propertyItems);
                }
                else if (propertyType == PropertyType.SystemFamily || propertyType == PropertyType.SharedParameter)
                {
                    // Deferred Where, so the Any check below and PopulateSyncInfoAsync each run
                    // the filter again.
                    projectPropertyItems = projectPropertyItems.Where(x => GlobalSync.IsSyncablePropertyItem(x));
                }
                if (projectPropertyItems != null && projectPropertyItems.Any())
                {
                    this.PopulateSyncInfoAsync(projectPropertyItems);
                }
            }
        }

        /// <summary>
        /// Turns on associated-property caching around PopulateSyncItems and clears the cache
        /// afterwards; system family details are then updated. ConfigureAwait(false) lets the
        /// continuation run off the UI thread, so the cloud-cookie cleanup and sync reset are
        /// marshalled back with the window's Dispatcher.Invoke. Without an associated window that
        /// last step is skipped.
        /// </summary>
        private async Task PopulateSyncInfoAsync(IEnumerable<IPropertyItem> projectPropertyItems)
        {
            PropertyType propertyType = projectPropertyItems.First().PropertyType.Value;
            // Set on a static factory, so it applies to every caller until
            // ClearAssociatedPropertiesCache runs below.
            InitializeParameterFactory.CacheAssociatedProperties = true;

            await this.ProjectGPM.SyncDataProvider.PopulateSyncItems(projectPropertyItems).ConfigureAwait(false);

            InitializeParameterFactory.ClearAssociatedPropertiesCache();
            if (propertyType == PropertyType.SystemFamily)
            {
                SystemFamilyOperations.UpdateSystemFamilyDetails(projectPropertyItems);
            }

            this.AssociatedWindow?.GetWindow().Dispatcher.Invoke(() =>
            {
                // Takes the workspace GUID from the context's guardian context. The sync
                // provider's counterpart entity manager is passed as a CloudDocumentEntityManager,
                // or null if it is another kind.
                SyncedCloudPropertyState syncedCloudProperties = CloudPropertyHelper.CleanupInvalidCloudPropertyCookies(this.Document, this.Context.GuardianContext.WorkspaceInfo.WorkspaceGuid, projectPropertyItems, null, null, Context.DocumentEntityManager, SyncDataProvider.CounterpartDEM as CloudDocumentEntityManager);

                SyncBehaviorBase.ResetSyncItems(projectPropertyItems, syncedCloudProperties, SyncDataProvider);
            });
        }

        private MappingPromptAction _mappingPromptResult;

        /// <summary>
        /// Records the outcome of the last close prompt, or None when no prompt was needed.
        /// </summary>
        public MappingPromptAction MappingPromptResult
        {
            get { return _mappingPromptResult; }
            set { if (_mappingPromptResult == value) return; _mappingPromptResult = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Prompts on close only when a permanent, non-one-time mapping has unsaved model changes
        /// and either has a positive MappingId or is not marked deleted. Example: a dirty mapping
        /// deleted before it was ever saved (MappingId 0) does not prompt, while one deleted after
        /// saving (MappingId 5) does. Choosing to save later starts SaveMapping without awaiting
        /// it.
        /// </summary>
        public void CloseProjectProperties()
        {
            // GetValueOrDefault treats a missing MappingId as 0 and a missing IsDeleted as false,
            // so a mapping with neither set counts as not deleted and triggers the prompt when
            // dirty.
            if (Context?.GuardianPropertyManager?.SessionMappingSet?.GetPermanentMappingList()?.Any(x => !x.IsOneTimeMapping && x.IsModelDirty && (x.MappingId.GetValueOrDefault(0) > 0 || !x.IsDeleted.GetValueOrDefault(false))) == true)
            {
                MappingPromptResult = MappingPromptActionDialog.ShowMappingPromptActionDialog(AssociatedWindow.GetWindow());
                if (MappingPromptResult == MappingPromptAction.SaveMappingRulesLater)
                {
                    this.SaveMapping().ConfigureAwait(false);
                }
            }
            else
            {
                MappingPromptResult = MappingPromptAction.None;
            }

        }

        async Task SaveMapping()
        {
            // Saves through the context's manager, passing false.
            await Context.GuardianPropertyManager.SaveMappingAsync(false).ConfigureAwait(false);
        }

        /// <summary>
        /// Root of the XML export: project title and cookie, the local creation time, and each
        /// related element's info together with its usage and dependency sets. XmlSerializer writes
        /// these public read-write properties.
        /// </summary>
        public class ElementRelationshipExport
        {
            public string Title { get; set; }

            public string GuardianProjectGuid { get; set; }
        
            public DateTime LocalDateTime { get; set; }

            public List<ElementInfoExport> AllElements { get; set; } = new List<ElementInfoExport>();

            public List<RelationDetailSetExport> ElementUsages { get; set; } = new List<RelationDetailSetExport>();

            public List<RelationDetailSetExport> ElementDependents { get; set; } = new List<RelationDetailSetExport>();

            /// <summary>
            /// Walks a copy of the store's cached element infos. An element is exported only when
            /// at least one of its usage or dependency sets has related elements; in that case its
            /// info and both sets are appended. An exception while building an element's sets skips
            /// that element, and the walk continues.
            /// </summary>
            public static ElementRelationshipExport Create(ProjectInfo projectInfo, ElementRelationInfoStore store)
            {
                ElementRelationshipExport retValue = new ElementRelationshipExport();
                retValue.Title = projectInfo.ProjectName;
                retValue.GuardianProjectGuid = projectInfo.ProjectCookieGuid;
                // Local clock time, not UTC.
                retValue.LocalDateTime = DateTime.Now;
                
                // ToList builds a new list first, so the loop does not enumerate CachedElementInfo
                // directly.
                foreach (RelatedElementInfo rei in store.CachedElementInfo.ToList())
                {
                    ElementInfoExport info = ElementInfoExport.Create(rei);
                    try
                    {
                        if (info != null)
                        {
                            RelationDetailSetExport usage = RelationDetailSetExport.Create(store, rei, true);
                            RelationDetailSetExport dependency = RelationDetailSetExport.Create(store, rei, false);
                            // Also true when both sets are null, because the null-conditional
                            // chain yields null and null != true.
                            if (usage?.RelatedElements?.Any() != true && dependency?.RelatedElements?.Any() != true)
                            {
                                continue;
                            }
                            retValue.AllElements.Add(info);
                            retValue.ElementUsages.AddSafeUnique(usage);
                            retValue.ElementDependents.AddSafeUnique(dependency);
                        }

                    }
                    catch
                    {
                    }
                }

                return retValue;
            }

            /// <summary>
            /// Flat description of one element. Fields that the matching branch of
            /// populatePropertySpecificInfo does not set stay null.
            /// </summary>
            public class ElementInfoExport
            {
                public string ElementRefId { get; set; }
                public string PropertyTypeCaption { get; set; }
                public bool IsInstance { get; set; }
                public bool IsFamily { get; set; }
                public string GroupCaption { get; set; }
                public string DataCaption { get; set; }
                public string CategoryType { get; set; }
                public string SubcategoryName { get; set; }
                public string CategoryName { get; set; }
                public string FamilyName { get; set; }
                public string TypeName { get; set; }
                public string ViewTemplateGroup { get; set; }
                public string FillPatternType { get; set; }
                public string DataType { get; set; }
                public string SharedParameterGuid { get; set; }

                /// <summary>
                /// Common fields come straight from RelatedElementInfo; type-specific fields are
                /// filled afterwards.
                /// </summary>
                public static ElementInfoExport Create(RelatedElementInfo rei)
                {
                    ElementInfoExport retValue = new ElementInfoExport
                    {
                        ElementRefId = rei.GetExportId(),
                        PropertyTypeCaption = rei.PropertyTypeCaption,
                        IsInstance = rei.IsInstance,
                        IsFamily = rei.IsFamily,
                        GroupCaption = rei.GroupCaption,
                        DataCaption = rei.DataCaption
                    };
                    populatePropertySpecificInfo(rei, retValue);
                    return retValue;
                }

                /// <summary>
                /// Fills the type-specific fields: category and subcategory names, family and type
                /// names, view template group, fill pattern target, or shared parameter GUID and
                /// data type. Items without a PropertyType, or whose Revit object is not of the
                /// expected kind or is no longer valid, leave these fields empty. Any exception is
                /// swallowed so the common fields still export.
                /// </summary>
                static void populatePropertySpecificInfo(RelatedElementInfo rei, ElementInfoExport info)
                {
                    try
                    {
                        if (!rei.PropertyType.HasValue)
                        {
                            return;
                        }

                        if (rei.PropertyType == PropertyType.Subcategory && rei.RevitObject.IsCategory)
                        {

                            var cat = rei.RevitObject.Category;
                            // The category type label gets ' Objects' appended; for example, a
                            // label Model becomes Model Objects.
                            var categoryTypeLabel = cat.CategoryType.GetCategoryTypeLabel() + " Objects";
                            info.CategoryType = categoryTypeLabel;

                            // A top-level category reports its own name as CategoryName and no
                            // subcategory. A subcategory reports its parent as CategoryName and
                            // its own name as SubcategoryName; for example, Hidden under Doors
                            // gives Doors and Hidden.
                            if (cat.Parent == null)
                            {
                                info.CategoryName = cat.Name;
                                info.SubcategoryName = null;
                            }
                            else
                            {
                                info.CategoryName = cat.Parent.Name;
                                info.SubcategoryName = cat.Name;
                            }
                        }

                        else if (rei.PropertyType == PropertyType.ExternalFamily && rei.RevitObject.IsElement)
                        {
                            // The element may be a Family or a FamilySymbol: a family leaves
                            // TypeName null, while a symbol fills all three names.
                            var family = rei.RevitObject.Element as Family;
                            
                            if (family != null && family.IsValidObject)
                            {
                                info.CategoryName = family.FamilyCategory?.Name;
                                info.FamilyName = family.Name;
                                info.TypeName = null;
                            }
                            else
                            {
                                var symbol = rei.RevitObject.Element as FamilySymbol;
                                if (symbol != null && symbol.IsValidObject)
                                {
                                    info.CategoryName = symbol?.Family?.FamilyCategory?.Name;
                                    info.FamilyName = symbol.FamilyName;
                                    info.TypeName = symbol.Name;

                                }
                            }
                        }

                        else if (rei.PropertyType == PropertyType.SystemFamily && rei.RevitObject.IsElement)
                        {
                            var type = rei.RevitObject.Element as ElementType;
                            if (type != null && type.IsValidObject)
                            {
                                info.CategoryName = type?.Category?.Name;
                                info.FamilyName = type?.FamilyName;
                                info.TypeName = type?.Name;
                            }
                        }

                        else if (rei.PropertyType == PropertyType.ViewTemplate && rei.RevitObject.IsElement)
                        {
                            var view = rei.RevitObject.Element as Autodesk.Revit.DB.View;
                            if (view != null && view.IsValidObject)
                            {
                                // A view type that maps to no group leaves ViewTemplateGroup null.
                                RevitUtils.ViewTypeGroup? vtg = view.ViewType.GetViewTypeGroup();
                                if (vtg != null)
                                {
                                    info.ViewTemplateGroup = vtg.Value.GetViewTypeGroupLabel();
                                }
                            }
                        }

                        else if (rei.PropertyType == PropertyType.FillPattern && rei.RevitObject.IsElement)
                        {
                            var obj = rei.RevitObject.Element as FillPatternElement;
                            if (obj != null && obj.IsValidObject)
                            {
                                // Stores the fill pattern's target as its enum name.
                                info.FillPatternType = obj.GetFillPattern().Target.ToString();
                            }
                        }
                        else if (rei.PropertyType == PropertyType.SharedParameter && rei.RevitObject.IsElement)
                        {
                            var obj = rei.RevitObject.Element as SharedParameterElement;
                            if (obj != null && obj.IsValidObject)
                            {
                                info.SharedParameterGuid = obj.GuidValue.ToString();
                                InternalDefinition definition = obj?.GetDefinition();
                                info.DataType = definition.GetDataType().GetLabelForParameterType();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            /// <summary>
            /// One usage or dependency set of an element, with the set's status flags and the
            /// exported related elements.
            /// </summary>
            public class RelationDetailSetExport
            {
                public string ElementRefId { get; set; }
                public bool IsUsageSet { get; set; }
                public bool IsSetLimited { get; set; }
                public bool IsSetComplete { get; set; }
                public bool IsLadderCheckComplete { get; set; }
                public List<RelationResultExport> RelatedElements { get; set; } = new List<RelationResultExport>();

                /// <summary>
                /// Takes ConsumerSet_INTEGRATED for usage or ConsumedSet_INTEGRATED for
                /// dependencies from the store's overview of the element, and returns null when
                /// that set is missing. Only relations passing IsPassedByRules are kept, and the
                /// three status flags are copied as they stand.
                /// </summary>
                public static RelationDetailSetExport Create(ElementRelationInfoStore store, RelatedElementInfo rei, bool isUsageSet)
                {


                    RelationDetailSetExport retValue = new RelationDetailSetExport();


                    retValue.ElementRefId = rei.GetExportId();

                    RelationDetailSet set;
                    if (isUsageSet)
                    {
                        set = store.GetRelationOverview(rei).ConsumerSet_INTEGRATED;
                    }
                    else
                    {
                        set = store.GetRelationOverview(rei).ConsumedSet_INTEGRATED;
                    }
                    if (set == null)
                    {
                        return null;
                    }

                    retValue.IsSetLimited = set.IsSetLimited;
                    retValue.IsSetComplete = set.IsSetComplete;
                    retValue.IsLadderCheckComplete = set.IsLadderCheckComplete;

                    retValue.RelatedElements = set.RelationResultList.Where(x => x.RelationDetail.IsPassedByRules).Select(x => RelationResultExport.Create(x, isUsageSet)).WhereNN().ToList();

                    return retValue;
                }

            }

            public class RelationResultExport
            {
                public string ElementRefId { get; set; }
                public bool IsReplaceable { get; set; }

                /// <summary>
                /// Exports the other side of a relation: the tuple's User for a usage set, and its
                /// Used for a dependency set. Null input, a relation failing the rules, or a
                /// missing side gives null.
                /// </summary>
                public static RelationResultExport Create(RelationResult x, bool isUsageSet)
                {
                    if (x == null)
                    {
                        return null;
                    }

                    if (!x.RelationDetail.IsPassedByRules)
                    {
                        return null;
                    }
                    RelatedElementInfo usage;
                    if (isUsageSet)
                    {
                        usage = x.RelationTuple.User;
                    }
                    else
                    {
                        usage = x.RelationTuple.Used;
                    }
                    if (usage == null)
                    {
                        return null;
                    }
                    return new RelationResultExport()
                    {
                        ElementRefId = usage.GetExportId(),
                        IsReplaceable = x.RelationDetail.IsReplacable,
                    };
                }
            }
        }
        /// <summary>
        /// Copied into ProcessingOptions.IncludeIndirectFamiliesWhileSaving at the start of each
        /// CleanupContent run; off by default.
        /// </summary>
        public bool IncludeIndirectFamiliesWhileSaving { get => _includeIndirectFamiliesWhileSaving; set
            {
                if (_includeIndirectFamiliesWhileSaving == value) return;
                _includeIndirectFamiliesWhileSaving = value;
                NotifyPropertyChanged(nameof(IncludeIndirectFamiliesWhileSaving));
            }
        }

        bool _includeIndirectFamiliesWhileSaving=false;


        /// <summary>
        /// Export is enabled when any cached element has a complete consumer set. A null store
        /// gives false, and any exception during the check is swallowed and also gives false.
        /// </summary>
        public static bool CanExportUsage(ElementRelationInfoStore elementRelationInfoStore)
        {
            try
            {
                ElementRelationInfoStore cache = elementRelationInfoStore;
                if (cache!=null)
                {
                    return cache.CachedElementInfo.Any(x => IsRelationSetContent(cache.GetRelationOverview(x)?.ConsumerSet_INTEGRATED));
                }

            }
            catch { }
            return false;
        }

        /// <summary>
        /// A set that is not complete does not count, even if it already holds results.
        /// </summary>
        internal static bool IsRelationSetContent(RelationDetailSet set)
        {
            return set != null && set.IsSetComplete;
        }

        /// <summary>
        /// Builds the export from the document-level relation store, asks for a target file and
        /// writes the XML. It returns silently when the cookie, the store or the project info is
        /// missing, and writes nothing when the dialog is cancelled. The export is built before the
        /// dialog opens, so cancelling still costs the full walk of the store.
        /// </summary>
        public static void ExportUsage(string projectCookieGuid, GuardianPropertyManager gpm, IAssociatedWindow associatedWindow)
        {
            // Suggests the current local time, formatted yyyy-MM-dd HHmm with invariant culture,
            // as the file name with .xml as extension. The dialog is owned by the window when one
            // is given, and the result is null unless the user confirms.
            string GetExportFileLocation(Window ownerWindow, string filePrefix)
            {
                string formattedDate = DateTime.Now.ToString ("yyyy-MM-dd HHmm",CultureInfo.InvariantCulture);
                string fileName = $"{formattedDate}";
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.FileName = fileName;
                dialog.DefaultExt = ".xml";
                dialog.Filter = "XML|*.xml";

                dialog.OverwritePrompt = true;
                var result = ownerWindow != null? dialog.ShowDialog(ownerWindow) : dialog.ShowDialog();

                if (result == true)
                {
                    return dialog.FileName;
                }

                return null;
            }

            if (projectCookieGuid == null)
            {
                return;
            }

            if (gpm?.DocumentLevelElementRelationStore == null)
            {
                return;
            }

            var info = gpm.DocumentLevelElementRelationStore;

            // A null project info ends the export before anything is built.
            var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectCookieGuid, false, nameof(ExportUsage));
            if (projectInfo == null)
            {
                return;
            }
            ElementRelationshipExport export = ElementRelationshipExport.Create(projectInfo, info);

            void Export()
            {
                if (export == null) { return; }
                string fileName = GetExportFileLocation(associatedWindow?.GetWindow(), $"{export.Title} - Scan Export - ");
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                // The XML goes first to a StringWriter, whose UTF-16 encoding is what XmlWriter
                // declares. The text is then saved with Encoding.Unicode, so the file matches that
                // declaration.
                XmlSerializer serializer = new XmlSerializer(typeof(ElementRelationshipExport));
                using (StringWriter textWriter = new StringWriter())
                {
                    //Serialize the doc and stor it in the string writer
                    using (XmlWriter xmlWriter = XmlWriter.Create(textWriter))
                    {
                        serializer.Serialize(xmlWriter, export);
                        //Write out the string writer into the file name.
                        File.WriteAllText(fileName, textWriter.ToString(), System.Text.Encoding.Unicode);
                    }
                }
            }
            Export();
        }
    }
}
