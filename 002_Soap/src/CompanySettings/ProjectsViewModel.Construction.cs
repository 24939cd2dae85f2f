/*
 * Sets up the projects dialog's view model. The constructor stores the Revit application and
 * document, creates the profile manager, takes basic data from the shared session cache and
 * creates every command. It then starts background loads for the total model count and active
 * users without awaiting them, and subscribes to project feed events on the application event
 * aggregator. Changes to the tab collection update the profile's saved tab list, and added tabs
 * trigger a renumbering that is written back to the stored custom tab settings. The label popup
 * view models are created here, and their setters raise change notices for the command properties
 * that go with them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.EditLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.LocalProfile;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.CustomControls;
using Soap.Events.Project;
using Soap.Labels;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using Autodesk.Revit.DB;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        private readonly ObservableCollection<ProjectsTabViewModel> _tabs = new ObservableCollection<ProjectsTabViewModel>();
        private List<MenuItemMetaData> _menuOptions = new List<MenuItemMetaData>();
        private ObservableCollection<MenuItemMetaData> _dotsMenuOptions = new ObservableCollection<MenuItemMetaData>();

        public ProjectsViewModel(Autodesk.Revit.ApplicationServices.Application application, Document document)
        {
            this.document = document; 
            this.application = application;
            ProfileManager = new ProfileManager();
            // The returned task is not awaited, so the constructor carries on at once; the count
            // arrives later and is applied through UIDispatcher.
            LoadTotalModelsCountAsync().ConfigureAwait(false);
            ProjectFeedSignalR.Instance.SubscribeOpenProject(new OperationTracker());
            // Captures the dispatcher of the constructing thread, which LoadTotalModelsCountAsync
            // later uses to set the count properties; if this thread has no WPF dispatcher,
            // FromThread returns null.
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            LocalBasicData = SessionCaching.SessionLightCacheSync.Instance.BasicCache;
            SetCurrentDocumentInfo();
            PopulateCurrentProject();
            LabelManagerHelper.Instance.InitializeLazyAllProjectLabelCategories();
            HasPrivilege_AllowAddAsProjectAdmin = SoapApplication.LicenseInfo.AllowAddAsAdminToProjects;
            RegisterNewProjectCommand = AsyncCommand.Create(RegisterNewOpenProject, CanRegisterNewOpenProject);
            // Unregistering needs a Revit document; an admin of the current project must also be
            // admin in the current projects, while any other user passes, e.g. document open and
            // IsCurrentUserProjectAdmin false gives true.
            UnregisterOpenProjectCommand = AsyncCommand.Create(UnregisterOpenProject, () =>
            {
                if (IsRevitDocumentAvailable == false)
                {
                    return false;
                }

                if (IsCurrentUserProjectAdmin)
                {
                    return IsLoggedInUserAdminInCurrentProjects;
                }

                return true;
            });
            CurrentOpenProjectGroupCommand = new ActionRelayCommand(CurrentOpenProjectGroup, CanExecuteCurrentOpenProjectGroup);
            OpenCurrentProjectAdminCommand = new ActionRelayCommand(OpenCurrentProjectAdmin);
            OpenCurrentProjectSettingsCommand = new ActionRelayCommand(OpenCurrentProjectSettings);
            SelectCurrentOpenProjectMapsetCommand = new ActionRelayCommand(OpenCurrentProjectMapset);
            MakeMeAdminForCurrentProjectCommand = new ActionRelayCommand(MakeMeAdminForCurrentProject);
            OpenProjectAdminsCommand = new ActionRelayParameterCommand(OpenSelectedProjectAdmins);
            OpenProjectSettingsCommand = new ActionRelayParameterCommand(OpenProjectSettings);
            ChangeMultipleProjectMapsetCommand = new ActionRelayParameterCommand(ChangeMultipleProjectMapset);
            MakeMeAdminActionCommand = new ActionRelayParameterCommand(MakeMeAdminAction, CanMakeAdmin);
            OpenSyncMonitorCommand = new ActionRelayParameterCommand(OpenSyncMonitor, CanExecuteOpenSyncMonitor);
            ArchiveProjectItemsCommand = new ActionRelayParameterCommand(ArchiveProjectsInfo, CanExecuteArchiveProjectItems);
            UnarchiveProjectItemsCommand = new ActionRelayParameterCommand(UnarchiveProjectsInfo, CanExecuteUnarchiveProjectItems);
            UnregisterProjectCommand = AsyncParameterCommand.Create(_ => UnregisterProjectsCommand(), CanExecuteUnregisterProject);
            OpenProjectCentralCommand = new ActionRelayParameterCommand(OpenProjectCentral, CanExecuteOpenProjectCentral);
            SendMessageCommand = new ActionRelayParameterCommand(SendMessage, CanExecuteSendMessage);
            OpenLabelManagerCommand = new ActionRelayCommand(OpenLabelManager, CanExecuteOpenLabelManager);
            AddLabelCommand = new ActionRelayCommand(AddLabel, CanAddLabel);
            ExpandAllCommand = new ActionRelayParameterCommand(ExpandAllGroups, CanExpandAllGroups);
            CollapseAllCommand = new ActionRelayParameterCommand(CollapseAllGroups, CanCollapseAllGroups);
            InitializeTabAndFilterCommands();
            InitializeProjectGroupCommands();
            SubscribeProjectFeedEvent();
            // The menu items take whatever instances OpenManageProjectGroupCommand,
            // OpenLabelManagerCommand and ManageTabCommand hold at this moment, so this call has
            // to come after those commands are assigned.
            LoadAddMenuOptions();
            LoadDotsMenuOptions();
            PropertyChanged += ProjectsViewModel_PropertyChanged;
            FetchRevitActiveUsersAsync().ConfigureAwait(false);
            InitializeLabelEventAggregrator();
            // FilterLabelsPopupViewModel receives this instance, so the edit popup view model must
            // be created first.
            EditLabelsPopupViewModel = new EditLabelsPopupViewModel(this);
            FilterLabelsPopupViewModel = new FilterLabelsPopupViewModel(this, EditLabelsPopupViewModel);
            // The handler is attached last, so changes made to Tabs before this point neither
            // reach the profile nor cause a renumbering.
            Tabs.CollectionChanged += Tabs_CollectionChanged;
        }

        /// <summary>
        /// A missing LicenseInfo counts as not admin, so the label manager command is disabled.
        /// </summary>
        private bool CanExecuteOpenLabelManager()
        {
            var isAdmin = SoapApplication.LicenseInfo?.IsAdminLogged ?? false;
            return isAdmin;
        }
        
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The profile saves the state of the open tabs when the dialog closes.
            ProfileManager.ActiveTabs = Tabs.ToList();
            // The profile snapshot above is taken before this check, so it is kept current even
            // while renumbering is suppressed.
            if (IgnoreTabsCollectionChange)
            {
                return;
            }
            switch (e.Action)
            {
                // Only additions renumber; removals, moves and resets leave stored order numbers
                // alone.
                case NotifyCollectionChangedAction.Add:
                    UpdateTabOrderNumbers();
                    break;
            }
        }

        /// <summary>
        /// Reorders only when stored custom tab settings exist and are non-empty. Otherwise neither
        /// the tabs nor the settings change.
        /// </summary>
        private void UpdateTabOrderNumbers()
        {
            try
            {
                if (Tabs?.Any() == true)
                {
                    var customTabSetting = CustomTabSettingAdapter.GetAllCustomTabsCollection();
                    if (customTabSetting != null)
                    {
                        if (customTabSetting.Any())
                        {
                            // The tabs' existing order numbers are sorted and then handed out
                            // again by collection position, e.g. tabs holding 2, 0, 5 in that
                            // order receive 0, 2, 5.
                            var testOrderNumberCompare = Tabs.OrderBy(x => x.CustomSetting.OrderNumber)
                                .Select(x => x.CustomSetting.OrderNumber).ToList();
                            if (testOrderNumberCompare.Count == Tabs.Count)
                            {
                                // If any tab has no order number, the sorted values are replaced
                                // by 0 to Count-1, e.g. 3, null, 1 becomes 0, 1, 2, so the Value
                                // read below has a number whenever this branch runs.
                                if (testOrderNumberCompare.Any(x => !x.HasValue))
                                {
                                    testOrderNumberCompare = new List<int?>();
                                    for (int i = 0; i < Tabs.Count; i++)
                                    {
                                        testOrderNumberCompare.Add(i);
                                    }
                                }
                            }
                            for (int i = 0; i < Tabs.Count; i++)
                            {
                                var tab = Tabs[i];
                                tab.CustomSetting.OrderNumber = testOrderNumberCompare[i];
                                var associateCustomTab =
                                    customTabSetting.FirstOrDefault(x => x.TabGuid == tab.CustomSetting.CustomTabGuid);
                                if (associateCustomTab != null)
                                {
                                    associateCustomTab.TabOrder = tab.CustomSetting.OrderNumber.Value;
                                }
                            }
                            
                            // The settings are saved sorted by their new TabOrder. Settings with
                            // no matching tab keep their old TabOrder and are sorted with it.
                            customTabSetting =
                                customTabSetting.OrderBy(x => x.TabOrder).ToList();
                            CustomTabSettingAdapter.SaveAllCustomTabsCollection(customTabSetting);
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }
        
        /// <summary>
        /// Asks for the record count with default paged request options and a token that is never
        /// cancelled, then sets both properties on the UI thread.
        /// </summary>
        private async Task LoadTotalModelsCountAsync()
        {
            var totalNumerOfRecords =
                await MelreNixAppHelper.Instance.GetTotalNumberOfRecordsForProjectFeedAsync(
                    new RequestOptionProjectFeedPagedWithCustomTab(),
                    new CancellationTokenSource().Token).ConfigureAwait(false);
            var totalModels = totalNumerOfRecords;
            UIDispatcher.Invoke(() =>
            {
                // A null count leaves both properties unchanged. A count of 42 sets
                // TotalModelsCount to 42 and TotalModelsContent to "42 " followed by the resource
                // text.
                if (totalModels.HasValue)
                {
                    TotalModelsCount = totalModels;
                    TotalModelsContent = totalModels + " " + Resources.ProjectDialog_TotalModelsContent;
                }
            });
        }

        public long? TotalModelsCount
        {
            get => _totalModelsCount;
            set
            {
                // Equal values return early, so no change notice or refresh is raised for them.
                if (Nullable.Equals(_totalModelsCount, value)) return;
                _totalModelsCount = value;
                RaisePropertyChanged(nameof(TotalModelsCount));
                RefreshProperty(nameof(TotalModelsCount));
            }
        }

        public string TotalModelsContent
        {
            get => _totalModelsContent;
            set
            {
                // The comparison is ordinal, so text that differs only by case still counts as a
                // change.
                if (string.Equals(_totalModelsContent, value, StringComparison.Ordinal)) return;
                _totalModelsContent = value;
                RaisePropertyChanged(nameof(TotalModelsContent));
                RefreshProperty(nameof(TotalModelsContent));
            }
        }

        public ProjectDialogProfile DialogProfile => ProfileManager.DialogProfile;

        /// <summary>
        /// Each read of these expression-bodied command properties builds a new command instance,
        /// so raising change notices for them makes bindings fetch new commands.
        /// </summary>
        public ActionRelayParameterCommand OpenEditLabelsPopupCommand => new ActionRelayParameterCommand(OpenEditLabelsPopup);
        public ActionRelayCommand EditLabelsPopupClosedCommand => new ActionRelayCommand(EditLabelsPopupClosed);

        public EditLabelsPopupViewModel EditLabelsPopupViewModel
        {
            get => _editLabelsPopupViewModel;
            set
            {
                if (Equals(_editLabelsPopupViewModel, value)) return;
                _editLabelsPopupViewModel = value;
                // The notices raised here cover the edit and filter popup commands as well, so
                // bindings to all of them re-read after the view model is replaced.
                RaisePropertyChanged(nameof(OpenEditLabelsPopupCommand));
                RaisePropertyChanged(nameof(EditLabelsPopupClosedCommand));
                RaisePropertyChanged(nameof(FilterLabelsPopupClosedCommand));
                RaisePropertyChanged(nameof(OpenFilterLabelsPopupCommand));
                RaisePropertyChanged(nameof(EditLabelsPopupViewModel));
                RefreshProperty(nameof(EditLabelsPopupViewModel));
            }
        }

        public ActionRelayParameterCommand OpenFilterLabelsPopupCommand => new ActionRelayParameterCommand(OpenFilterLabelsPopup);
        public ActionRelayParameterCommand LabelClickCommandFromSmartTagPanelCommand => new ActionRelayParameterCommand(LabelClickCommandFromSmartTagPanel);
        public ActionRelayCommand FilterLabelsPopupClosedCommand => new ActionRelayCommand(FilterLabelsPopupClosed);

        public FilterLabelsPopupViewModel FilterLabelsPopupViewModel
        {
            get => _filterLabelsPopupViewModel;
            set
            {
                if (Equals(_filterLabelsPopupViewModel, value)) return;
                _filterLabelsPopupViewModel = value;
                // Raises change notices for both popups' open commands and the filter close
                // command, but not for EditLabelsPopupClosedCommand.
                RaisePropertyChanged(nameof(OpenEditLabelsPopupCommand));
                RaisePropertyChanged(nameof(OpenFilterLabelsPopupCommand));
                RaisePropertyChanged(nameof(FilterLabelsPopupClosedCommand));
                RaisePropertyChanged(nameof(FilterLabelsPopupViewModel));
                RefreshProperty(nameof(FilterLabelsPopupViewModel));
            }
        }

        private void OpenPopupForAssignLabelToProject(object parameter)
        {
            // Expects a list with at least two entries, the second being the UI element the popup
            // anchors to. The first entry is not read here.
            if (parameter is List<object> objects && objects.Count > 1)
            {
                if (objects[1] is UIElement targetElement && CurrentTab.SelectedHierarchyItems != null)
                {
                    // Recreates the edit popup view model if it was cleared, so a popup is always
                    // available here.
                    if (EditLabelsPopupViewModel == null)
                    {
                        EditLabelsPopupViewModel = new EditLabelsPopupViewModel(this);
                    }
                    // Passes a copy of the current tab's selected hierarchy items, so later
                    // changes to the selection do not reach the popup's list.
                    EditLabelsPopupViewModel.OpenEditLabelsPopupPopup(targetElement,CurrentTab.SelectedHierarchyItems?.ToList(), null);    
                }
            }
        }

        public void SubscribeProjectFeedEvent()
        {
            // The constructor calls this once. UnsubscribeProjectFeedEvent detaches the same two
            // handlers, and open-project and active-user events flow into OpenProjectChanged and
            // ProjectActiveUserChanged.
            SoapApplication.EventAggregator.GetEvent<OpenProjectChangeEvent>().Subscribe(OpenProjectChanged, true);
            SoapApplication.EventAggregator.GetEvent<ProjectActiveUserEvent>().Subscribe(ProjectActiveUserChanged, true);
        }

        public void UnsubscribeProjectFeedEvent()
        {
            SoapApplication.EventAggregator.GetEvent<OpenProjectChangeEvent>().Unsubscribe(OpenProjectChanged);
            SoapApplication.EventAggregator.GetEvent<ProjectActiveUserEvent>().Unsubscribe(ProjectActiveUserChanged);
        }

        /// <summary>
        /// Appends three entries in order: project group, label and manage tabs. The label entry
        /// has a tooltip for its disabled state, which occurs when CanExecuteOpenLabelManager finds
        /// no admin login. The manage tabs entry hides its manage button.
        /// </summary>
        public void LoadAddMenuOptions()
        {
            // this is add menu option

            var project = new MenuItemMetaData
            {
                Caption = Soap.Properties.Resources.ProjectGroup,
                Command = OpenManageProjectGroupCommand
            };
            AddMenuOptions.Add(project);
            var label = new MenuItemMetaData
            {
                Caption = Soap.Properties.Resources.ProjectDialog_DropDownAddLabelMenuCaption,
                Command = OpenLabelManagerCommand,
                DisabledToolTip = Soap.Properties.Resources.AddLabelMenuDisabledToolTipText
            };
            AddMenuOptions.Add(label);
            var manageTab = new MenuItemMetaData
            {
                Caption = Soap.Properties.Resources.ProjectView_Tab_ManageTabs,
                Command = ManageTabCommand,
                ManageButtonVisibility = Visibility.Collapsed
            };
            AddMenuOptions.Add(manageTab);
        }
    }
}
