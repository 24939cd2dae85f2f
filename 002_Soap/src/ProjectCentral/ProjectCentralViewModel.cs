/*
 * Keeps one ProjectInsightViewModel per registered, active Revit project and tracks which one the
 * window shows. Each kept child is stored under a SignalR group name built from the company id and
 * the project cookie guid. ChangeDocumentAsync is the main entry point. It loads registration info
 * for a document, then either reuses or creates the keyed child and subscribes to its group, or
 * builds an unkeyed placeholder child on the UI thread. Event-aggregator handlers push filter,
 * registration, config and mapping changes into the selected child. CloseDocument and Dispose
 * remove children, leave their groups and dispose them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Newtonsoft.Json;
using Soap.Events.Project;
using Soap.Events.ProjectCentral;
using Soap.License.Login;
using Soap.Model.Accordion;
using Soap.MVVM;
using Soap.ProjectCentral.ActivityFeed;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;
using MelreNix.SignalR;
using Soap.Properties;

namespace Soap.ProjectCentral
{
    public class ProjectCentralViewModel : ViewModelBase
    {
        /// <summary>
        /// Used to build child view models and, in CloseDocument, to count the documents still
        /// open.
        /// </summary>
        private readonly UIApplication uIApplication;
        #region Properties

        /// <summary>
        /// Backing field for the static Instance. Setting Instance triggers a state refresh, while
        /// ResetInstance clears this field without one.
        /// </summary>
        private static ProjectCentralViewModel instance;
        /// <summary>
        /// Fresh GUID per instance, used as the subscriber id for SignalR groups;
        /// UnsubscribeToGroup must get the same id.
        /// </summary>
        private string instanceId;
        private ProjectInsightViewModel selectedInstance;
        private bool isOpenOnStartup;
        private string title;
        /// <summary>
        /// Makes the work in Dispose(bool) run at most once.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Holds only registered, active projects, keyed by group name. A placeholder child for an
        /// unregistered document is never stored here.
        /// </summary>
        private Dictionary<string, ProjectInsightViewModel> projectInsightVMInstances = new Dictionary<string, ProjectInsightViewModel>();
        private ProjectCentralUserProfileSettings userProfileSettings;

        #endregion

        #region Constructor
        public ProjectCentralViewModel(UIApplication uIApplication)
        {
            // Set once here; the private setter keeps it fixed for the life of the view model.
            InstanceId = Guid.NewGuid().ToString();
            this.uIApplication = uIApplication;
            // Assigned to the field rather than the property, so the setter's write-back and
            // SaveToFile do not run during construction.
            isOpenOnStartup = UserProfileSetting.Instance.OpenProjectCentralOnFirstProject;

            // Dispose removes these four subscriptions again.
            SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Subscribe(OnApplyFilter, true);
            SoapApplication.EventAggregator.GetEvent<ProjectRegistrationChangeEvent>().Subscribe(OnProjectRegistrationChanged, true);
            SoapApplication.EventAggregator.GetEvent<ProjectConfigOrSettingChangeEvent>().Subscribe(OnProjectConfigOrSettingChanged, true);
            SoapApplication.EventAggregator.GetEvent<ProjectMappingConfigurationChangedEvent>().Subscribe(OnMappingConfigurationChanged, true);
            
            // After this call UserProfileSettings is never null.
            this.LoadUserProfileSettings();
        }
        #endregion

        #region Properties
        public string InstanceId
        {
            get => this.instanceId;
            private set
            {
                if (string.Equals(this.instanceId, value))
                    return;

                this.instanceId = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Every set calls SoapApplication.RefreshProjectCentralState, including a set to null.
        /// </summary>
        public static ProjectCentralViewModel Instance
        {
            get => instance;
            set
            {
                instance = value;
                handleSingletonChanged();
            }
        }

        public static void ResetInstance()
        {
            instance = null;
        }

        /// <summary>
        /// True only when an instance exists, its window is a ProjectCentralView, and that view is
        /// not closed; false in every other case.
        /// </summary>
        public static bool IsProjectInsightOpen
        {
            get
            {
                bool isOpen = false;

                if (Instance != null && instance.AssociatedWindow != null && instance.AssociatedWindow.GetWindow() is ProjectCentralView)
                {
                    isOpen = !(instance.AssociatedWindow.GetWindow() as ProjectCentralView).IsClosed;
                }

                return isOpen;
            }
        }

        public static bool ProjectInsightAutoOpenedOnce { get; set; }

        public ProjectCentralUserProfileSettings UserProfileSettings
        {
            get => this.userProfileSettings;
            set
            {
                if (Equals(this.userProfileSettings, value))
                    return;

                this.userProfileSettings = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Derived from SelectedInstance, so it is false when nothing is selected or registration
        /// info is missing.
        /// </summary>
        public bool IsProjectRegistered => SelectedInstance?.ProjectRegistrationInfo?.IsProjectRegistered ?? false;

        public Dictionary<string, ProjectInsightViewModel> ProjectInsightVMInstances
        {
            get => this.projectInsightVMInstances;
            set
            {
                if (Equals(this.projectInsightVMInstances, value))
                    return;

                this.projectInsightVMInstances = value;
                this.RaisePropertyChanged();
            }
        }

        public ProjectInsightViewModel SelectedInstance
        {
            get => selectedInstance;
            set
            {
                if (Equals(this.selectedInstance, value))
                    return;

                this.selectedInstance = value;
                // IsProjectRegistered is raised here because it has no setter of its own and
                // depends on the selection.
                this.RaisePropertyChanged(nameof(IsProjectRegistered));
                this.RaisePropertyChanged();
                this.RefreshProperty(nameof(SelectedInstance));
            }
        }

        public bool IsOpenOnStartup
        {
            get { return isOpenOnStartup; }
            set
            {
                if (isOpenOnStartup == value) return;

                isOpenOnStartup = value;
                RaisePropertyChanged(nameof(this.IsOpenOnStartup));

                // Writes the user setting to file only when it actually differs, so toggling back
                // to the stored value does no file write.
                if (UserProfileSetting.Instance.OpenProjectCentralOnFirstProject != isOpenOnStartup)
                {
                    UserProfileSetting.Instance.OpenProjectCentralOnFirstProject = isOpenOnStartup;
                    UserProfileSetting.Instance.SaveToFile();
                }

                RefreshProperty(nameof(this.IsOpenOnStartup));
            }
        }

        public string Title
        {
            get => this.title;
            set
            {
                if (string.Equals(this.title, value))
                    return;

                this.title = value;
                this.RaisePropertyChanged();
                this.RefreshProperty(nameof(Title));
            }
        }

        /// <summary>
        /// Empty or whitespace JSON skips deserializing. JSON text "null" deserializes to null. In
        /// both cases the next check installs default settings.
        /// </summary>
        public void LoadUserProfileSettings()
        {
            if (!string.IsNullOrWhiteSpace(UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson))
            {
                UserProfileSettings = JsonConvert.DeserializeObject<ProjectCentralUserProfileSettings>(UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson);
            }

            if (UserProfileSettings == null)
            {
                UserProfileSettings = new ProjectCentralUserProfileSettings();
            }
        }

        /// <summary>
        /// Each accordion item of the selected child saves its own settings first, then the whole
        /// settings object is serialized into UserProfileSetting. SaveToFile is not called here.
        /// </summary>
        public void SaveUserProfileSettings()
        {
            if(SelectedInstance != null && SelectedInstance.AccordionItems?.Any() == true)
            {
                foreach (IRevitAccordionItem accordionItem in SelectedInstance.AccordionItems)
                {
                    accordionItem.SaveUserProfileSettings();
                }
            }

            UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson = JsonConvert.SerializeObject(UserProfileSettings);
        }

        #endregion

        #region Events

        /// <summary>
        /// async void, so callers cannot await it. Every exception is caught and logged, and a null
        /// document does nothing.
        /// </summary>
        public async void ChangeDocumentAsync(Document document)
        {
            try
            {
                ProjectInsightViewModel projectInsightViewModel;

                if (document != null)
                {
                    var projectRegistrationInfo = BindDataContextToView(new ProjectRegistrationInfoViewModel(document, this.uIApplication.Application)
                    {
                        AssociatedWindow = this.AssociatedWindow
                    });

                    // The admin list is fetched only for users without admin privileges, before
                    // LoadDataAsync runs.
                    if (!SoapApplication.LicenseInfo.HasAdminPriviledges)
                    {
                        projectRegistrationInfo.AllBackendlessAdminsOfCompany = await Models.BackendlessAdminInfo.GetBackendlessAdminListAsync();
                    }

                    await projectRegistrationInfo.LoadDataAsync();

                    // A null IsActive counts as inactive and takes the placeholder path below.
                    if (projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.HasValue &&
                        projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.Value)
                    {
                        Title = string.Format(Soap.Properties.Resources.ProjectCentralModalView_Project_Central, projectRegistrationInfo.CurrentOpenProjectInfo.ProjectName);

                        // Check if projectRegistrationInfo is open on a project that is registered with Backendless
                        string tempSignalRGroupName = SignalRGroupHelper.GetGroupName_forProjectCentralAdmins(SoapApplication.LicenseInfo?.CompanyId, projectRegistrationInfo.CurrentOpenProjectInfo.ProjectCookieGuid);
                        // The key and the subscribed group are the same string.
                        // RemoveProjectInsightViewModel relies on this when it unsubscribes by
                        // key.
                        string groupName = tempSignalRGroupName;
                        AddProjectInsightViewModel(document, projectRegistrationInfo, groupName, tempSignalRGroupName);

                        // The indexer cannot miss, because AddProjectInsightViewModel has just
                        // added or found this key.
                        SelectedInstance = ProjectInsightVMInstances[groupName];
                        // Runs on every call, so a reused child reloads its data each time its
                        // document becomes current.
                        await SelectedInstance.LoadDataAsync();
                    }
                    else
                    {
                        // A keyed child for the same title and path is dropped, for a project that
                        // is no longer registered or active, while the window stays open.
                        RemoveUnregisteredProject(document);

                        Title = Soap.Properties.Resources.Common_Project_Central;

                        // Placeholder child; it is not added to the dictionary, so
                        // DisposeSelectedProjectInsightViewModelAndSetNull can later dispose it.
                        projectInsightViewModel = new ProjectInsightViewModel(document, uIApplication, projectRegistrationInfo)
                        {
                            AssociatedWindow = AssociatedWindow
                        };

                        // switch to main thread: To execute UI related methods on UI thread.
                        Soap.Utils.UIUtils.UIDispatcher.Invoke(() =>
                        {
                            // The view is a WPF control, so it is created inside the dispatcher
                            // call.
                            projectInsightViewModel.AssociatedView = new ProjectInsightView()
                            {
                                DataContext = projectInsightViewModel
                            };

                            // when LoadData is not executed for projectRegistrationInfo, IsProjectRegistered value returns null that is here for forceful refresh of the bindings.
                            RefreshProperty(nameof(IsProjectRegistered));

                            projectInsightViewModel.LoadDummyAccordionItems();

                            // Must run before the new placeholder is assigned. Otherwise the new,
                            // unkeyed child would itself be the one found outside the dictionary
                            // and disposed.
                            DisposeSelectedProjectInsightViewModelAndSetNull();

                            SelectedInstance = projectInsightViewModel;

                            if (selectedInstance != null )
                            {
                                selectedInstance.CollapseAllAccordionItems();
                            }

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// On first sight of a group, subscribes to it and builds the child and its view. For a
        /// known group, only the registration info is swapped, keeping the existing view and state.
        /// </summary>
        private void AddProjectInsightViewModel(Document document, ProjectRegistrationInfoViewModel projectRegistrationInfo, string groupName, string tempSignalRGroupName)
        {
            ProjectInsightViewModel projectInsightViewModel;

            if (!ProjectInsightVMInstances.ContainsKey(groupName))
            {
                ProjectCentralSignalRHandler.Instance.SubscribeToGroup(InstanceId, tempSignalRGroupName);
                projectInsightViewModel = new ProjectInsightViewModel(document, uIApplication, projectRegistrationInfo)
                {
                    AssociatedWindow = AssociatedWindow
                };
                projectInsightViewModel.AssociatedView = new ProjectInsightView()
                {
                    DataContext = projectInsightViewModel
                };
                ProjectInsightVMInstances.Add(groupName, projectInsightViewModel);
            }
            else
            {
                // FirstOrDefault on a key/value pair yields a default pair whose Value is null
                // when nothing matches, hence the null check.
                projectInsightViewModel = this.ProjectInsightVMInstances?.Where(x => string.Equals(x.Key, groupName))?.FirstOrDefault().Value;
                if(projectInsightViewModel != null)
                {
                    projectInsightViewModel.ProjectRegistrationInfo = projectRegistrationInfo;
                }
            }
        }

        /// <summary>
        /// An unknown key is a no-op. For a known key the order is unsubscribe, dispose, then
        /// remove.
        /// </summary>
        private void RemoveProjectInsightViewModel(string projectKey)
        {
            if (ProjectInsightVMInstances.ContainsKey(projectKey))
            {
                ProjectCentralSignalRHandler.Instance.UnsubscribeToGroup(InstanceId, projectKey);
                ProjectInsightVMInstances[projectKey].Dispose();
                ProjectInsightVMInstances.Remove(projectKey);
            }
        }

        public void RemoveUnregisteredProject(Document document)
        {
            //Unregistered project
            foreach (var x in ProjectInsightVMInstances)
            {
                // Documents are matched by title and path, not by reference.
                if (document.AreDocumentSame_ByTitleAndPath(x.Value.Document))
                {
                    // The break below is required: CloseDocument removes from the dictionary being
                    // enumerated, and continuing the loop would throw InvalidOperationException.
                    CloseDocument(x.Key, canCloseWindow: false);
                    break;
                }
            }
        }

        public void DisposeSelectedProjectInsightViewModelAndSetNull()
        {
            // if selectedInstance is not currentProjectFromList, then only dispose
            if (SelectedInstance != null && !ProjectInsightVMInstances.Any(x => x.Value.InstanceId == SelectedInstance.InstanceId))
            {
                SelectedInstance.Dispose();
                SelectedInstance = null;
            }
        }

        /// <summary>
        /// Removes the child for the key, then may close the window once no keyed children remain.
        /// Failures are logged, not thrown.
        /// </summary>
        public void CloseDocument(string projectKey,
            bool canCloseWindow = true,
            bool isFromDocumentClosing = false)
        {
            try
            {
                RemoveProjectInsightViewModel(projectKey);

                if (canCloseWindow && ProjectInsightVMInstances.Count == 0)
                {
                    //if we are okay with closing the window. Currently, canCloseWindow = true is passed from DocumentClosing Event
                    //DocumentClosing event is invoked every time any document is closed. So we need to check if last document is being closed, even for linked documents
                    if (isFromDocumentClosing ? uIApplication.Application.Documents.OfType<Document>().Where(x => !x.IsLinked).Count() - 1 <= 0 : true)
                    {
                        (AssociatedWindow.GetWindow() as ProjectCentralView).Close();
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private static void handleSingletonChanged()
        {
            // Called from the Instance setter on every assignment.
            SoapApplication.RefreshProjectCentralState();
        }

        /// <summary>
        /// Acts only when the event's InstanceId matches the selected child. Filters are applied to
        /// the first ActivityFeedViewModel, which is then selected so the feed is shown.
        /// </summary>
        private void OnApplyFilter(ActivityFeedFilterEventArgs args)
        {
            try
            {
                if (SelectedInstance != null && args != null && string.Equals(SelectedInstance.InstanceId, args.InstanceId))
                {
                    ActivityFeedViewModel vm = SelectedInstance.ActivityFeedAccordionItems.OfType<ActivityFeedViewModel>().FirstOrDefault();

                    if (vm != null)
                    {
                        vm.UpdateRequestOptions(args.RequestOptions, args.Filters, true);

                        if (!vm.IsAccordionItemSelected)
                            vm.IsAccordionItemSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private void OnProjectRegistrationChanged(ProjectRegistrationChangeEventArgs args)
        {
            if (args == null)
                return;

            // Reruns the whole document flow. A null Document in the args ends it without changes.
            this.ChangeDocumentAsync(args.Document); // update UI so that we refresh Create/View project registration buttons
        }

        /// <summary>
        /// Swaps in the matching project info by cookie guid from the event. Dependent properties
        /// are refreshed even when no match is found.
        /// </summary>
        private void OnProjectConfigOrSettingChanged(ProjectConfigOrSettingChangeEventArgs args)
        {
            try
            {
                if (args == null || SelectedInstance == null)
                    return;

                if (args.UpdatedProjectsInfo == null || SelectedInstance.ProjectRegistrationInfo == null)
                    return;

                if (SelectedInstance.ProjectRegistrationInfo.CurrentOpenProjectInfo == null)
                    return;

                var projectRegistrationInfo = SelectedInstance.ProjectRegistrationInfo;

                if (projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.HasValue &&
                    projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.Value)
                {
                    var projectInfo = args.UpdatedProjectsInfo.Where(x => string.Equals(x.ProjectCookieGuid, projectRegistrationInfo.CurrentOpenProjectInfo.ProjectCookieGuid))?.FirstOrDefault();

                    if (projectInfo != null)
                    {
                        projectRegistrationInfo.CurrentOpenProjectInfo = projectInfo;
                    }

                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.CurrentOpenProjectInfo));

                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.HasProjectConfigOverride));
                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.CurrentOpenProjectConfigName));
                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.CurrentOpenProjectConfigNameToolTip));
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// Takes the new project info from the session cache rather than from the event args,
        /// matching by cookie guid.
        /// </summary>
        private void OnMappingConfigurationChanged(ProjectMappingConfigurationChangedEventArgs args)
        {
            try
            {
                if (args == null || SelectedInstance == null)
                    return;

                if (SelectedInstance.ProjectRegistrationInfo == null)
                    return;

                if (SelectedInstance.ProjectRegistrationInfo.CurrentOpenProjectInfo == null)
                    return;

                var projectRegistrationInfo = SelectedInstance.ProjectRegistrationInfo;

                if (projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo != null && projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.HasValue &&
                    projectRegistrationInfo.CurrentOpenProjectInfo.IsActive.Value)
                {
                    // Maybe unregistered project
                    var projectFromCache = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.Any(x => string.Equals(x.ProjectCookieGuid, projectRegistrationInfo.CurrentOpenProjectInfo.ProjectCookieGuid)) ?? false;

                    // On a cache miss the current project info is kept, and only the refreshes
                    // below run.
                    if(projectFromCache)
                    {
                        projectRegistrationInfo.CurrentOpenProjectInfo = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, projectRegistrationInfo.CurrentOpenProjectInfo.ProjectCookieGuid)); ;
                    }

                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.CurrentOpenProjectInfo));
                    projectRegistrationInfo.RefreshProperty(nameof(projectRegistrationInfo.CurrentOpenProjectMapsetName));
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Unsubscribes the four events, makes every keyed child leave its group and be disposed,
        /// then nulls the dictionary and clears the static instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Unsubscribe(OnApplyFilter);
                    SoapApplication.EventAggregator.GetEvent<ProjectRegistrationChangeEvent>().Unsubscribe(OnProjectRegistrationChanged);
                    SoapApplication.EventAggregator.GetEvent<ProjectConfigOrSettingChangeEvent>().Unsubscribe(OnProjectConfigOrSettingChanged);
                    SoapApplication.EventAggregator.GetEvent<ProjectMappingConfigurationChangedEvent>().Unsubscribe(OnMappingConfigurationChanged);

                    if (ProjectInsightVMInstances.Count > 0)
                    {
                        foreach (var x in ProjectInsightVMInstances)
                        {
                            ProjectCentralSignalRHandler.Instance.UnsubscribeToGroup(InstanceId, x.Key);
                            x.Value?.Dispose();
                        }
                        ProjectInsightVMInstances.Clear();
                        ProjectInsightVMInstances = null;
                    }
                    // Clears the static field directly, so
                    // SoapApplication.RefreshProjectCentralState is not called here.
                    ResetInstance();
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
