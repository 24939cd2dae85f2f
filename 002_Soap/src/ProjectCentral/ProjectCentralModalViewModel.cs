/*
 * Backs the modal Project Central window by building the project insight view model and its view.
 * It registers for activity-feed filter events and joins a Project Central SignalR admin group
 * keyed by a fresh InstanceId, and it subscribes to project messaging broadcasts. User profile
 * settings are read from a JSON string at construction and written back by
 * SaveUserProfileSettings, which the window calls while closing. DisposeManaged undoes each
 * constructor subscription with the same InstanceId and group name, so the shared SignalR handler
 * can match them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.Events;
using Soap.Events.ProjectCentral;
using Soap.License.Login;
using Soap.Messaging;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.Commands;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using MelreNix.Model;

namespace Soap.ProjectCentral
{
    public class ProjectCentralModalViewModel : ViewModelBase
    {
        /// <summary>
        /// Computed once from the company id and project cookie guid, and kept so disposal
        /// unsubscribes exactly the group that was subscribed.
        /// </summary>
        private readonly string signalRGroupName;

        private ProjectInsightViewModel _projectInsightViewModel;
        private string _title;

        private Models.ProjectInfo projectInfo;
        private string _instanceId;
        private ProjectCentralUserProfileSettings _parmUserProfileSettings;

        public ProjectCentralModalViewModel(UIApplication uIApplication, Models.ProjectInfo projectInfo, IAssociatedWindow associatedWindow)
        {
            AssociatedWindow = associatedWindow; //important to set first

            // A new GUID per window lets ProjectCentralSignalRHandler keep this window's
            // subscription separate from other windows on the same group.
            InstanceId = Guid.NewGuid().ToString();
            Soap.Utils.OperationTracker ot = Soap.Utils.OperationTracker.NewEntry();
            Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"in ProjectCentralModalViewModel() constructor", () => ot);

            //WE DO IT AS THE FIRST THING TO QUICKLY GET THE WINDOW UP
            this._projectInsightViewModel = new ProjectInsightViewModel(uIApplication, projectInfo)
            {
                AssociatedWindow = this.AssociatedWindow // Need to set must come first !!!
            };

            // The view gets the insight view model as its DataContext and is stored back on it as
            // AssociatedView, so the two refer to each other.
            this._projectInsightViewModel.AssociatedView = new ProjectInsightView() { DataContext = this._projectInsightViewModel };


            _title = string.Format(Resources.ProjectCentralModalView_Project_Central, projectInfo.ProjectName);
            
            // Removed again in DisposeManaged. OnApplyFilter itself discards events meant for
            // other instances.
            SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Subscribe(OnApplyFilter, true);
            this.signalRGroupName = MelreNix.SignalR.SignalRGroupHelper.GetGroupName_forProjectCentralAdmins(SoapApplication.LicenseInfo?.CompanyId, projectInfo.ProjectCookieGuid);
            ProjectCentralSignalRHandler.Instance.SubscribeToGroup(InstanceId, this.signalRGroupName);

            LoadUserProfileSettings();

            this.projectInfo = projectInfo;
            // Must follow the projectInfo assignment above, because the subscription method does
            // nothing while projectInfo is null.
            SubcribeToMessagingSignalRGroups();
        }

        /// <summary>
        /// After this runs, UserProfileSettings is never null. Blank JSON skips deserialization,
        /// and JSON that deserializes to null, such as the literal null, falls back to a new
        /// settings object.
        /// </summary>
        void LoadUserProfileSettings()
        {
            if (!String.IsNullOrWhiteSpace(UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson))
            {
                this.UserProfileSettings = JsonConvert.DeserializeObject<ProjectCentralUserProfileSettings>(UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson);
            }
            if (this.UserProfileSettings == null)
            {
                this.UserProfileSettings = new ProjectCentralUserProfileSettings();
            }
        }

        /// <summary>
        /// Each accordion item saves its own settings first, and then the whole settings object is
        /// serialized and stored as the profile JSON. With no insight view model or no items, only
        /// the serialization happens.
        /// </summary>
        public void SaveUserProfileSettings()
        {
            if (this.ProjectInsightViewModel != null)
            {
                if (this.ProjectInsightViewModel.AccordionItems?.Any() == true)
                {
                    foreach (var item in this.ProjectInsightViewModel.AccordionItems)
                    {
                        item.SaveUserProfileSettings();
                    }
                }
            }

            UserProfileSetting.Instance.ProjectCentralUserProfileSettingsJson = JsonConvert.SerializeObject(this.UserProfileSettings);
        }

        /// <summary>
        /// each time the Project Central is opened we will use a different InstanceId so that we register/subscribe and dispose/unsubcribe properly
        /// </summary>
        public string InstanceId
        {
            get => _instanceId;
            private set
            {
                // Values that differ only in letter case count as equal and raise no change.
                if (string.Equals(_instanceId, value, StringComparison.InvariantCultureIgnoreCase))
                    return;

                _instanceId = value;
                OnPropertyChanged(nameof(InstanceId));
            }
        }


        public ProjectCentralUserProfileSettings UserProfileSettings
        {
            get => _parmUserProfileSettings;
            set
            {
                if (Equals(_parmUserProfileSettings, value))
                    return;

                _parmUserProfileSettings = value;
                OnPropertyChanged(nameof(UserProfileSettings));
            }
        }

        public ProjectInsightViewModel ProjectInsightViewModel
        {
            get => _projectInsightViewModel;
            set
            {
                if (Equals(_projectInsightViewModel, value))
                    return;

                SetProperty(ref _projectInsightViewModel, value);
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                // The comparison ignores case, so a title that changes only in letter case is not
                // applied.
                if (string.Equals(_title, value, StringComparison.InvariantCultureIgnoreCase))
                    return;

                SetProperty(ref _title, value);
                
            }
        }

        /// <summary>
        /// The company id comes from the license info, or from disk when no license info is loaded;
        /// without it, or without projectInfo, nothing is subscribed. Subscriptions are made only
        /// when the session cache returns null or does not list this project among the opened and
        /// active projects. The project group is subscribed only when the project has group info,
        /// while the project itself is subscribed whenever that branch is reached.
        /// </summary>
        public void SubcribeToMessagingSignalRGroups()
        {
            var openedActiveProjects = SessionLightCache.Instance.GetOpenedAndActiveProjects();

            var companyId = SoapApplication.LicenseInfo?.CompanyId ?? License.LicenseInfo.LoadCompanyIdFromDisk(false);
            if (!String.IsNullOrEmpty(companyId) && projectInfo != null)
            {
                if (openedActiveProjects == null || !openedActiveProjects.Any(x => x.ProjectCookieGuid == projectInfo.ProjectCookieGuid))
                {
                    var ot = OperationTracker.NewEntry();
                    if (projectInfo.HasGroupInfo) MessageManager.Instance.SubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.ProjectGroup, projectInfo.GroupInfo.GroupGuid, ot);
                    MessageManager.Instance.SubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.Project, projectInfo.ProjectCookieGuid, ot);
                }
            }
            
        }
        /// <summary>
        /// Applies the same company id and opened-project test as the subscribe method, evaluated
        /// again at disposal time, and then removes the group and project broadcast subscriptions.
        /// </summary>
        public void UnSubcribeToMessagingSignalRGroups()
        {
            var openedActiveProjects = SessionLightCache.Instance.GetOpenedAndActiveProjects();

            var companyId = SoapApplication.LicenseInfo?.CompanyId ?? License.LicenseInfo.LoadCompanyIdFromDisk(false);
            if (!String.IsNullOrEmpty(companyId) && projectInfo != null)
            {
                if (openedActiveProjects == null || !openedActiveProjects.Any(x => x.ProjectCookieGuid == projectInfo.ProjectCookieGuid))
                {
                    var ot = OperationTracker.NewEntry();
                    if (projectInfo.HasGroupInfo) MessageManager.Instance.UnsubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.ProjectGroup, projectInfo.ProjectCookieGuid, projectInfo.GroupInfo.GroupGuid, ot);
                    MessageManager.Instance.UnsubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.Project, projectInfo.ProjectCookieGuid, String.Empty, ot);
                }
            }
        }

        private void OnApplyFilter(ActivityFeedFilterEventArgs args)
        {
            try
            {
                // Only events whose InstanceId matches the insight view model's InstanceId are
                // handled, using an ordinal comparison. A filter raised in one open window
                // therefore does not change another.
                if (this.ProjectInsightViewModel != null
                     && args != null
                     && string.Equals(this.ProjectInsightViewModel.InstanceId, args.InstanceId))
                {
                    // The first activity feed view model among the activity feed accordion items
                    // receives the new request options and filters. It is also selected if it was
                    // not already.
                    var activityFeedViewModel = this.ProjectInsightViewModel.ActivityFeedAccordionItems.OfType<ActivityFeed.ActivityFeedViewModel>().FirstOrDefault();
                    if (activityFeedViewModel != null)
                    {
                        activityFeedViewModel.UpdateRequestOptions(args.RequestOptions, args.Filters, true);
                        if (activityFeedViewModel.IsAccordionItemSelected == false)
                            activityFeedViewModel.IsAccordionItemSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while applying a filter are logged rather than thrown back to the event
                // aggregator.
                DiagnosticLogging.Instance.LogException(ex);
            }
        }
        
        protected override void DisposeManaged()
        {
            Soap.Utils.OperationTracker ot = Soap.Utils.OperationTracker.NewEntry();
            Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectCentralModalViewModel.DisposeManaged()", () => ot);

            base.DisposeManaged();
            
            // Teardown mirrors the constructor in this order: the filter event, the insight view
            // model, the SignalR admin group under this InstanceId, then the messaging broadcasts.
            SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Unsubscribe(OnApplyFilter);
            this.ProjectInsightViewModel.Dispose();
            ProjectCentralSignalRHandler.Instance.UnsubscribeToGroup(this.InstanceId, this.signalRGroupName);
            UnSubcribeToMessagingSignalRGroups();
        }
    }
}
