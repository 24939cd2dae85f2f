using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Model.Accordion;
using Soap.MVVM;
using Soap.ProjectCentral.ActivityFeed;
using Soap.ProjectCentral.BroadcastMessage;
using Soap.ProjectCentral.ProjectGlance;
using Soap.ProjectCentral.SyncMonitor;
using Soap.ProjectCentral.Timeline;
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProjectCentral
{
    /// <summary>
    /// One project's page of Project Central: the accordion panels (glance, timeline, sync
    /// monitor, messages, protections) and the fixed activity feed below them.
    /// </summary>
    public class ProjectInsightViewModel : ViewModelBase
    {
        private readonly Models.ProjectInfo projectInfo;
        private ProjectRegistrationInfoViewModel projectRegistrationInfo;
        private ObservableCollection<IRevitAccordionItem> accordionItems = new();
        private ObservableCollection<IRevitAccordionItem> activityFeedAccordionItems = new();
        private bool areAccordionItemsLoaded;

        public ProjectInsightViewModel(Document document, UIApplication uIApplication, ProjectRegistrationInfoViewModel projectRegistrationInfo)
        {
            InstanceId = Guid.NewGuid().ToString();
            Document = document;
            UIApplication = uIApplication;
            this.projectRegistrationInfo = projectRegistrationInfo;
        }

        public ProjectInsightViewModel(UIApplication uIApplication, Models.ProjectInfo projectInfo)
        {
            InstanceId = Guid.NewGuid().ToString();
            UIApplication = uIApplication;
            Document = uIApplication?.ActiveUIDocument?.Document;
            this.projectInfo = projectInfo;
        }

        /// <summary>
        /// Tells the activity feed filters of this page from those of other pages.
        /// </summary>
        public string InstanceId { get; }

        public Document Document { get; }

        public UIApplication UIApplication { get; }

        public ProjectRegistrationInfoViewModel ProjectRegistrationInfo
        {
            get => projectRegistrationInfo;
            set
            {
                if (Equals(projectRegistrationInfo, value)) return;
                projectRegistrationInfo = value;
                RefreshProperty(nameof(ProjectRegistrationInfo));
                RefreshProperty(nameof(ProjectInfo));
            }
        }

        /// <summary>
        /// The project given to the modal window, else the one the registration found.
        /// </summary>
        public Models.ProjectInfo ProjectInfo => projectInfo ?? ProjectRegistrationInfo?.CurrentOpenProjectInfo;

        public ObservableCollection<IRevitAccordionItem> AccordionItems
        {
            get => accordionItems;
            set
            {
                if (Equals(accordionItems, value)) return;
                accordionItems = value;
                RefreshProperty(nameof(AccordionItems));
            }
        }

        public ObservableCollection<IRevitAccordionItem> ActivityFeedAccordionItems
        {
            get => activityFeedAccordionItems;
            set
            {
                if (Equals(activityFeedAccordionItems, value)) return;
                activityFeedAccordionItems = value;
                RefreshProperty(nameof(ActivityFeedAccordionItems));
            }
        }

        /// <summary>
        /// The view binds its accordion entries by position ([0], [1], ...).
        /// </summary>
        public IRevitAccordionItem this[int index] => AccordionItems.ElementAtOrDefault(index);

        public Visibility DynamicAccordion_Visibility => AccordionItems.Any() ? Visibility.Visible : Visibility.Collapsed;

        public Visibility ActivityFeedAccordion_Visibility => ActivityFeedAccordionItems.Any() ? Visibility.Visible : Visibility.Collapsed;

        public bool DoesActivityFeedHaveFilterApplied => ActivityFeedAccordionItems.OfType<ActivityFeedViewModel>().Any(x => x.HasFilterApplied);

        /// <summary>
        /// Builds the panels on the first call, then loads the open panels' data.
        /// </summary>
        public async Task LoadDataAsync()
        {
            try
            {
                if (!areAccordionItemsLoaded)
                {
                    // The panels' views are made on the UI thread.
                    if (UIUtils.UIDispatcher == null || UIUtils.UIDispatcher.CheckAccess())
                        LoadAccordionItems();
                    else
                        UIUtils.UIDispatcher.Invoke(LoadAccordionItems);
                }

                foreach (var item in AccordionItems.Concat(ActivityFeedAccordionItems).Where(x => x.IsAccordionItemSelected).ToList())
                {
                    await item.LoadDataAsync();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private void LoadAccordionItems()
        {
            if (areAccordionItemsLoaded)
                return;
            areAccordionItemsLoaded = true;

            ClearAccordionItems();

            AddAccordionItem(new ProjectGlanceViewModel(this) { Header = Resources.ProjectCentral_ProjectGlance, AssociatedView = new ProjectGlanceView() });
            AddAccordionItem(new TimelineHostViewModel(this) { Header = Resources.ProjectCentral_Timeline, AssociatedView = new TimelineHostView() });
            if (ProjectInfo?.IsWorkshared == true)
            {
                AddAccordionItem(new CentralSyncMonitorViewModel(this) { Header = Resources.ProjectCentral_SyncMonitor, AssociatedView = new CentralSyncMonitorView() });
            }
            AddAccordionItem(new AllBroadcastMessageViewModel(this) { Header = Resources.ProjectCentralAccessSettingsView_Messages, AssociatedView = new AllBroadcastMessageView() });
            AddAccordionItem(new ProjectProtectionsAndCommandsViewModel(this) { Header = Resources.ProjectCentral_CustomInteractionAndCommands, AssociatedView = new ProjectProtectionsAndCommandsView() });

            var activityFeedViewModel = new ActivityFeedViewModel(this) { Header = Resources.ProjectCentral_ActivityFeed, AssociatedView = new ActivityFeedView() };
            ActivityFeedAccordionItems.Add(BindDataContextToView(activityFeedViewModel));

            RefreshAccordionProperties();
        }

        private void AddAccordionItem(RevitAccordionItem item)
        {
            item.AssociatedWindow = AssociatedWindow;
            item.LoadUserProfileSettings();
            AccordionItems.Add(BindDataContextToView(item));
        }

        /// <summary>
        /// For a project that is not registered: the panel headers only, none of which opens.
        /// </summary>
        public void LoadDummyAccordionItems()
        {
            ClearAccordionItems();
            areAccordionItemsLoaded = true;

            foreach (var header in new[] { Resources.ProjectCentral_ProjectGlance, Resources.ProjectCentral_Timeline, Resources.ProjectCentral_SyncMonitor, Resources.ProjectCentralAccessSettingsView_Messages, Resources.ProjectCentral_CustomInteractionAndCommands })
            {
                AccordionItems.Add(new ProjectProtectionsAndCommandsViewModel(this)
                {
                    Header = header,
                    CanAccordionItemBeViewed = false,
                    IsAccordionItemExpandable = false,
                    ValidationInfo = Resources.ProjectCentral_ProjectNotYetRegistered
                });
            }

            ActivityFeedAccordionItems.Add(new ProjectProtectionsAndCommandsViewModel(this)
            {
                Header = Resources.ProjectCentral_ActivityFeed,
                CanAccordionItemBeViewed = false,
                IsAccordionItemExpandable = false,
                ValidationInfo = Resources.ProjectCentral_ProjectNotYetRegistered
            });

            RefreshAccordionProperties();
        }

        public void CollapseAllAccordionItems()
        {
            foreach (var item in AccordionItems.Concat(ActivityFeedAccordionItems))
            {
                item.IsAccordionItemSelected = false;
            }
        }

        private void ClearAccordionItems()
        {
            AccordionItems.ToList().ForEach(x => x?.Dispose());
            ActivityFeedAccordionItems.ToList().ForEach(x => x?.Dispose());
            AccordionItems.Clear();
            ActivityFeedAccordionItems.Clear();
        }

        private void RefreshAccordionProperties()
        {
            RefreshProperty(nameof(AccordionItems));
            RefreshProperty(nameof(ActivityFeedAccordionItems));
            RefreshProperty(nameof(DynamicAccordion_Visibility));
            RefreshProperty(nameof(ActivityFeedAccordion_Visibility));
            RefreshProperty("Item[]");
        }

        protected override void DisposeManaged()
        {
            base.DisposeManaged();
            ClearAccordionItems();
        }
    }
}
