/*
 * Drives the cloud property explorer for a Revit document. Construction starts two parallel
 * requests, one for company properties and one for duplicate sets, builds a CloudDocument from
 * them and fills the explorer context. Opening a type, a system family kind or a fill pattern
 * target, or picking a history entry, loads that slice into the entity manager, and the
 * OpenedAlready lists stop repeat fetches. Code that needs the cloud document awaits the stored
 * load task and posts UI work through the captured dispatcher. Most commands and lists forward to
 * a lazily created behavior or to the history behavior. Closing may prompt about unsaved mappings
 * and save them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.CustomControls;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.License;
using Soap.LoadIntersepter.Mappings;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Mapping;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.RevitKnowledgebase;
using Soap.Revit.Applications;
using MelreNix.Analytics.POCO;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using MelreNix.Model;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.CloudProperties
{
    /// <summary>
    /// View model for the cloud properties window. The constructor starts loading company
    /// properties in the background, and many members wait on that load before they touch
    /// CloudDocument or the tree.
    /// </summary>
    public class CloudPropertiesViewModel : ViewModelBase, IPropertyExplorerViewModel
    {
        /// <summary>
        /// Outcome of the last close attempt. CloseCloudProperties writes it on each path that
        /// reaches a decision: the prompt's answer, Cancel when layer selection is abandoned, or
        /// None otherwise.
        /// </summary>
        private MappingPromptAction _mappingPromptResult;
        /// <summary>
        /// Created by InitHistoryBehavior in the constructor. The history lists, history commands
        /// and changeset counts all read through this instance, so most history members dereference
        /// it without a null check.
        /// </summary>
        private IPropertyExplorerHistoryBehavior _historyBehavior;
        /// <summary>
        /// Captions are read from resources once per instance. PropertyTypeToolTip puts one of them
        /// after the preview word, depending on the selected property type.
        /// </summary>
        private readonly string FillPatternString = Resources.Caption_FillPattern_SingularOrPlural;
        private readonly string LineStyleString = Resources.Caption_LineStyle_SingularOrPlural;
        private readonly string LinePatternString = Resources.Caption_LinePattern_SingularOrPlural;
        private readonly string ViewFilterString = Resources.Caption_ViewFilter_SingularOrPlural;
        private readonly string SystemFamilyTypeString = Resources.Caption_SystemFamilyType_SingularOrPlural;
        private readonly string SharedParameterString = Resources.Caption_SharedParameter_SingularOrPlural;
        /// <summary>
        /// A null value means the layer selection has not been seeded yet. GetDestinationMappingset
        /// reads null as "seed from the manager" and any non-null list as "push this into the
        /// manager", so resetting the field to null forces a reseed.
        /// </summary>
        private List<MappingSet> _selectedMapsets;
        private Document _activeRevitDocument;
        /// <summary>
        /// Starts as Added, so LastChangeType reports Added until something assigns a different
        /// value.
        /// </summary>
        private ChangeType _lastChangeType = ChangeType.Added;
        private CloudDocument _cloudDocument;
        private IHistoryDataProvider _historyDataProvider;
        private PropertyExplorerContext _context;
        /// <summary>
        /// Together with the next three fields, this selection steers
        /// perform_loadCompanyProperties. The property type chooses the request, and the system
        /// family kind or fill pattern target narrows it.
        /// </summary>
        private PropertyType? _selectedPropertyType;
        private Soap.Models.GuardianPropertyKinds? _selectedSystemFamilyKind;
        private FillPatternTarget? _selectedFillPatternsType;
        private string _selectedSharedParameterDataType;
        /// <summary>
        /// These flags decide which property types are offered. SetPropertyTypes sets them from the
        /// cloud type list, and SetPropertyTypeVisibility copies them from the manager while a
        /// filter is active.
        /// </summary>
        private bool _hasLinestyles;
        private bool _hasFillPatterns;
        private bool _hasLinepatterns;
        private bool _hasSystemTypes;
        private bool _hasViewFilters;
        private bool _hasSharedParameters;
        /// <summary>
        /// Assigned in the constructor through LoadCompanyProperties and not replaced in this
        /// class. The wait helpers dereference it directly. Only the mapset command guard tolerates
        /// null.
        /// </summary>
        private Task<int> loadCompanyPropertiesTask;
        private IPropertyExplorerBehavior _behavior;
        /// <summary>
        /// One options object is created per view model. CleanupContent writes its cleanup and
        /// indirect-family flags in place before each run, so the values persist between runs.
        /// </summary>
        private ProcessingOptions _processingOptions = ProcessingOptions.Create_CloudProperties();
        private bool _includeIndirectFamiliesWhileSaving;
        private Dispatcher _uiDispatcher;
        private readonly object changesetHolderLock = new object();
        /// <summary>
        /// Stays null until the asynchronous type request returns. It holds integer codes as
        /// strings, which SetPropertyTypes parses one by one.
        /// </summary>
        private IList<string> PropertyTypeListHavingCloudProperties;
        /// <summary>
        /// Property types whose cloud properties have already been fetched.
        /// GetCloudPropertiesForSelectedHistoryItemAsync adds a type here before loading it, so the
        /// same type is never requested twice through that path.
        /// </summary>
        private List<PropertyType> _propertyTypesOpenedAlready = new List<PropertyType>();
        /// <summary>
        /// System family kinds already requested, including kinds added only as side loads, such as
        /// the arrowhead and linear dimension kinds in perform_loadCompanyProperties.
        /// </summary>
        private List<Soap.Models.GuardianPropertyKinds> _systemFamiliesOpenedAlready = new List<Soap.Models.GuardianPropertyKinds>();
        /// <summary>
        /// Fill pattern targets already requested. InitPropertiesAsync builds the target nodes only
        /// while this list is empty, and the history path skips targets already listed.
        /// </summary>
        private List<FillPatternTarget> _fillPatternTypesOpenedAlready = new List<FillPatternTarget>();
        private List<string> _sharedParameterDataTypesOpenedAlready = new List<string>();

        /// <summary>
        /// The owner window supplies the dispatcher handed to the context factory, and it is also
        /// passed to the load and to the history behavior. Members are initialised in a fixed
        /// order, because later steps read what earlier ones set.
        /// </summary>
        public CloudPropertiesViewModel(Document activeDocument, Window ownerWindow)
        {
            // Captures the dispatcher of the constructing thread. Code that resumes on pool
            // threads after ConfigureAwait(false) posts its UI updates through this dispatcher.
            UIDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
            // Preview stays disabled unless CanExecutePreviewElements finds a selected cloud item
            // of the selected type.
            PreviewPropertyItemsCommand = new ActionRelayCommand(PreviewPropertyItems, CanExecutePreviewElements);
            // Mapping layer selection stays disabled until the initial company property load has
            // finished. A null task also counts as not finished.
            MapsetSelectionCommand = new ActionRelayCommand(HandleMapsetSelection,
                () => this.loadCompanyPropertiesTask?.IsCompleted ?? false);
            // Any null in the chain makes the comparison false, so the command stays disabled
            // until a manager with at least one mapped item exists.
            ReviewChangesCommand = new ActionRelayCommand(ReviewChanges, () => Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0);
            // Close runs through CloseCloudProperties, which may show mapping dialogs before it
            // records MappingPromptResult.
            CloseCommand = new ActionRelayCommand(CloseCloudProperties);
            // Set before the type request starts, because SetPropertyTypes reads the document to
            // decide the line style, view filter and shared parameter flags once the request
            // returns.
            ActiveRevitDocument = activeDocument;
            // This call is not awaited. The Has* flags are filled in later, from whatever thread
            // the request resumes on.
            SetPropertyTypesHavingCloudProperties();
            // Context must exist before LoadCompanyProperties runs, because the load fills it once
            // the requests return.
            Context = PropertyExplorerContextFactory.Create_ForCloudProperties(this.ActiveRevitDocument,
                ListUtils.New(PropertyType.LinePattern, PropertyType.SharedParameter, PropertyType.ProjectParameter),
                ownerWindow.Dispatcher, withRedraw: false);
            // Stores the load task in loadCompanyPropertiesTask. The wait helpers and the command
            // guards all read that field.
            LoadCompanyProperties(ownerWindow);
            // Runs after the load has started. Changesets that the provider reports through
            // NewChangesetArrived wait on the load task, so they can arrive before the load ends
            // without reading a missing CloudDocument.
            InitHistoryBehavior(ownerWindow);
        }

        #region Public Properties

        public IPropertyExplorerHistoryBehavior HistoryBehavior
        {
            get
            {
                // Null only until the constructor reaches InitHistoryBehavior. Members that
                // forward to it assume the constructor has completed.
                return _historyBehavior;
            }
            set
            {
                // Many public properties read through HistoryBehavior, so replacing it raises
                // change notifications for all of them.
                if (Equals(_historyBehavior, value)) return;
                _historyBehavior = value;
                RefreshProperty(nameof(PreviewMonitoredTransasctionCommand));
                RefreshProperty(nameof(PreviewUnmonitoredTransasctionCommand));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetCasted));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetUncasted));
                RefreshProperty(nameof(ProjectHistory));
                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(ProjectHistory_modified));
                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(ProjectHistory_deleted));
                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(AllElementHistoryUnsegregated));
                RefreshProperty(nameof(AllElementHistory));
                RefreshProperty(nameof(AllElementHistory_modified));
                RefreshProperty(nameof(AllElementHistory_deleted));
                RefreshProperty(nameof(FilteredProjectHistory));
                RefreshProperty(nameof(FilteredProjectHistory_modified));
                RefreshProperty(nameof(FilteredProjectHistory_deleted));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsAdded));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsModified));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsDeleted));
                RefreshProperty(nameof(InMemoryChangesets));
                RefreshProperty(nameof(HistoryBehavior));
            }
        }

        /// <summary>
        /// Command properties forward to Behavior, which is created on first access.
        /// </summary>
        public ActionRelayCommand RenameCommand => Behavior.RenameCommand;

        public ActionRelayCommand MappingCommand => Behavior.MappingCommand;

        public ActionRelayCommand RemoveMappingCommand => Behavior.RemoveMappingCommand;

        public ActionRelayCommand ToggleOneTimeMappingCommand => Behavior.ToggleOneTimeMappingCommand;

        public ActionRelayParameterCommand ToggleCleanupCommand => Behavior.ToggleCleanupCommand;

        /// <summary>
        /// This and the next command read HistoryBehavior rather than Behavior, so replacing
        /// HistoryBehavior raises notifications for both.
        /// </summary>
        public ActionRelayParameterCommand PreviewMonitoredTransasctionCommand => HistoryBehavior.PreviewMonitoredTransasctionCommand;

        public ActionRelayParameterCommand PreviewUnmonitoredTransasctionCommand => HistoryBehavior.PreviewUnmonitoredTransasctionCommand;

        public ActionRelayCommand ContentCleanupCommand => Behavior.ContentCleanupCommand;

        /// <summary>
        /// Get-only, created once in the constructor with its own guard, unlike the forwarded
        /// commands, which come from the behavior.
        /// </summary>
        public ActionRelayCommand ReviewChangesCommand { get; }

        public ActionRelayCommand FilterForMappedElementsCommand => Behavior.FilterForMappedElementsCommand;

        public ActionRelayCommand FilteroutNonDeletableElementsCommand => Behavior.FilteroutNonDeletableElementsCommand;

        public ActionRelayCommand FilterForUnusedElementsCommand => Behavior.FilterForUnusedElementsCommand;

        public ActionRelayCommand FilterForDuplicateElementsCommand => Behavior.FilterForDuplicateElementsCommand;

        public ActionRelayCommand ExpandCommand => Behavior.ExpandCommand;

        public ActionRelayCommand CollapseCommand => Behavior.CollapseCommand;

        public ActionRelayCommand ExpandAllCommand => Behavior.ExpandAllCommand;

        public ActionRelayCommand CollapseAllCommand => Behavior.CollapseAllCommand;

        public ActionRelayCommand ToggleShowMoreLessCommand => Behavior.ToggleShowMoreLessCommand;

        public ActionRelayCommand ShowCacheCommand => Behavior.ShowCacheCommand;

        public ActionRelayCommand MappingLayersCommand => Behavior.MappingLayersCommand;

        public ActionRelayCommand PreviewPropertyItemsCommand { get; }

        public ActionRelayCommand MapsetSelectionCommand { get; }

        public ActionRelayCommand ResetMappingsCommand => Behavior.ResetMappingsCommand;

        public ActionRelayCommand RemoveAllMappingsCommand => Behavior.RemoveAllMappingsCommand;

        public ActionRelayCommand RemoveSavedMappingsCommand => Behavior.RemoveSavedMappingsCommand;

        public ActionRelayParameterCommand CheckCommand => Behavior.CheckCommand;

        public ActionRelayCommand CloseCommand { get; }

        public ActionRelayParameterCommand SyncActionCommand => Behavior.SyncActionCommand;

        /// <summary>
        /// The value is stored in the behavior, not in a field here. The setter compares against
        /// the behavior's current value before it forwards and notifies. The forwarded properties
        /// that follow use the same pattern.
        /// </summary>
        public List<TaggbleItem> ActiveFilterInfoList
        {
            get
            {
                return Behavior.ActiveFilterInfoList;
            }
            set
            {
                if (Equals(ActiveFilterInfoList, value)) return;
                Behavior.ActiveFilterInfoList = value;
                RefreshProperty(nameof(ActiveFilterInfoList));
            }
        }

        public IList OtherUsingSelectedProperties_SelectedItems
        {
            get
            {
                return Behavior.OtherUsingSelectedProperties_SelectedItems;
            }
            set
            {
                if (Equals(OtherUsingSelectedProperties_SelectedItems, value)) return;
                Behavior.OtherUsingSelectedProperties_SelectedItems = value;
                RefreshProperty(nameof(OtherUsingSelectedProperties_SelectedItems));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IPropertyItem> SelectedElements_OtherUsingSelectedProperties
        {
            get
            {
                return Behavior.SelectedElements_OtherUsingSelectedProperties;
            }
            set
            {
                if (Equals(SelectedElements_OtherUsingSelectedProperties, value)) return;
                Behavior.SelectedElements_OtherUsingSelectedProperties = value;
                RefreshProperty(nameof(SelectedElements_OtherUsingSelectedProperties));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IPropertyItem> SelectedElements_SelectedPropertiesUsingOthers
        {
            get
            {
                return Behavior.SelectedElements_SelectedPropertiesUsingOthers;
            }
            set
            {
                if (Equals(SelectedElements_SelectedPropertiesUsingOthers, value)) return;
                Behavior.SelectedElements_SelectedPropertiesUsingOthers = value;
                RefreshProperty(nameof(SelectedElements_SelectedPropertiesUsingOthers));
            }
        }

        public ChangeType LastChangeType
        {
            get
            {
                return _lastChangeType;
            }

            set
            {
                if (_lastChangeType == value) return;

                _lastChangeType = value;
                RefreshProperty(nameof(LastChangeType));
            }
        }

        /// <summary>
        /// The setter compares list references with Equals, so assigning a new list with the same
        /// layers still raises a notification, while changing the current list in place raises
        /// none.
        /// </summary>
        public List<MappingSet> SelectedMapsets
        {
            get
            {
                return _selectedMapsets;
            }
            set
            {
                if (Equals(_selectedMapsets, value)) return;
                _selectedMapsets = value;
                RefreshProperty(nameof(SelectedMapsets));
            }
        }

        public Document ActiveRevitDocument
        {
            get
            {
                return _activeRevitDocument;
            }
            set
            {
                if (Equals(_activeRevitDocument, value)) return;
                _activeRevitDocument = value;
                RefreshProperty(nameof(ActiveRevitDocument));
            }
        }

        /// <summary>
        /// Assigned in LoadCompanyPropertiesAsync after its awaits. Because those awaits use
        /// ConfigureAwait(false), the change notification may be raised on a pool thread.
        /// </summary>
        public CloudDocument CloudDocument
        {
            get
            {
                return _cloudDocument;
            }

            set
            {
                if (Equals(_cloudDocument, value)) return;

                _cloudDocument = value;
                RefreshProperty(nameof(CloudDocument));
            }
        }

        public IHistoryDataProvider HistoryDataProvider
        {
            get
            {
                return _historyDataProvider;
            }
            set
            {
                if (Equals(_historyDataProvider, value)) return;
                _historyDataProvider = value;
                RefreshProperty(nameof(HistoryDataProvider));
            }
        }

        /// <summary>
        /// Created in the constructor before the load starts, then filled in place by
        /// PopulateData_CloudPropertiesContext. That fill does not go through this setter, so it
        /// raises no notifications.
        /// </summary>
        public PropertyExplorerContext Context
        {
            get
            {
                return _context;
            }
            set
            {
                if (Equals(_context, value)) return;
                _context = value;
                // Several properties are derived from Context, so a new context refreshes each of
                // them.
                RefreshProperty(nameof(DocumentEntityManager));
                RefreshProperty(nameof(DEM));
                RefreshProperty(nameof(GuardianPropertyManager));
                RefreshProperty(nameof(GPM));
                RefreshProperty(nameof(CloudGPM));
                RefreshProperty(nameof(UISettings));
                RefreshProperty(nameof(SyncDataProvider));
                RefreshProperty(nameof(ElementRelationLocalCache));
                RefreshProperty(nameof(Context));
            }
        }

        /// <summary>
        /// Dereferences Context with no null check and throws when Context is null. UISettings and
        /// SyncDataProvider below return null in that case instead.
        /// </summary>
        public DocumentEntityManagerBase DocumentEntityManager => Context.DocumentEntityManager;

        public GuardianPropertyManager GuardianPropertyManager => Context.GuardianPropertyManager;

        /// <summary>
        /// Returns the same manager as GuardianPropertyManager under a shorter name. Both are
        /// refreshed together when Context changes.
        /// </summary>
        public GuardianPropertyManager GPM => Context.GuardianPropertyManager;

        /// <summary>
        /// Null when the manager is not a GuardianCloudPropertyManager. Callers use the
        /// null-conditional operator on it.
        /// </summary>
        public GuardianCloudPropertyManager CloudGPM => Context.GuardianPropertyManager as GuardianCloudPropertyManager;

        /// <summary>
        /// Returns the same entity manager as DocumentEntityManager.
        /// </summary>
        public DocumentEntityManagerBase DEM => DocumentEntityManager;

        public PropertyExplorerUISettings UISettings => Context?.UISettings;

        public ProcessingOptions ProcessingOptions
        {
            get
            {
                return _processingOptions;
            }
            set
            {
                if (Equals(_processingOptions, value)) return;
                _processingOptions = value;
                RefreshProperty(nameof(ProcessingOptions));
            }
        }

        /// <summary>
        /// Returns null when Context, the manager or its provider is missing, so callers such as
        /// InitPropertyTabOnOpen can use the null-conditional operator on it.
        /// </summary>
        public ISyncDataProvider SyncDataProvider => Context?.GuardianPropertyManager?.SyncDataProvider;

        public PropertyType? SelectedPropertyType
        {
            get
            {
                return _selectedPropertyType;
            }
            set
            {
                // Nullable equality, so setting null twice, or the same type twice, raises no
                // notification.
                if (_selectedPropertyType.Equals(value)) return;
                _selectedPropertyType = value;
                // PropertyTypeToolTip is computed from the selected type, so it is refreshed
                // together with it.
                RefreshProperty(nameof(PropertyTypeToolTip));
                RefreshProperty(nameof(SelectedPropertyType));
            }
        }

        public Soap.Models.GuardianPropertyKinds? SelectedSystemFamilyKind
        {
            get
            {
                return _selectedSystemFamilyKind;
            }
            set
            {
                if (_selectedSystemFamilyKind.Equals(value)) return;
                _selectedSystemFamilyKind = value;
                RefreshProperty(nameof(SelectedSystemFamilyKind));
            }
        }

        public FillPatternTarget? SelectedFillPatternsType
        {
            get
            {
                return _selectedFillPatternsType;
            }
            set
            {
                if (_selectedFillPatternsType.Equals(value)) return;
                _selectedFillPatternsType = value;
                RefreshProperty(nameof(SelectedFillPatternsType));
            }
        }

        /// <summary>
        /// Compares strings ordinally. Null equals null, but null and the empty string differ, so
        /// switching between them raises a notification.
        /// </summary>
        public string SelectedSharedParameterDataType
        {
            get
            {
                return _selectedSharedParameterDataType;
            }
            set
            {
                if (string.Equals(_selectedSharedParameterDataType, value)) return;
                _selectedSharedParameterDataType = value;
                RefreshProperty(nameof(SelectedSharedParameterDataType));
            }
        }

        public bool HasLineStyles
        {
            get
            {
                return _hasLinestyles;
            }
            set
            {
                // Assigning the current value returns early, so SetPropertyTypes and
                // SetPropertyTypeVisibility can write flags repeatedly without extra
                // notifications.
                if (_hasLinestyles == value) return;
                _hasLinestyles = value;
                RefreshProperty(nameof(HasLineStyles));
            }
        }

        public bool HasFillPatterns
        {
            get
            {
                return _hasFillPatterns;
            }
            set
            {
                if (_hasFillPatterns == value) return;
                _hasFillPatterns = value;
                RefreshProperty(nameof(HasFillPatterns));
            }
        }

        public bool HasLinePatterns
        {
            get
            {
                return _hasLinepatterns;
            }
            set
            {
                if (_hasLinepatterns == value) return;
                _hasLinepatterns = value;
                RefreshProperty(nameof(HasLinePatterns));
            }
        }

        public bool HasSystemFamilyTypes
        {
            get
            {
                return _hasSystemTypes;
            }
            set
            {
                if (_hasSystemTypes == value) return;
                _hasSystemTypes = value;
                RefreshProperty(nameof(HasSystemFamilyTypes));
            }
        }

        public bool HasViewFilters
        {
            get
            {
                return _hasViewFilters;
            }
            set
            {
                if (_hasViewFilters == value) return;
                _hasViewFilters = value;
                RefreshProperty(nameof(HasViewFilters));
            }
        }

        public bool HasSharedParameters
        {
            get
            {
                return _hasSharedParameters;
            }
            set
            {
                if (_hasSharedParameters == value) return;
                _hasSharedParameters = value;
                RefreshProperty(nameof(HasSharedParameters));
            }
        }

        /// <summary>
        /// Callers extend this list with Add, which raises no notification. Only replacing the
        /// whole list does.
        /// </summary>
        internal List<PropertyType> PropertyTypesOpenedAlready
        {
            get
            {
                return _propertyTypesOpenedAlready;
            }

            set
            {
                if (Equals(_propertyTypesOpenedAlready, value)) return;

                _propertyTypesOpenedAlready = value;
                RefreshProperty(nameof(PropertyTypesOpenedAlready));
            }
        }

        /// <summary>
        /// Read and extended by perform_loadCompanyProperties and the history path. Adding a kind
        /// here before its request is made is what stops a second fetch.
        /// </summary>
        internal List<Soap.Models.GuardianPropertyKinds> SystemFamiliesOpenedAlready
        {
            get
            {
                return _systemFamiliesOpenedAlready;
            }

            set
            {
                if (Equals(_systemFamiliesOpenedAlready, value)) return;

                _systemFamiliesOpenedAlready = value;
                RefreshProperty(nameof(SystemFamiliesOpenedAlready));
            }
        }

        internal List<FillPatternTarget> FillPatternTypesOpenedAlready
        {
            get
            {
                return _fillPatternTypesOpenedAlready;
            }

            set
            {
                if (Equals(_fillPatternTypesOpenedAlready, value)) return;

                _fillPatternTypesOpenedAlready = value;
                RefreshProperty(nameof(FillPatternTypesOpenedAlready));
            }
        }

        internal List<string> SharedParameterDataTypesOpenedAlready
        {
            get
            {
                return _sharedParameterDataTypesOpenedAlready;
            }

            set
            {
                if (Equals(_sharedParameterDataTypesOpenedAlready, value)) return;

                _sharedParameterDataTypesOpenedAlready = value;
                RefreshProperty(nameof(SharedParameterDataTypesOpenedAlready));
            }
        }

        /// <summary>
        /// Information about the selected mapping property type
        /// </summary>
        public string PropertyTypeToolTip
        {
            get
            {
                // Example: with LineStyle selected the result is the preview caption, a space and
                // the line style caption. With no selection the result is the empty string.
                string caption = Resources.Preview;
                string info = string.Empty;

                if (SelectedPropertyType.HasValue)
                {
                    // Types without a caption here, such as Material, leave the tooltip empty.
                    if (SelectedPropertyType.Value == PropertyType.FillPattern)
                        info = caption + " " + FillPatternString;
                    else if (SelectedPropertyType.Value == PropertyType.LineStyle)
                        info = caption + " " + LineStyleString;
                    else if (SelectedPropertyType.Value == PropertyType.LinePattern)
                        info = caption + " " + LinePatternString;
                    else if (SelectedPropertyType.Value == PropertyType.ViewFilter)
                        info = caption + " " + ViewFilterString;
                    else if (SelectedPropertyType.Value == PropertyType.SystemFamily)
                        info = caption + " " + SystemFamilyTypeString;
                    else if (SelectedPropertyType.Value == PropertyType.SharedParameter)
                        info = caption + " " + SharedParameterString;
                }

                return info;
            }
        }

        #endregion

        /// <summary>
        /// Uses the provider created by InitHistoryBehavior. The provider reports changesets back
        /// through NewChangesetArrived, which waits for the company property load.
        /// </summary>
        public void StartLoadingLoadHistory(Window ownerWindow)
        {
            HistoryDataProvider.InitDataLoading();
        }

        private void InitHistoryBehavior(Window ownerWindow)
        {
            // The provider gets NewChangesetArrived as its callback and is then handed to the
            // behavior. Both must be set before history loading starts.
            HistoryBehavior = new StandardHistoryBehavior(this, ownerWindow);
            // The provider receives this view model, the owner window and NewChangesetArrived as
            // its callback, so each arriving changeset goes through the wait for company
            // properties.
            HistoryDataProvider = new CloudHistoryDataProvider(vm: this, ownerWindow: ownerWindow, NewChangesetArrived);
            // The behavior gets the same provider instance that this view model exposes, so both
            // read one master changeset list.
            HistoryBehavior.HistoryDataProvider = HistoryDataProvider;
        }

        #region Buttons command

        private void ReviewChanges()
        {
            // Null from the check means the user cancelled. False or true both continue to the
            // review.
            if (CheckAndSelectMappingConfiguration() != null) Behavior.ReviewChanges();
        }

        /// <summary>
        /// Adapts MapsetSelection to the parameterless command action. Its success flag is not used
        /// here.
        /// </summary>
        private void HandleMapsetSelection()
        {
            MapsetSelection();
        }

        /// <summary>
        /// Shows Mapping Layer selection dialog, saves/updates mapping layer in workspace settings and session mappingset
        /// </summary>
        private bool MapsetSelection()
        {
            // Shows the layer dialog. On OK it pushes the chosen layers to the manager and
            // persists them only if the manager accepts them. Returns true only in that case.
            MapsetsSelectionViewModel mapsetsSelectionViewModel = new MapsetsSelectionViewModel(SelectedMapsets, null);
            // The dialog is owned by this view model's window, so it stays on top of the explorer
            // while it is open.
            MapsetsSelectionView mapsetsSelectionView = new MapsetsSelectionView(AssociatedWindow.GetWindow());

            mapsetsSelectionViewModel.View = mapsetsSelectionView;
            mapsetsSelectionViewModel.AssociatedWindow = mapsetsSelectionView;
            mapsetsSelectionView.DataContext = mapsetsSelectionViewModel;

            // Blocks until the dialog closes. The selection is read only afterwards.
            mapsetsSelectionView.ShowDialog();
            // Clears the binding after the modal dialog closes so the dialog no longer holds this
            // view model.
            mapsetsSelectionView.DataContext = null;
            // DialogResult is nullable. Both false and null count as not confirmed, and leave
            // SelectedMapsets and the manager unchanged.
            if (mapsetsSelectionView.DialogResult == true)
            {
                // Takes the dialog's list. If the dialog returns null, the
                // GetDestinationMappingset call below seeds from the manager instead of pushing.
                SelectedMapsets = mapsetsSelectionViewModel.SelectedMapsets;
                // SelectedMapsets is normally non-null here, so GetDestinationMappingset first
                // pushes the selection through EnsureMappings, then hands the same list to
                // UpdateSecondaryMapsets, whose result decides whether it is persisted.
                if (GPM.UpdateSecondaryMapsets(GetDestinationMappingset()))
                {
                    SaveMapsetSelection();
                    return true;
                }
                else
                {
                    // A rejected selection is reset to null, so GetDestinationMappingset reseeds
                    // it from the manager's current layers.
                    SelectedMapsets = null;
                    // The return value is not used. The call repopulates SelectedMapsets from the
                    // manager's current layers, so the view shows what the manager still holds.
                    GetDestinationMappingset();
                }
            }

            return false;
        }

        /// <summary>
        /// Example: with FillPattern selected and two selected items, a cloud fill pattern and a
        /// local line style, the first satisfies all three tests, so preview is enabled.
        /// </summary>
        private bool CanExecutePreviewElements()
        {
            // Preview needs at least one selected cloud item whose type matches the selected
            // property type.
            return ListUtils.Any(SelectedElements, x => x.IsPayloadAsIPropertyItem && x.PayloadAsIPropertyItem.PropertyType == SelectedPropertyType && x.PayloadAsIPropertyItem?.UPI?.IsCloudProperty == true);
        }

        private void PreviewPropertyItems()
        {
            // A null or empty selection skips everything, including the tree sort and selection
            // refresh at the end.
            if (SelectedElements != null && SelectedElements.Count() > 0)
            {
                // Only CloudEntity payloads of the selected type are kept, so a mixed selection
                // previews only the matching cloud items.
                List<IPropertyItem> elementInfoList = GetElementsInfoForPreview(SelectedPropertyType);
                // Built before the empty check. It reads CloudDocument.AllCloudProperties without
                // a null check, so preview needs the company load to have finished.
                CloudDocumentLazyLoad allCloudProperties = new CloudDocumentLazyLoad(CloudDocument.AllCloudProperties);
                // An empty or null result ends the preview with no dialog and no tree refresh.
                if (elementInfoList == null || !elementInfoList.Any())
                    return;

                if (SelectedPropertyType.HasValue)
                {
                    // Material and Subcategory open no dialog but still fall through to the tree
                    // sort below.
                    switch (SelectedPropertyType)
                    {
                        case PropertyType.Material:
                            break;
                        case PropertyType.Subcategory:
                            break;
                        // Each dialog case follows the same steps: a view owned by this window, a
                        // preview view model built from the context, document, items, view and
                        // lazy cloud wrapper, two-way wiring, a preview filter, a modal show,
                        // unbinding, then forwarding of its changesets.
                        case PropertyType.FillPattern:
                            CloudFillPatternsView fillPatternsView = new CloudFillPatternsView(AssociatedWindow.GetWindow());
                            CloudFillPatternsViewModel fillPatternsViewModel = CloudFillPatternsViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, fillPatternsView, allCloudProperties);
                            fillPatternsViewModel.AssociatedWindow = fillPatternsView;
                            fillPatternsView.DataContext = fillPatternsViewModel;

                            // Applied before ShowDialog, because ShowDialog blocks until the
                            // dialog closes.
                            fillPatternsViewModel.AddFilterForPreviewFillPattern();

                            fillPatternsView.ShowDialog();
                            fillPatternsView.DataContext = null;

                            // Only non-empty changeset lists from the dialog are forwarded to
                            // history.
                            if (fillPatternsViewModel?.CloudChangeset?.Any() == true)
                            {
                                // addProcessingChangesets drops changesets whose custom guid is
                                // already in the master list before it forwards the rest.
                                addProcessingChangesets(fillPatternsViewModel?.CloudChangeset);
                            }
                            break;

                        case PropertyType.LineStyle:
                            // Same steps as the fill pattern case, with the line style view, view
                            // model and preview filter.
                            CloudLineStylesView lineStylesView = new CloudLineStylesView(AssociatedWindow.GetWindow());
                            CloudLineStylesViewModel lineStylesViewModel = CloudLineStylesViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, lineStylesView, allCloudProperties);
                            lineStylesViewModel.AssociatedWindow = lineStylesView;
                            lineStylesView.DataContext = lineStylesViewModel;

                            lineStylesViewModel.AddFilterForPreviewLineStyle();

                            lineStylesView.ShowDialog();
                            lineStylesView.DataContext = null;

                            if (lineStylesViewModel?.CloudChangeset?.Any() == true)
                            {
                                addProcessingChangesets(lineStylesViewModel?.CloudChangeset);
                            }
                            break;

                        case PropertyType.LinePattern:
                            // Same steps as the fill pattern case, with the line pattern view,
                            // view model and preview filter.
                            CloudLinePatternsView linePatternsView = new CloudLinePatternsView(AssociatedWindow.GetWindow());
                            CloudLinePatternsViewModel linePatternsViewModel = CloudLinePatternsViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, linePatternsView, allCloudProperties);
                            linePatternsViewModel.AssociatedWindow = linePatternsView;
                            linePatternsView.DataContext = linePatternsViewModel;

                            linePatternsViewModel.AddFilterForPreviewLinePattern();

                            linePatternsView.ShowDialog();
                            linePatternsView.DataContext = null;

                            if (linePatternsViewModel?.CloudChangeset?.Any() == true)
                            {
                                addProcessingChangesets(linePatternsViewModel?.CloudChangeset);
                            }
                            break;

                        case PropertyType.ViewFilter:
                            // Same steps as the fill pattern case, with the view filter view, view
                            // model and preview filter.
                            CloudViewFiltersView viewFiltersView = new CloudViewFiltersView(AssociatedWindow.GetWindow());
                            CloudViewFiltersViewModel viewFiltersViewModel = CloudViewFiltersViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, viewFiltersView, allCloudProperties);
                            viewFiltersViewModel.AssociatedWindow = viewFiltersView;
                            viewFiltersView.DataContext = viewFiltersViewModel;

                            viewFiltersViewModel.AddFilterForPreviewViewFilter();

                            viewFiltersView.ShowDialog();
                            viewFiltersView.DataContext = null;

                            if (viewFiltersViewModel?.CloudChangeset?.Any() == true)
                            {
                                addProcessingChangesets(viewFiltersViewModel?.CloudChangeset);
                            }
                            break;

                        case PropertyType.SystemFamily:
                            // Same steps as the fill pattern case, with the system family type
                            // view, view model and preview filter.
                            CloudSystemFamilyTypesView systemFamilyTypesView = new CloudSystemFamilyTypesView(AssociatedWindow.GetWindow());
                            CloudSystemFamilyTypesViewModel systemFamilyTypesViewModel = CloudSystemFamilyTypesViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, systemFamilyTypesView, allCloudProperties);
                            systemFamilyTypesViewModel.AssociatedWindow = systemFamilyTypesView;
                            systemFamilyTypesView.DataContext = systemFamilyTypesViewModel;

                            systemFamilyTypesViewModel.AddFilterForPreviewSystemFamily();

                            systemFamilyTypesView.ShowDialog();
                            systemFamilyTypesView.DataContext = null;

                            if (systemFamilyTypesViewModel?.CloudChangeset?.Any() == true)
                            {
                                addProcessingChangesets(systemFamilyTypesViewModel?.CloudChangeset);
                            }
                            break;

                        case PropertyType.SharedParameter:
                            // The shared parameter view also needs to know whether the active
                            // document is a family document. A null document counts as not a
                            // family document.
                            CloudSharedParametersView sharedParametersView = new CloudSharedParametersView(AssociatedWindow.GetWindow(), isFamilyDocument: this.ActiveRevitDocument?.IsFamilyDocument ?? false);
                            CloudSharedParametersViewModel sharedParametersViewModel = CloudSharedParametersViewModel.Create_forPreview(
                                this.Context, this.ActiveRevitDocument, elementInfoList, sharedParametersView, allCloudProperties);
                            sharedParametersViewModel.AssociatedWindow = sharedParametersView;
                            sharedParametersView.DataContext = sharedParametersViewModel;

                            sharedParametersViewModel.AddFilterForPreviewSharedParameter();

                            sharedParametersView.ShowDialog();
                            sharedParametersView.DataContext = null;

                            if (sharedParametersViewModel?.CloudChangeset?.Any() == true)
                            {
                                addProcessingChangesets(sharedParametersViewModel?.CloudChangeset);
                            }
                            break;

                    }
                }

                // Runs after any preview dialog, whether or not it produced changesets, so the
                // tree order and selection reflect possible changes.
                View.SortTreeviewAfterProcess(SelectedPropertyType);
                // Switches to the history tab without forcing it, then ContentSelectionChanged
                // lets the behavior refresh state that depends on the selection.
                View?.EnsureHistoryTab(false);
                ContentSelectionChanged();
            }
        }

        public void populateInMemoryChangsets(IChangeset changeset = null)
        {
        }

        private void addProcessingChangesets(List<CloudPropertyChangesetV2> newChangesets)
        {
            // Drops incoming changesets whose ChangesetCustomGuid already appears in the master
            // list (ordinal string compare). The rest are forwarded as new.
            List<IChangeset> deDupedChangesets = new List<IChangeset>();
            // Each incoming changeset is checked only against the master list, not against the
            // others in this batch, so two new changesets that share a guid both pass.
            foreach (var ch in newChangesets)
            {
                // Example: incoming A and B, with B already in the master list, gives a forwarded
                // list holding only A.
                bool alreadyIn =  HistoryDataProvider.MasterChangesetList.Any(x => string.Equals(x.ChangesetCustomGuid, ch.ChangesetCustomGuid));
                if (alreadyIn == false)
                {
                    deDupedChangesets.Add(ch);
                }
            }
            // Called even when every changeset was dropped. An empty list still reaches the
            // history behavior and, with nothing selected, still triggers a fetch for the active
            // scope.
            NewChangesetArrived(deDupedChangesets);
        }

        public List<IPropertyItem> GetElementsInfoForPreview(PropertyType? propertyType)
        {
            // Only CloudEntity payloads of the requested type are returned. The result is never
            // null; with nothing matching it is an empty list.
            var returnResult = SelectedElements
                .Select(x => x.Payload)
                .OfType<CloudEntity>()
                .Where(x => x.PropertyType == propertyType)
                .Select(x => x as IPropertyItem);
            // SelectedElements must be non-null, because Select throws on null. OfType also drops
            // null payloads.
            return returnResult.ToList();
        }

        private void NewChangesetArrived(IEnumerable<IChangeset> newRecords)
        {
            // Marshals to the UI thread. The company property load is awaited first so history
            // entries can resolve their properties.
            UIDispatcher.InvokeAsync(new Action(async () =>
            {
                // Checked inside the posted action on the UI thread, so a load that finishes
                // between posting and running skips the wait.
                if (loadCompanyPropertiesTask.GetAwaiter().IsCompleted == false)
                {
                    // ConfigureAwait(true) returns to the dispatcher thread, where HistoryBehavior
                    // and View are touched next.
                    await perform_WaitForCompanyPropertiesAsync().ConfigureAwait(true);
                }
                HistoryBehavior.NewChangesetArrived(newRecords);

                // With nothing selected, the view fetches data for the active scope instead.
                if (!(SelectedElements?.Any() == true))
                {
                    // View is dereferenced without a null check, so this path expects the explorer
                    // window to be open.
                    View.FetchDataForActiveUnderThreasold();
                }
                return;

            }));

        }

        private void ProjectHistoryLoaded(IList<IChangeset> newChangesetList)
        {
            // The null-conditional operator makes this a no-op before InitHistoryBehavior has run.
            HistoryBehavior?.ProjectHistoryLoaded(newChangesetList);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Like DocumentEntityManager, this requires a non-null Context.
        /// </summary>
        public ElementRelationInfoStore ElementRelationLocalCache => Context.ElementRelationStore;

        private void WaitForCompanyProperties()
        {
            // Blocks the caller synchronously. The awaits inside all use ConfigureAwait(false), so
            // the wait does not need the UI thread to resume, which keeps this from deadlocking
            // when called on it.
            this.perform_WaitForCompanyPropertiesAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Added to cater the pattern where we call this method from other method that are meant to execute but using the ConfigureAwait
        /// </summary>
        public async Task WaitForCompanyPropertiesAsync()
        {
            // Shows the wait cursor for the whole wait. Restoring it goes through the dispatcher
            // because the continuation may run on a pool thread.
            this.CursorState = this.WaitCursor;
            // If the load faulted, the exception is thrown here and the cursor reset below does
            // not run.
            await this.perform_WaitForCompanyPropertiesAsync().ConfigureAwait(continueOnCapturedContext: false);
            // The reset is posted to the dispatcher and applied when the UI thread runs it, not at
            // once.
            this.SetNormalCursorAsync();
        }

        private async Task<int> perform_WaitForCompanyPropertiesAsync()
        {
            // Returns at once when the load is already done. The returned value is always 0.
            if (loadCompanyPropertiesTask.GetAwaiter().IsCompleted == false)
            {
                await this.awaitFromTask().ConfigureAwait(continueOnCapturedContext: false);
            }
            return 0;
        }

        /// <summary>
        /// Awaiting a faulted load task rethrows its exception, so every waiter sees a failed load
        /// as an exception.
        /// </summary>
        private async Task awaitFromTask()
        {
            await this.loadCompanyPropertiesTask.ConfigureAwait(continueOnCapturedContext: false);
        }

        private void LoadCompanyProperties(Window ownerWindow)
        {
            // LoadCompanyPropertiesAsync runs synchronously up to its first incomplete await, so
            // both cloud requests have started before the constructor continues.
            var task = LoadCompanyPropertiesAsync(ownerWindow);
            // Stored so the wait helpers and command guards can observe completion. They read the
            // field, not the local.
            loadCompanyPropertiesTask = task;
            loadCompanyPropertiesTask.ConfigureAwait(continueOnCapturedContext: false);
        }

        private void SetPropertyTypesHavingCloudProperties()
        {
            // The returned task is not kept, so a failure in the request or in parsing the codes
            // shows up only on that task and does not reach the constructor.
            this.SetPropertyTypesHavingCloudPropertiesAsync().ConfigureAwait(false);
        }

        #endregion

        #region Public or Internal methods

        public IPropertyExplorerBehavior Behavior
        {
            get
            {
                // Created lazily on first access, so the constructor's commands can bind to it
                // before anything else uses it.
                return _behavior ?? (_behavior = new StandardPropertyExplorerBehavior(this));
            }
        }

        /// <summary>
        /// Null when there is no associated window or when the window does not implement the
        /// explorer view interface. Several callers use the null-conditional operator on it.
        /// </summary>
        public IPropertyExplorerView View => (this.AssociatedWindow?.GetWindow()) as IPropertyExplorerView;

        /// <summary>
        /// True if either the admin or the project admin flag is set. A missing license counts as
        /// not admin.
        /// </summary>
        public bool IsAdminUser => SoapApplication.LicenseInfo?.IsAdminLogged == true || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true;

        /// <summary>
        /// Both conditions must hold: a non-admin never gets the toggle, even when mappings with
        /// descriptions exist.
        /// </summary>
        public bool CanToggleShowMoreLess => IsAdminUser && CurrentDocHasMappingsWithDescription;

        public bool CurrentDocHasMappingsWithDescription => this.Behavior.CurrentDocHasMappingsWithDescription;

        public bool IsAdvancedModeOn
        {
            get
            {
                // Advanced mode is only reported on for admins. The setter stores false for
                // non-admins whatever value is passed.
                return IsAdminUser && PersistentUIStateManager.Instance.IsUIAdvanceModeOn;
            }
            set
            {
                // Compares against the getter, not the stored flag. For a non-admin the getter is
                // false, so setting false returns early and setting true stores false.
                if (IsAdvancedModeOn == value)
                    return;

                // Example: an admin setting true stores true. A non-admin setting true stores
                // false, so the persisted flag cannot be turned on without admin rights.
                PersistentUIStateManager.Instance.IsUIAdvanceModeOn = (value && IsAdminUser);

                RefreshProperty(nameof(IsAdvancedModeOn));
                // Refreshes the dependent caption by its literal name as well.
                RefreshProperty("AdvanceModeToggleCaption");

                RefreshProperty(nameof(IsAdvancedModeOn));
            }
        }

        public bool? IsFirstSelectedElementOneTimeMapping => Behavior.IsFirstSelectedElementOneTimeMapping;

        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get { return Behavior.SelectionHandler_CurrentTab; }
            set
            {
                if (Equals(SelectionHandler_CurrentTab, value)) return;
                Behavior.SelectionHandler_CurrentTab = value;

                RefreshProperty(nameof(SelectionHandler_CurrentTab));
            }
        }

        public bool FilterNonDeletableElements
        {
            get { return Behavior.FilterNonDeletableElements; }
            set
            {
                if (FilterNonDeletableElements == value) return;
                Behavior.FilterNonDeletableElements = value;
                RefreshProperty(nameof(FilterNonDeletableElements));
            }
        }

        public IEnumerable<PropertyHierarchyItem> SelectedElements => Behavior.SelectedElements;

        public IPropertyItem LastSelectedEntity => Behavior.LastSelectedEntity;

        public string SearchText
        {
            get { return Behavior.SearchText; }
            set
            {
                // Ordinal comparison, so a case-only change such as "Wall" to "wall" still counts
                // as new text and refilters.
                if (string.Equals(SearchText, value, StringComparison.Ordinal)) return;

                Behavior.SearchText = value;
                RefreshProperty(nameof(SearchText));
            }
        }

        public bool FilterForMappedEntities
        {
            get { return Behavior.FilterForMappedEntities; }
            set
            {
                if (FilterForMappedEntities == value) return;
                Behavior.FilterForMappedEntities = value;
                RefreshProperty(nameof(FilterForMappedEntities));
            }
        }

        public bool FilterForUnusedEntities
        {
            get { return Behavior.FilterForUnusedEntities; }
            set
            {
                if (FilterForUnusedEntities == value) return;
                Behavior.FilterForUnusedEntities = value;
                RefreshProperty(nameof(FilterForUnusedEntities));
            }
        }

        public bool FilterForDuplicateEntities
        {
            get { return Behavior.FilterForDuplicateEntities; }
            set
            {
                if (FilterForDuplicateEntities == value) return;
                Behavior.FilterForDuplicateEntities = value;
                RefreshProperty(nameof(FilterForDuplicateEntities));
            }
        }

        public bool IncludeIndirectFamiliesWhileSaving
        {
            get
            {
                return _includeIndirectFamiliesWhileSaving;
            }
            set
            {
                if (_includeIndirectFamiliesWhileSaving == value) return;
                _includeIndirectFamiliesWhileSaving = value;
                RefreshProperty(nameof(IncludeIndirectFamiliesWhileSaving));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ContextCommandViewModel> LoaderItemsContext
        {
            get { return Behavior.LoaderItemsContext; }
            set
            {
                if (Equals(LoaderItemsContext, value)) return;
                Behavior.LoaderItemsContext = value;
                RefreshProperty(nameof(LoaderItemsContext));
            }
        }

        /// <summary>
        /// Set in the constructor from the thread that built the view model. The InvokeAsync calls
        /// in this class post through it.
        /// </summary>
        public Dispatcher UIDispatcher
        {
            get
            {
                return _uiDispatcher;
            }
            set
            {
                if (Equals(_uiDispatcher, value)) return;
                _uiDispatcher = value;
                RefreshProperty(nameof(UIDispatcher));
            }
        }

        public bool HasSelectedElementValidForHistory
        {
            get
            {
                // Any selected item that carries a property item switches the history lists to
                // their filtered variants.
                return ListUtils.Any(SelectedElements, x => x.IsPayloadAsIPropertyItem);
            }
        }

        /// <summary>
        /// Always null, so history updates run without a project cookie.
        /// </summary>
        public string ProjectCookie => null;

        public IEnumerable<IChangeset> SelectedProjectHistoryChangesetCasted => HistoryBehavior.SelectedProjectHistoryChangesetCasted;

        public System.Collections.IList SelectedProjectHistoryChangesetUncasted => HistoryBehavior.SelectedProjectHistoryChangesetUncasted;

        /// <summary>
        /// The history lists are stored in the history behavior and forwarded here.
        /// </summary>
        public IEnumerable<IChangeset> ProjectHistory
        {
            get
            {
                return HistoryBehavior.ProjectHistory;
            }
            set
            {
                if (Equals(ProjectHistory, value)) return;
                HistoryBehavior.ProjectHistory = value;

                // CurrentProjectHistoryList_added returns ProjectHistory when nothing qualifying
                // is selected, so it is refreshed whenever the full list changes.
                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(ProjectHistory));
            }
        }

        public IEnumerable<IChangeset> ProjectHistory_modified
        {
            get
            {
                return HistoryBehavior.ProjectHistory_modified;
            }
            set
            {
                if (Equals(ProjectHistory_modified, value)) return;
                HistoryBehavior.ProjectHistory_modified = value;

                // The modified view list derives from this list, so it is refreshed first, in the
                // same way as the added list.
                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(ProjectHistory_modified));
            }
        }

        public IEnumerable<IChangeset> ProjectHistory_deleted
        {
            get
            {
                return HistoryBehavior.ProjectHistory_deleted;
            }
            set
            {
                if (Equals(ProjectHistory_deleted, value)) return;
                HistoryBehavior.ProjectHistory_deleted = value;

                // The deleted view list derives from this list and is refreshed with it.
                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(ProjectHistory_deleted));
            }
        }

        public List<IChangeset> AllElementHistoryUnsegregated
        {
            get { return HistoryBehavior.AllElementHistoryUnsegregated; }
            set
            {
                if (Equals(AllElementHistoryUnsegregated, value)) return;
                HistoryBehavior.AllElementHistoryUnsegregated = value;
                RefreshProperty(nameof(AllElementHistoryUnsegregated));
            }
        }

        public IEnumerable<IChangeset> AllElementHistory
        {
            get { return HistoryBehavior.AllElementHistory; }
            set
            {
                if (Equals(AllElementHistory, value)) return;
                HistoryBehavior.AllElementHistory = value;
                RefreshProperty(nameof(AllElementHistory));
            }
        }

        public IEnumerable<IChangeset> AllElementHistory_modified
        {
            get
            {
                return HistoryBehavior.AllElementHistory_modified;
            }
            set
            {
                if (Equals(AllElementHistory_modified, value)) return;
                HistoryBehavior.AllElementHistory_modified = value;
                RefreshProperty(nameof(AllElementHistory_modified));
            }
        }

        public IEnumerable<IChangeset> AllElementHistory_deleted
        {
            get
            {
                return HistoryBehavior.AllElementHistory_deleted;
            }
            set
            {
                if (Equals(AllElementHistory_deleted, value)) return;
                HistoryBehavior.AllElementHistory_deleted = value;
                RefreshProperty(nameof(AllElementHistory_deleted));
            }
        }

        public IEnumerable<IChangeset> FilteredProjectHistory
        {
            get { return HistoryBehavior.FilteredProjectHistory; }
            set
            {
                if (Equals(FilteredProjectHistory, value)) return;
                HistoryBehavior.FilteredProjectHistory = value;

                // The added view list returns FilteredProjectHistory while a property item is
                // selected, so it is refreshed with it.
                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(FilteredProjectHistory));
            }
        }

        public IEnumerable<IChangeset> FilteredProjectHistory_modified
        {
            get { return HistoryBehavior.FilteredProjectHistory_modified; }
            set
            {
                if (Equals(FilteredProjectHistory_modified, value)) return;
                HistoryBehavior.FilteredProjectHistory_modified = value;

                // Keeps the modified view list in step with its filtered source.
                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(FilteredProjectHistory_modified));
            }
        }

        public IEnumerable<IChangeset> FilteredProjectHistory_deleted
        {
            get { return HistoryBehavior.FilteredProjectHistory_deleted; }
            set
            {
                if (Equals(FilteredProjectHistory_deleted, value)) return;
                HistoryBehavior.FilteredProjectHistory_deleted = value;

                // Keeps the deleted view list in step with its filtered source.
                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(FilteredProjectHistory_deleted));
            }
        }

        public IEnumerable<IChangeset> CurrentProjectHistoryList_added
        {
            get
            {
                // With no qualifying selection the full history is shown, otherwise the filtered
                // one. The modified and deleted lists follow the same rule.
                if (!HasSelectedElementValidForHistory)
                    return ProjectHistory;
                else
                    return FilteredProjectHistory;
            }
        }

        public IEnumerable<IChangeset> CurrentProjectHistoryList_modified
        {
            get
            {
                if (!HasSelectedElementValidForHistory)
                    return ProjectHistory_modified;
                else
                    return FilteredProjectHistory_modified;
            }
        }

        public IEnumerable<IChangeset> CurrentProjectHistoryList_deleted
        {
            get
            {
                if (!HasSelectedElementValidForHistory)
                    return ProjectHistory_deleted;
                else
                    return FilteredProjectHistory_deleted;
            }
        }

        public IList SelectedProjectHistoryChangesetsAdded
        {
            get { return HistoryBehavior.SelectedProjectHistoryChangesetsAdded; }
            set
            {
                if (Equals(SelectedProjectHistoryChangesetsAdded, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsAdded = value;
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsAdded));
            }
        }

        public IList SelectedProjectHistoryChangesetsModified
        {
            get { return HistoryBehavior.SelectedProjectHistoryChangesetsModified; }
            set
            {
                if (Equals(SelectedProjectHistoryChangesetsModified, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsModified = value;
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsModified));
            }
        }

        public IList SelectedProjectHistoryChangesetsDeleted
        {
            get { return HistoryBehavior.SelectedProjectHistoryChangesetsDeleted; }
            set
            {
                if (Equals(SelectedProjectHistoryChangesetsDeleted, value)) return;
                HistoryBehavior.SelectedProjectHistoryChangesetsDeleted = value;
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsDeleted));
            }
        }

        /// <summary>
        /// Private, so only this class reads or replaces the in-memory changesets through it.
        /// Storage stays in the history behavior.
        /// </summary>
        private IList<IChangeset> InMemoryChangesets
        {
            get { return HistoryBehavior.InMemoryChangesets; }
            set
            {
                if (Equals(InMemoryChangesets, value)) return;
                HistoryBehavior.InMemoryChangesets = value;
                RefreshProperty(nameof(InMemoryChangesets));
            }
        }

        private async Task SetPropertyTypesHavingCloudPropertiesAsync()
        {
            // The service returns property types as strings holding their integer codes.
            var result = await MelreNixAppHelper.Instance.GetPropertyTypeListHavingCloudPropertiesAsync("-").ConfigureAwait(continueOnCapturedContext: false);

            // May be assigned on a pool thread, since the await above does not return to the UI
            // context. SetPropertyTypes then reads it on that same thread.
            PropertyTypeListHavingCloudProperties = result;
            SetPropertyTypes();
        }

        private void SetPropertyTypes()
        {
            // Null before the type request returns, so a visibility refresh made earlier leaves
            // every flag as it is.
            if (PropertyTypeListHavingCloudProperties == null)
            {
                return;
            }
            // Example: codes for FillPattern and ViewFilter in a family document set
            // HasFillPatterns to true and HasViewFilters to false, and leave the other flags
            // unchanged.
            foreach (var item in PropertyTypeListHavingCloudProperties)
            {
                // int.Parse throws on a non-numeric entry. Codes without a case here are ignored.
                switch ((PropertyType)int.Parse(item))
                {
                    case PropertyType.FillPattern:
                        HasFillPatterns = true;
                        break;
                    case PropertyType.LinePattern:
                        HasLinePatterns = true;
                        break;
                    case PropertyType.LineStyle:
                        // Line styles are hidden in family documents. View filters need a
                        // non-family document, and shared parameters need any open document. Flags
                        // are only ever set here, never cleared for types the list omits.
                        HasLineStyles = !(this.ActiveRevitDocument?.IsFamilyDocument ?? false);
                        break;
                    case PropertyType.SystemFamily:
                        HasSystemFamilyTypes = true;
                        break;
                    case PropertyType.ViewFilter:
                        HasViewFilters = ActiveRevitDocument != null && ActiveRevitDocument.IsFamilyDocument == false;
                        break;
                    case PropertyType.SharedParameter:
                        HasSharedParameters = ActiveRevitDocument != null;
                        break;
                }
            }
        }

        private async Task<int> LoadCompanyPropertiesAsync(Window ownerWindow)
        {
            // Both requests start before either is awaited, so they run at the same time.
            // LinePattern routes to the all-properties request.
            var loadPropsTask = this.perform_loadCompanyProperties(PropertyType.LinePattern);
            var loadPropsTaskDupSet = this.perform_loadCompanyPropertiesDuplicateSet();
            // If this request faults, the await throws before the duplicate set request is
            // awaited, and that second result is never observed.
            var allCompanyProperties = await loadPropsTask.ConfigureAwait(continueOnCapturedContext: false);
            var allCompanyPropertyDuplicateSets = await loadPropsTaskDupSet.ConfigureAwait(false);

            try
            {
                // ToList throws if either request returned null. The rethrow keeps the original
                // stack.
                CloudDocument = new CloudDocument(allCompanyProperties.ToList(), allCompanyPropertyDuplicateSets.ToList());
                // Fills the context created in the constructor with the cloud document. Only after
                // this does DocumentEntityManager hold data.
                PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(Context, this.CloudDocument, this.ActiveRevitDocument, ownerWindow.Dispatcher);
                // The document wrapper comes from the context's entity manager, so this must
                // follow PopulateData.
                HistoryBehavior.DocumentWrapper = Context.DocumentEntityManager.DocumentWrapper;

                // The await above resumed off the UI thread, so the refresh and layer seeding are
                // posted to the dispatcher.
                UIDispatcher.InvokeAsync(() =>
                {
                    RefreshAllProperties();
                    GetDestinationMappingset();
                });
            }
            catch
            {
                throw;
            }

            // The value carries no information. Callers use only the task's completion or fault.
            return 0;
        }

        private List<MappingSet> GetDestinationMappingset()
        {
            // The first call seeds the selection from the manager's selected layers. Later calls
            // push the current selection into the manager instead.
            if (SelectedMapsets == null)
            {
                // Example: if the manager reports null, the new list stays empty, so the next call
                // takes the other branch and pushes an empty selection.
                SelectedMapsets = new List<MappingSet>();
                List<MappingSet> mapsets = GPM?.GetSelectedMappingSets()?.ToList();
                if (mapsets != null)
                    SelectedMapsets.AddRange(mapsets);
            }
            else
            {
                // The return value of EnsureMappings is not used here. MapsetSelection asks
                // UpdateSecondaryMapsets separately whether the layers are accepted.
                GPM?.EnsureMappings(this.SelectedMapsets);
            }

            return SelectedMapsets;
        }

        private async Task<IList<CloudPropertyDuplicateSet>> perform_loadCompanyPropertiesDuplicateSet()
        {
            // The local variable shadows the field of the same name. The field holding the main
            // load task is not touched.
            var loadCompanyPropertiesTask = MelreNixAppHelper.Instance.GetCloudPropertyDuplicateSetAsync("-").ConfigureAwait(continueOnCapturedContext: false);
            return await loadCompanyPropertiesTask;
        }

        /// <summary>
        /// A guid list takes priority over the type. Otherwise system families and fill patterns
        /// need a selected kind or target, and any other type fetches all cloud properties for that
        /// type code.
        /// </summary>
        private async Task<IList<CloudProperty>> perform_loadCompanyProperties(PropertyType propertyType, List<string> selectedHistoryItemCloudPropertyGuidList = null)
        {
            if (selectedHistoryItemCloudPropertyGuidList != null)
            {
                // Awaited without ConfigureAwait, so the method resumes on the captured context
                // when one exists.
                return (await MelreNixAppHelper.Instance.GetCloudPropertiesByGuid(selectedHistoryItemCloudPropertyGuidList, "-"));
            }
            else if (propertyType == PropertyType.SystemFamily)
            {
                if (SelectedSystemFamilyKind != null)
                {
                    // Arrowhead types are fetched once as a secondary load whenever a different
                    // kind is opened first. The kind is marked opened before the request, so a
                    // later call never repeats it.
                    if (SystemFamiliesOpenedAlready.Contains(Soap.Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead) == false
                        && SelectedSystemFamilyKind != Soap.Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead)
                    {
                        // The kind is recorded before the request. A failed or empty request
                        // therefore still counts as opened and is not retried.
                        SystemFamiliesOpenedAlready.Add(Soap.Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead);

                        var loadCompanyPropertiesTask_secondary = await MelreNixAppHelper.Instance.GetCloudPropertiesForSystemFamilyKindAsync((int)propertyType, (int)Soap.Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead, "-").ConfigureAwait(continueOnCapturedContext: false);
                        var secondaryCompanyProperties = loadCompanyPropertiesTask_secondary;
                        if (secondaryCompanyProperties != null && secondaryCompanyProperties.Any())
                        {
                            // This goes through the same document-loader step as a main load. When
                            // the selected kind is FilledRegion, that step also links the filled
                            // region's associated properties.
                            await this.EnsureCloudPropertiesInDocumentLoader(propertyType, secondaryCompanyProperties);
                        }
                    }
                    // Opening multi-rebar annotations also loads linear dimension types, once.
                    if (SystemFamiliesOpenedAlready.Contains(Soap.Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear) == false
                        && SelectedSystemFamilyKind == Soap.Models.GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations)
                    {
                        // Example: the first multi-rebar annotation open adds the linear dimension
                        // kind, loads its properties, then loads the multi-rebar kind. A later
                        // open of linear dimensions skips its own side load.
                        SystemFamiliesOpenedAlready.Add(Soap.Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear);

                        var loadCompanyPropertiesTask_secondary = await MelreNixAppHelper.Instance.GetCloudPropertiesForSystemFamilyKindAsync((int)propertyType, (int)Soap.Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear, "-").ConfigureAwait(continueOnCapturedContext: false);
                        var secondaryCompanyProperties = loadCompanyPropertiesTask_secondary;
                        if (secondaryCompanyProperties != null && secondaryCompanyProperties.Any())
                        {
                            await this.EnsureCloudPropertiesInDocumentLoader(propertyType, secondaryCompanyProperties);
                        }
                    }
                    // Example: opening FilledRegion first records Arrowhead during the side load
                    // and FilledRegion here. Opening Arrowhead first skips the side load and
                    // records only Arrowhead.
                    if (SystemFamiliesOpenedAlready.Contains(SelectedSystemFamilyKind.Value) == false)
                    {
                        SystemFamiliesOpenedAlready.Add(SelectedSystemFamilyKind.Value);
                    }
                    // The main kind's properties are returned to the caller, which adds them to
                    // the document loader. Side loads were already added above.
                    return (await MelreNixAppHelper.Instance.GetCloudPropertiesForSystemFamilyKindAsync((int)propertyType, (int)SelectedSystemFamilyKind.Value, "-").ConfigureAwait(continueOnCapturedContext: false));
                }
            }
            else if (propertyType == PropertyType.FillPattern)
            {
                if (SelectedFillPatternsType.HasValue)
                {
                    if (FillPatternTypesOpenedAlready.Contains(SelectedFillPatternsType.Value) == false)
                    {
                        // Recorded before the request, in the same way as system family kinds.
                        FillPatternTypesOpenedAlready.Add(SelectedFillPatternsType.Value);
                    }
                    // This await has no ConfigureAwait, so it resumes on the captured context.
                    return (await MelreNixAppHelper.Instance.GetCloudPropertiesForFillPattenTypeAsync((int)propertyType, (int)SelectedFillPatternsType.Value, "-"));
                }
            }
            else
            {
                // Any other type, including the LinePattern load made by the constructor, fetches
                // every cloud property for the type code.
                return (await MelreNixAppHelper.Instance.GetAllCloudPropertiesAsync((int)propertyType, "-").ConfigureAwait(continueOnCapturedContext: false));
            }

            // Reached for SystemFamily with no selected kind, and for FillPattern with no selected
            // target. Callers treat null as nothing loaded.
            return null;
        }

        public void ClearAllContentFilters()
        {
            // Each setter forwards only when the value changes. The search text is reset to the
            // empty string, not to null.
            this.FilterForMappedEntities = false;
            this.FilterNonDeletableElements = false;
            this.FilterForUnusedEntities = false;
            this.FilterForDuplicateEntities = false;
            // Only the history selection is cleared. The tree selection is left as it is.
            View?.ClearHistoryTabSelection();

            this.SearchText = string.Empty;
        }

        public void HandleHistoryListBoxSelectionChanged()
        {
            // Blocks until company properties are loaded, then starts the history lookup without
            // awaiting it.
            this.WaitForCompanyProperties();
            // Not awaited, so the handler returns while the history lookup and any loads it starts
            // continue.
            GetCloudPropertiesForSelectedHistoryItemAsync().ConfigureAwait(false);
        }

        public void FilterContent(bool clearContent = true)
        {
            // clearContent is passed through unchanged. The history path passes false to keep the
            // current pick.
            Behavior.FilterContent(clearContent);
        }

        public void SetPropertyTypeVisibility()
        {
            // While any filter or history selection is active, type visibility follows what the
            // manager holds. Otherwise it follows the cloud type list.
            if (SelectedProjectHistoryChangesetCasted?.Any() == true
               || !string.IsNullOrEmpty(SearchText)
               || FilterForMappedEntities
               || FilterNonDeletableElements
               || FilterForUnusedEntities
               || FilterForDuplicateEntities)
            {
                // When the manager is missing, every flag keeps its previous value instead of
                // being cleared.
                if (GPM != null)
                {
                    HasFillPatterns = GPM.HasFillPatterns;
                    HasLinePatterns = GPM.HasLinePatterns;
                    HasLineStyles = GPM.HasLineStyles;
                    HasSystemFamilyTypes = GPM.HasSystemTypes;
                    HasViewFilters = GPM.HasViewFilters;
                    HasSharedParameters = GPM.HasSharedParameters;
                }
            }
            else
            {
                SetPropertyTypes();
            }
        }

        private async Task GetCloudPropertiesForSelectedHistoryItemAsync()
        {
            // Deleted change records are skipped, since only properties that still exist can be
            // loaded.
            var selectedHistoryItemCloudPropertyGuidForChangeset = SelectedProjectHistoryChangesetCasted?.SelectMany(x => x.GetChangeRecords())?.Where(x => x.IsChangeTypeDeleted == false)?.Select(x => x.GetOrCreateElementPIII().PI)?.ToList();

            // Holds one identity per missing cloud property guid. Later steps load only these.
            var selectedHistoryNotFoundPropertiesList = new List<Soap.Models.PropertyIdentity>();

            foreach (var propertyIdentity in selectedHistoryItemCloudPropertyGuidForChangeset)
            {
                // Collects, once per guid, the properties the cloud document does not hold yet.
                if (CloudDocument?.GetCloudPropertyByGuid(propertyIdentity.CloudPropertyGuid) == null && !selectedHistoryNotFoundPropertiesList.Any(x => x.CloudPropertyGuid == propertyIdentity.CloudPropertyGuid))
                {
                    selectedHistoryNotFoundPropertiesList.Add(propertyIdentity);
                }
            }

            // With no change records left, no types are loaded, and the final filter below runs
            // with the selection kept.
            if (selectedHistoryItemCloudPropertyGuidForChangeset.Any())
            {
                // Types are processed in ascending order, so loading and the final
                // SelectedPropertyType are deterministic.
                var propTypes = selectedHistoryItemCloudPropertyGuidForChangeset.Select(x => x.PropertyType).Distinct().OrderBy(x => x);
                foreach (var propertyType in propTypes)
                {
                    // A deferred query, evaluated against the missing list each time the type is
                    // used.
                    var selectedHistoryChangesetWithCloudPropertyGuidsOfSamePropertyTypeNotFound =
                        selectedHistoryNotFoundPropertiesList.Where(x => x.PropertyType == propertyType);

                    SelectedPropertyType = (PropertyType?)propertyType;
                    // Subcategory changes are shown under line styles.
                    if (SelectedPropertyType == PropertyType.Subcategory)
                    {
                        SelectedPropertyType = PropertyType.LineStyle;
                    }

                    // A type whose properties are all already present loads nothing, but it still
                    // becomes the selected type.
                    if (selectedHistoryChangesetWithCloudPropertyGuidsOfSamePropertyTypeNotFound.Any())
                    {
                        bool loadData = false;
                        // Example: the first history pick that misses a line style records
                        // LineStyle and loads it. A later pick that misses another line style
                        // finds LineStyle already recorded, so loadData stays false.
                        if (!PropertyTypesOpenedAlready.Contains((PropertyType)SelectedPropertyType))
                        {
                            // System families and fill patterns are tracked per kind or target,
                            // not per type, and are loaded in their own branches below.
                            if (SelectedPropertyType != PropertyType.SystemFamily && SelectedPropertyType != PropertyType.FillPattern)
                            {
                                PropertyTypesOpenedAlready.Add((PropertyType)SelectedPropertyType);
                                loadData = true;
                            }
                        }

                        if (SelectedPropertyType == PropertyType.SystemFamily)
                        {
                            // These guids go to the by-guid request in
                            // perform_loadCompanyProperties, because a guid list takes priority
                            // over the type.
                            var cloudPropertyGuids = selectedHistoryChangesetWithCloudPropertyGuidsOfSamePropertyTypeNotFound.Select(x => x.CloudPropertyGuid).ToList();
                            // The guids are fetched only to learn which kinds they belong to. Each
                            // kind not opened yet is then loaded in full.
                            var kindList = (await perform_loadCompanyProperties(
                                (PropertyType)SelectedPropertyType, cloudPropertyGuids))
                                .Select(x => x.SystemFamilyTypeDetails.GuardianPropertyKind).Distinct();
                            foreach (var systemFamilyKind in kindList)
                            {
                                // Set before InitPropertiesAsync, because the loader reads
                                // SelectedSystemFamilyKind to choose the request.
                                SelectedSystemFamilyKind = systemFamilyKind;

                                // An already opened kind is skipped even if some guids from the
                                // history entry are missing from it.
                                if (!SystemFamiliesOpenedAlready.Contains(SelectedSystemFamilyKind.Value))
                                {
                                    // forceFilterContent makes the loader refilter without
                                    // clearing the current pick.
                                    await InitPropertiesAsync(forceFilterContent: true).ConfigureAwait(false);
                                }
                            }
                        }
                        else if (SelectedPropertyType == PropertyType.FillPattern)
                        {
                            // Entries without a fill pattern code are skipped. The code is cast
                            // directly to FillPatternTarget.
                            var cloudPropertyGuids = selectedHistoryChangesetWithCloudPropertyGuidsOfSamePropertyTypeNotFound.Where(x => x.FillPatternTypeCode != null).Select(x => x.FillPatternTypeCode).ToList();
                            foreach (int? fillPatternTypeCode in cloudPropertyGuids)
                            {
                                FillPatternTarget fillPatternType = (FillPatternTarget)fillPatternTypeCode.Value;
                                SelectedFillPatternsType = fillPatternType;
                                // Targets already opened are skipped, in the same way as system
                                // family kinds.
                                if (!FillPatternTypesOpenedAlready.Contains(fillPatternType))
                                {
                                    await InitPropertiesAsync(forceFilterContent: true).ConfigureAwait(false);
                                }
                            }
                        }

                        // Only other types can set loadData, so system families and fill patterns
                        // never reach this call.
                        if (loadData)
                        {
                            await this.InitPropertiesAsync(forceFilterContent: true).ConfigureAwait(false);
                        }
                    }
                }
            }

            // When nothing was missing, filtering happens here. Otherwise the forced
            // InitPropertiesAsync calls above already filtered. Either way the pick is kept
            // (clearing the selection would undo it).
            if (!selectedHistoryNotFoundPropertiesList.Any())
                FilterContent(false);
        }

        private void SaveMapsetSelection()
        {
            // Persisting needs workspace information. Without it, the manager keeps the new layers
            // for the session only.
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            if (workspaceInfo != null)
            {
                var workspaceSettings = workspaceInfo.WorkspaceSettings;
                // Persists the permanent ids of the session's secondary layers, or an empty list
                // when there are none. The update call is not awaited.
                workspaceSettings.SelectedCloudMapsetIds = Context.GuardianPropertyManager.SessionMappingSet.SecondaryMappingSets?.Select(x => (int?)x.GetPermanentMappingSetId())?.ToList() ?? new List<int?>();

                MelreNixAppHelper.Instance.UpdateWorkspaceSettingsAsync(workspaceInfo, "-");
            }
        }

        public void CleanupContent()
        {
            try
            {
                // Disables the form for the whole cleanup. The finally block re-enables it even
                // when processing throws.
                View?.SetFormHitVisibility(false);
                // Clears the history and tree selections before processing.
                // ContentSelectionChanged at the end refreshes what depends on the selection.
                View.ClearHistoryTabSelection();
                Behavior.ClearSelection();

                var allItems_exceptGroup_tblocks = DEM.GetAllPropertyItems().Where(x => x.HasProcessingPayload).ToList();

                // The processing context is built from the explorer context's parts, with DEM as
                // the entity manager.
                var context = PropertyProcessingContextFactory.Create(Context.InvocationContext, Context.GuardianContext, DEM, Context.ElementRelationStore, Context.GuardianPropertyManager);
                var processingOptions = ProcessingOptions;
                // These options change the ProcessingOptions value this view model holds, not a
                // separate copy made for this run.
                processingOptions.CleanupNamesakes = true;

                // Copies the view model's indirect-family setting into the shared options for this
                // run.
                processingOptions.IncludeIndirectFamiliesWhileSaving = this.IncludeIndirectFamiliesWhileSaving;
                // Every property item with a processing payload is processed, not just the
                // selected ones, since the selection was cleared above.
                var result = context.Process_CloudProperties(processingOptions, Context.GuardianPropertyManager, DEM.GetAllPropertyItems().Where(x => x.HasProcessingPayload), true, this.AssociatedWindow.GetWindow());

                // View is dereferenced without a null check here, unlike the hit-visibility call
                // above.
                View.SortTreeviewAfterProcess(null);
                // Processing rebuilds the tree, so the mapped-only filter is applied again.
                if (this.FilterForMappedEntities)
                {
                    // Executed with a null parameter, as the command bound to the filter button
                    // would be.
                    FilterForMappedElementsCommand.Execute(null);
                }

                // Captured before the counts are updated, then deduplicated by
                // addProcessingChangesets before it reaches history.
                var depandencyChangesets = result.CloudChangesets;

                // Counts are updated from the result before its dependency changesets are added to
                // history.
                refreshChangesetForProcessingResults(result);

                // No changesets means no history update. The tree sort and tab resets below run
                // either way.
                if (depandencyChangesets != null && depandencyChangesets.Any())
                    addProcessingChangesets(depandencyChangesets);

                View.SortTreeviewAfterProcess(null);
                View?.EnsurePropertyTab();
                View?.EnsureHistoryTab(false);
                ContentSelectionChanged();
            }
            catch (Exception ce)
            {
                // The exception is logged and then rethrown, and the finally block still restores
                // hit visibility.
                DiagnosticLogging.Instance.LogException(ce);
                throw;
            }
            finally
            {
                View?.SetFormHitVisibility(true);
            }
        }

        private void refreshChangesetForProcessingResults(ProcessingResult result)
        {
            // Passes ProjectCookie, which is null, together with the manager's main document
            // wrapper, which may itself be null.
            HistoryBehavior.UpdateChangesetCountsForProcessingResults(GPM?.MainDocumentWrapper, ProjectCookie, result);
        }

        private List<CloudProperty> GetModifiedCloudProperties(List<string> modifiedPropertyGuids)
        {
            // Blocks the calling thread until the by-guid request finishes. A null result gives a
            // null list.
            var cloudProperties = CloudPropertyHelper.GetCloudPropertiesByGuidAsync(modifiedPropertyGuids).ConfigureAwait(false).GetAwaiter().GetResult();
            return cloudProperties?.ToList();
        }

        private void UpdateChangesetCounts()
        {
            HistoryBehavior.UpdateChangesetCounts();
        }

        public void ContentSelectionChanged()
        {
            Behavior.ContentSelectionChanged();
        }

        public void FilterHistoryStack()
        {
            // ProjectCookie is null, so the history stack is filtered without a cookie.
            HistoryBehavior?.FilterHistoryStack(ProjectCookie);
        }

        public void RefreshHistoryTabSelection()
        {
            HistoryBehavior?.RefreshHistoryTabSelection();
        }

        public void InitPropertyTabOnOpen(Window ownerWindow = null)
        {
            // Loading is not awaited, so cookie cleanup runs alongside it. SelectedPropertyType
            // must have a value or .Value throws.
            this.InitPropertiesAsync(ownerWindow, null).ConfigureAwait(false);

            // The workspace guid may be null when no workspace information is available.
            var cfg = Context.GuardianContext?.WorkspaceInfo?.WorkspaceGuid;
            // Cleanup covers only the selected property type. No loaded cloud properties are
            // passed in.
            CloudPropertyHelper.CleanupInvalidCloudPropertyCookies(ActiveRevitDocument,cfg, new List<PropertyType>() { SelectedPropertyType.Value }, loadedCloudProperties: null, null, SyncDataProvider?.CounterpartDEM);
        }

        public void HandleTreeNodeExpanded(Window ownerWindow = null)
        {
            // Same loader as InitPropertyTabOnOpen, without the cookie cleanup. It is not awaited
            // either.
            this.InitPropertiesAsync(ownerWindow, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Shows the wait cursor, fetches the selected slice, waits for the company load, adds the
        /// slice to the document loader and gathers duplicates, refilters, restores the cursor,
        /// then prepares sync items, preview images and counters for the items in scope before
        /// refreshing on the UI thread.
        /// </summary>
        public async Task InitPropertiesAsync(Window ownerWindow = null, IList<CloudProperty> cloudPropertiesList = null, bool forceFilterContent = false, bool prepareTree = false)
        {
            CursorState = WaitCursor;
            // Requires a selected type. Types outside the listed cases fall through with the wait
            // cursor still shown.
            var propertyType = SelectedPropertyType.Value;
            switch (propertyType)
            {
                case PropertyType.FillPattern:
                case PropertyType.LineStyle:
                case PropertyType.LinePattern:
                case PropertyType.ViewFilter:
                case PropertyType.SystemFamily:
                case PropertyType.SharedParameter:
                    IEnumerable<IPropertyItem> propertiesToProcess = null;

                    // Line patterns are already loaded by the constructor, so they are fetched
                    // here only when an explicit list is given.
                    if (propertyType != PropertyType.LinePattern || cloudPropertiesList != null)
                    {
                        // The type is registered with the invocation context before anything is
                        // fetched for it.
                        Context.InvocationContext.AddPropertyType(propertyType);

                        if (cloudPropertiesList == null)
                        {
                            // On the first system family open, the kind nodes are built and
                            // Arrowhead becomes the default kind when none is chosen.
                            if (propertyType == PropertyType.SystemFamily && this.SystemFamiliesOpenedAlready.Any() == false)
                            {
                                // Kind codes arrive as strings and are parsed to kinds. int.Parse
                                // throws on an entry that is not numeric.
                                var systemFamilyKinds = (await MelreNixAppHelper.Instance.GetSystemFamilyKindListHavingCloudPropertiesAsync("-")).Select(x => (Soap.Models.GuardianPropertyKinds)int.Parse(x));

                                if (SelectedSystemFamilyKind == null)
                                {
                                    SelectedSystemFamilyKind = Soap.Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead;
                                }

                                // The kind nodes are built into the tree once, on the first system
                                // family open, and then appended to the manager's tree.
                                PropertyHierarchyItem newSystemFamilyNode = SystemFamilyTypeTreeView.PrepareTreeView(this.GPM, systemFamilyKinds, AssociatedWindow, true);

                                Context.GuardianPropertyManager.AppendToTree(newSystemFamilyNode.Payload, true);
                            }
                            else if (propertyType == PropertyType.FillPattern && this.FillPatternTypesOpenedAlready.Any() == false && Context.GuardianPropertyManager.HasFillPatterns == false)
                            {
                                // Target nodes are built only when no target has been opened and
                                // the manager holds no fill patterns yet.
                                var fillPatternTypes = (await MelreNixAppHelper.Instance.GetFillPatternTypeListHavingCloudPropertiesAsync("-")).Select(x => (FillPatternTarget)int.Parse(x));

                                PropertyHierarchyItem newfillPatternNode = PrepareFillPatternsTreeView(this.GPM, fillPatternTypes, true);

                                Context.GuardianPropertyManager.AppendToTree(newfillPatternNode.Payload, true);
                            }
                        }

                        IList<CloudProperty> cloudProperties;
                        if (cloudPropertiesList != null)
                        {
                            // Fresh copies fetched by guid go into the entity bag, but the
                            // caller's list is what is used from here on.
                            cloudProperties = await perform_loadCompanyProperties(propertyType, cloudPropertiesList?.Select(x => x.CloudPropertyGuid)?.ToList());
                            foreach (var cloudProperty in cloudProperties)
                            {
                                this.Context.DocumentEntityManager.AddEntityToBag(cloudProperty, true, false, false, false);
                            }
                            cloudProperties = cloudPropertiesList;
                        }
                        else
                        {
                            // cloudPropertiesList is null in this branch, so the guid argument is
                            // null and the request is chosen by type.
                            cloudProperties = await perform_loadCompanyProperties(propertyType, cloudPropertiesList?.Select(x => x.CloudPropertyGuid)?.ToList());
                        }

                        // Waits for the initial load, because later steps read CloudDocument.
                        await perform_WaitForCompanyPropertiesAsync().ConfigureAwait(false);

                        // Null comes back for a system family with no selected kind, or a fill
                        // pattern with no selected target. The method then resets the cursor and
                        // returns without filtering.
                        if (cloudProperties == null)
                        {
                            SetNormalCursorAsync();
                            return;
                        }

                        // Unless filtering is forced, fill patterns already in the cloud document
                        // are dropped, so only new ones are added.
                        if (propertyType == PropertyType.FillPattern && !forceFilterContent)
                        {
                            var allCloudPropertiesGuidList = CloudDocument?.GetAllFillPatterns()?.Select(x => x.CloudPropertyGuid);
                            if (allCloudPropertiesGuidList?.Any() == true)
                            {
                                // Example: fetched g1, g2 and g3 with g2 already in the cloud
                                // document leaves g1 and g3.
                                cloudProperties = cloudProperties.Where(x => !allCloudPropertiesGuidList.Contains(x.CloudPropertyGuid)).ToList();
                            }
                        }

                        if (propertyType == PropertyType.LineStyle)
                        {
                            // Built-in line style names are adjusted against the active document
                            // before the properties enter the loader.
                            LineStylesAdapter.UpdateBuiltInLineStyleNames(ActiveRevitDocument, cloudProperties);
                        }

                        await this.EnsureCloudPropertiesInDocumentLoader(propertyType, cloudProperties);

                        // Skipped when the manager is not the cloud manager, because CloudGPM is
                        // then null.
                        CloudGPM?.GatherDuplicates();
                    }
                    // For a line pattern without an explicit list, this is the first wait. The
                    // second await returns at once for a finished load, or rethrows a load
                    // failure.
                    await perform_WaitForCompanyPropertiesAsync().ConfigureAwait(false);
                    await this.loadCompanyPropertiesTask.ConfigureAwait(false);

                    // These three types always refilter after loading, other types only when
                    // forced. A forced call passes false, so it does not clear content.
                    if ((propertyType == PropertyType.SystemFamily || propertyType == PropertyType.FillPattern || propertyType == PropertyType.SharedParameter) || forceFilterContent)
                    {
                        // Filtering waits until the primary tree has a display context. Before
                        // that, nothing is filtered even when forced.
                        if (GPM?.VisualTreePrimary?.DisplayContext != null)
                        {
                            FilterContent(!forceFilterContent);
                        }
                    }
                    // The cursor reset is posted before the in-scope work below, so the normal
                    // cursor can return while that work continues.
                    SetNormalCursorAsync();
                    switch (propertyType)
                    {
                        case PropertyType.FillPattern: propertiesToProcess = DEM.FillPatterns_InScope; break;
                        case PropertyType.LineStyle: propertiesToProcess = DEM.LineStyle_InScope; break;
                        case PropertyType.LinePattern: propertiesToProcess = DEM.LinePatterns_InScope; break;
                        case PropertyType.ViewFilter: propertiesToProcess = DEM.ViewFilter_InScope; break;
                        case PropertyType.SystemFamily: propertiesToProcess = DEM.SystemFamilies_InScope; break;
                        case PropertyType.SharedParameter: propertiesToProcess = DEM.SharedParameter_InScope; break;
                    }

                    // With nothing in scope, there are no sync items, no preview images and no
                    // refresh post.
                    if (propertiesToProcess?.Any() == true)
                    {
                            ownerWindow = ownerWindow == null && (this != null) ? this.AssociatedWindow?.GetWindow() : null;

                            // The counterpart bag for this type is completed before sync items are
                            // built from it.
                            this.EnsureCounterpartBagIsComplete(propertyType);

                        if (this.CloudGPM.SyncDataProvider != null)
                        {
                            // Items are passed in caption order.
                            await this.CloudGPM.SyncDataProvider.PopulateSyncItems(propertiesToProcess.OrderBy(x => x.Caption), false);
                        }

                        // Preview images are requested in batches so the whole list is not fetched
                        // at once.
                        AsyncUtils.ProcessInBatches(propertiesToProcess, p => (p as CloudEntity)?.getPreviewImageWideAsync());

                        if (propertyType == PropertyType.SystemFamily)
                        {
                            // Counter properties of system families also depend on line patterns,
                            // fill patterns and shared parameters, so all of these are passed.
                            var allCloudProperties = CloudDocument?.GetAllSystemFamilyTypes()?.Union(CloudDocument?.GetAllLinePatterns())?.Union(CloudDocument?.GetAllFillPatterns())?.Union(CloudDocument?.GetAllSharedParameters());

                            // Counters are computed against the counterpart entity manager, which
                            // may be null when no sync provider exists.
                            Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations.UpdateCounterProperties(allCloudProperties, this.CloudGPM?.SyncDataProvider?.CounterpartDEM);
                        }

                        // Posted to the UI thread, since this code may be running on a pool
                        // thread.
                        UIDispatcher.InvokeAsync(() =>
                        {
                            // RefreshAllProperties re-reads every bound property, so the tree and
                            // flags reflect the newly loaded items.
                            RefreshAllProperties();
                        });


                    }
                    break;
            }
        }

        private async Task EnsureCloudPropertiesInDocumentLoader(PropertyType propertyType, IList<CloudProperty> cloudProperties)
        {
            if (cloudProperties?.Any() == true)
            {
                // Type initialization is posted to the UI thread, while the bag additions below
                // run at once on the current thread, so they can happen first.
                UIDispatcher.InvokeAsync(() =>
                {
                    GuardianPropertyFactory.InitializePropertyType(cloudProperties, this.Context.DocumentEntityManager);
                });
            }

            // Each property is added to the entity bag with the same flag values that
            // InitPropertiesAsync uses for guid-fetched copies.
            foreach (var cloudProperty in cloudProperties)
            {
                this.Context.DocumentEntityManager.AddEntityToBag(cloudProperty, true, false, false, false);
            }

            if (propertyType == PropertyType.SystemFamily)
            {

                // Filled regions refer to fill patterns. The counterpart fill pattern bag is
                // completed and associated properties are fetched before they are linked.
                if (this.SelectedSystemFamilyKind == Soap.Models.GuardianPropertyKinds.SystemFamilyType_FilledRegion)
                {
                    this.EnsureCounterpartBagIsComplete(PropertyType.FillPattern);
                    // The full list of valid associated guids comes from the loaded filled
                    // regions.
                    var associatedCloudPropertyGuidList = Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations.GetValidAssociatedCloudPropertiesGuidList(cloudProperties);
                    // The full list and the cloud document are passed in together. Only the guids
                    // returned here are fetched.
                    var filteredAssociatedCloudPropertyGuidList = Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations.GetAssociatedPropertiesGuidList(cloudProperties, CloudDocument, associatedCloudPropertyGuidList);

                    if (filteredAssociatedCloudPropertyGuidList?.Any() == true)
                    {
                        // The fetched properties are attached through SetAssociatedProperties,
                        // using the current cloud document and sync provider.
                        await this.LoadCloudPropertiesAsync(filteredAssociatedCloudPropertyGuidList.ToList());
                    }

                    // The full associated list, not the filtered one, goes on to the loader.
                    CloudPropertyOperations.EnsureNewCloudAssociatedPropertiesInDocumentLoader(null, associatedCloudPropertyGuidList,
                        this.CloudDocument, this.UIDispatcher, this.Context, this.SyncDataProvider);
                }

            }

            // Parameter values are populated after every property is in the bag, so values that
            // refer to other loaded properties can resolve.
            foreach (var cloudProp in cloudProperties)
            {
                if (cloudProp.ParameterCollection?.Any() == true)
                {
                    foreach (var guardianParameter in cloudProp.ParameterCollection)
                    {
                        GuardianAssignmentFactory.PopulateElementValues(guardianParameter, null);
                    }
                }
            }
        }

        private void EnsureCounterpartBagIsComplete(PropertyType propertyType)
        {
            var counterpartDEM = this.Context?.GuardianPropertyManager?.SyncDataProvider?.CounterpartDEM;
            if (counterpartDEM != null)
            {
                // A bag already marked complete is not rebuilt, so repeated calls for one type do
                // the expensive step only once.
                if (!counterpartDEM.GetBagFor(propertyType).IsItemsListComplete)
                {
                    counterpartDEM.EnsureBagIsComplete(propertyType, null, true,
                        Context.InvocationContext.SkipHiddenNamesakes, true, true);
                }

                // The associated-property cache is on only during this loop and is cleared after
                // it.
                InitializeParameterFactory.CacheAssociatedProperties = true;
                // Each counterpart item of the type gets its representation initialized while the
                // associated-property cache is on.
                foreach (var item in counterpartDEM.GetPropertyItemsByPropertyType(propertyType))
                {
                    item.EnsureGuardianPropertyRepresentationInitialized();
                }
                InitializeParameterFactory.ClearAssociatedPropertiesCache();
            }
        }

        private async Task LoadCloudPropertiesAsync(List<string> guidList)
        {
            var result = await MelreNixAppHelper.Instance.GetCloudPropertiesByGuid(guidList, "-").ConfigureAwait(false);
            // Sets the fetched associated properties with the cloud document and sync provider,
            // passing the dispatcher along.
            CloudPropertyOperations.SetAssociatedProperties(result, this.CloudDocument, this.Context?.GuardianPropertyManager?.SyncDataProvider, UIDispatcher);
        }

        private void SetNormalCursorAsync()
        {
            // Posts the reset and returns at once. The cursor changes when the dispatcher runs the
            // item.
            UIDispatcher.InvokeAsync(() =>
            {
                CursorState = NormalCursor;
            });
        }

        /// <summary>
        /// Gets information about the close action result in MappingPromptAction format.
        /// </summary>
        public MappingPromptAction MappingPromptResult
        {
            get
            {
                return _mappingPromptResult;
            }

            set
            {
                // Enum comparison. An unchanged result raises no notification.
                if (_mappingPromptResult == value) return;

                _mappingPromptResult = value;
                RefreshProperty(nameof(MappingPromptResult));
            }
        }

        /// <summary>
        /// Closes Cloud Properties Manager.
        /// </summary>
        public void CloseCloudProperties()
        {
            // Prompts only when a secondary layer holds a dirty, non one-time mapping that is
            // saved or not deleted. SaveMappingRulesLater starts a save without awaiting it.
            if (Context?.GuardianPropertyManager?.SessionMappingSet?.SecondaryMappingSets?.Where(x => x != null)?.SelectMany(x => x.GetPermanentMappingList())?.Any(x => x != null && !x.IsOneTimeMapping && x.IsModelDirty && /*mapping with value is never saved, named*/ (x.MappingId > 0 || x.IsDeleted != true) /*not deleted mapping. required for when all layers are removed*/) == true)
            {
                // Example: a dirty mapping with MappingId 0 and IsDeleted true fails the last
                // test, so on its own it does not bring up this prompt. MappingId 5 passes
                // whatever IsDeleted is.
                MappingPromptResult = MappingPromptActionDialog.ShowMappingPromptActionDialog(AssociatedWindow.GetWindow());
                // Only this answer starts a save here. Other answers are just recorded for the
                // caller.
                if (MappingPromptResult == MappingPromptAction.SaveMappingRulesLater)
                {
                    SaveMapping().ConfigureAwait(false);
                }
            }
            else
            {
                // Show dialog box if mapping sets has values
                var dialogResult = CheckAndSelectMappingConfiguration();
                // Null means the user cancelled, so the close is reported as Cancel and stops
                // here.
                if (dialogResult == null)
                {
                    // Cancel tells the caller not to close. Nothing is saved.
                    MappingPromptResult = MappingPromptAction.Cancel;
                    return;
                }
                // Save anyway if new merged layer has been added
                if (dialogResult == true)
                {
                    // The answer is true only when the user chose Yes and layer selection
                    // succeeded, so the newly chosen layers are saved.
                    SaveMapping().ConfigureAwait(false);
                }

                // Recorded after any save has started. The save runs without being awaited.
                MappingPromptResult = MappingPromptAction.None;
            }
        }

        /// <summary>
        /// Show dialog if any mapping has been applied in the document before closing, also called before saving mappings
        /// </summary>
        private bool? CheckAndSelectMappingConfiguration()
        {
            // False is the default when no question is needed. Callers treat false and true alike,
            // except that a close saves only on true.
            bool? dialogResult = false;
            // Asks only when there are no secondary layers but dirty mappings exist. Yes opens
            // layer selection, and a failed selection turns the answer into null (cancel). No
            // returns false.
            if (Context?.GuardianPropertyManager?.SessionMappingSet?.SecondaryMappingSets?.Any() != true && Context?.GuardianPropertyManager?.SessionMappingSet?.GetPermanentMappingList()?.Any(x => !x.IsOneTimeMapping && x.IsModelDirty && /*mapping with value is never saved, named*/ (x.MappingId > 0 || x.IsDeleted != true) /*not deleted mapping. required for when all layers are removed*/) == true)
            {
                // The yes-no-cancel answer maps to true, false or null, and CloseCloudProperties
                // and ReviewChanges both read these values.
                dialogResult = MessageDialog.ShowYesNoCancelDialog(Resources.CloudProperties_SelectMappingConfiguration, MessageDialogStyle.Question);
                if (dialogResult == true)
                {
                    // A confirmed but rejected or cancelled layer selection turns Yes into null,
                    // so callers stop.
                    if (!MapsetSelection())
                        dialogResult = null;
                }
            }
            return dialogResult;
        }

        /// <summary>
        /// Saves managed mapping rules to server.
        /// </summary>
        private async Task SaveMapping()
        {
            // Context is dereferenced directly. Callers start this without awaiting, so a failure
            // stays on the returned task.
            await Context.GuardianPropertyManager.SaveMappingAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Populates the hierarchy to process fillpatterns.
        /// </summary>
        public static PropertyHierarchyItem PrepareFillPatternsTreeView(GuardianPropertyManager guardianPropertyManager, IEnumerable<FillPatternTarget> fillPatternTypes, bool hasLazyLoadedDependencies = false)
        {
            // Returns null when the manager, the tree root or the fill pattern group is missing,
            // or when the group is not a concrete group item.
            if (!(guardianPropertyManager?.PropertyTreeRoot?.FillPatterns is IConcretePropertyTypeGroupItem propertyTypeGroup))
            {
                return null;
            }

            if (propertyTypeGroup is CloudFillPatternsGroupItem cloudFillPatternsGroupItem)
            {
                // Existing nodes are cleared and rebuilt each call, Drafting before Model.
                cloudFillPatternsGroupItem.Dependencies.Clear();

                // Example: targets holding only Model create a Model node and no Drafting node.
                if (fillPatternTypes.Contains(FillPatternTarget.Drafting))
                    cloudFillPatternsGroupItem.CreateNode(Resources.ContentLoader_View_FillPatternType_Drafting, hasLazyLoadedDependencies);

                if (fillPatternTypes.Contains(FillPatternTarget.Model))
                    cloudFillPatternsGroupItem.CreateNode(Resources.ContentLoader_View_FillPatternType_Model, hasLazyLoadedDependencies);
            }

            // Leaf items are hidden, so only the target or data-type nodes show until they are
            // expanded.
            var context = new PropertyDisplayContext { HideLeafLevelItems = true };

            // The top-level hierarchy item wraps the group with leaf items hidden.
            var topLevelPropertyHierarchyItem = new PropertyHierarchyItem(propertyTypeGroup, context, true);

            // Children are created when the hierarchy item leaves them null, so the child
            // additions below always have a collection.
            if (topLevelPropertyHierarchyItem.Children == null)
            {
                topLevelPropertyHierarchyItem.Children = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>();
            }

            // Child items are matched to the group's dependencies by caption. For a group that is
            // not the cloud group, a target appears only if a dependency with that caption already
            // exists.
            if (fillPatternTypes.Contains(FillPatternTarget.Drafting))
                AddPropertyHierarchyItem(context, Resources.ContentLoader_View_FillPatternType_Drafting, propertyTypeGroup, topLevelPropertyHierarchyItem);

            if (fillPatternTypes.Contains(FillPatternTarget.Model))
                AddPropertyHierarchyItem(context, Resources.ContentLoader_View_FillPatternType_Model, propertyTypeGroup, topLevelPropertyHierarchyItem);

            return topLevelPropertyHierarchyItem;
        }

        /// <summary>
        /// Populates the hierarchy to process sharedParameters.
        /// </summary>
        public static PropertyHierarchyItem PrepareSharedParametersTreeView(GuardianPropertyManager guardianPropertyManager, IEnumerable<string> sharedParameterDataTypeNameList, bool hasLazyLoadedDependencies = false)
        {
            // Returns null under the same conditions as the fill pattern version, using the shared
            // parameter group instead.
            if (!(guardianPropertyManager?.PropertyTreeRoot?.SharedParameters is IConcretePropertyTypeGroupItem propertyTypeGroup))
            {
                return null;
            }

            if (propertyTypeGroup is CloudSharedParametersGroupItem cloudFillPatternsGroupItem)
            {
                // Existing data type nodes are cleared, then one node is created per name in input
                // order.
                cloudFillPatternsGroupItem.Dependencies.Clear();

                foreach (var name in sharedParameterDataTypeNameList)
                    cloudFillPatternsGroupItem.CreateNode(name, hasLazyLoadedDependencies);
            }

            var context = new PropertyDisplayContext { HideLeafLevelItems = true };

            var topLevelPropertyHierarchyItem = new PropertyHierarchyItem(propertyTypeGroup, context, true);

            if (topLevelPropertyHierarchyItem.Children == null)
            {
                topLevelPropertyHierarchyItem.Children = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>();
            }

            // A name listed twice creates two dependency nodes, but both children match the first
            // one, because the lookup takes the first caption match.
            foreach (var name in sharedParameterDataTypeNameList)
                AddPropertyHierarchyItem(context, name, propertyTypeGroup, topLevelPropertyHierarchyItem);

            return topLevelPropertyHierarchyItem;
        }

        private static void AddPropertyHierarchyItem(PropertyDisplayContext displayContext,
            string caption,
            IConcretePropertyTypeGroupItem propertyTypeGroupItem,
            PropertyHierarchyItem topLevelPropertyHierarchyItem)
        {
            // Matches the node by ordinal caption. Captions without a node are skipped silently.
            var iPropertyItem = propertyTypeGroupItem?.Dependencies?.FirstOrDefault(x => string.Equals(x.Caption, caption));
            if (iPropertyItem == null)
            {
                return;
            }

            // Each child starts expanded under the top-level item, with an empty children
            // collection ready for items loaded later.
            var item = new PropertyHierarchyItem(iPropertyItem, displayContext, true)
            {
                IsExpanded = true,
                Parent = topLevelPropertyHierarchyItem,
                Children = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>()
            };

            topLevelPropertyHierarchyItem.Children.Add(item);
        }

        #endregion
    }

}
