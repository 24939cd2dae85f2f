/*
 * Hosts a set of project timelines in an accordion panel. The view records the height of its fixed
 * header area, and the view model builds, orders and selects the timeline objects. Loading happens
 * once per view model: PopulateTimelines creates one timeline per metric, each with its own view
 * and the current dispatcher, sorts them by caption, and may insert an extra multi-point timeline
 * in the second slot. Choosing a timeline through SelectedTimeline initialises its data and binds
 * its view, and the refresh command reloads only the selected one. The secret-mode event
 * subscription made in the constructor is released on dispose, along with all timelines.
 */
using Soap.Windows;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Events;
using LiveCharts.Wpf;
using Soap.ProjectCentral.Timeline.TimelineCharts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Soap.Models;
using Soap.Utils;
using Soap.Model.Accordion;
using Soap.MVVM;
using Soap.Prism.Events;
using Soap.Revit.Applications;
using Soap.Events.General;
using Soap.ProjectCentral.Timeline.TimelineViews;

namespace Soap.ProjectCentral.Timeline
{
    public partial class TimelineHostView : AccordionItemView
    {
        public TimelineHostView()
        {
            InitializeComponent();
           
        }
        //scrolling content area can have controls with really long heights and do not
        //want to make entire panel/view scroll which will cause not entire 'each timeline content' to be visivble

        private void nonScrollingPortionContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the fixed area's rendered height into NonScrollingContentHeight on every
            // resize, and uses 0 when the container is null.
            NonScrollingContentHeight = nonScrollingPortionContainer?.ActualHeight ?? 0;
        }

        private void scrollingContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
          
        }
    }

     /// <summary>
     /// Receives the ProjectInsightViewModel whose InstanceId is passed to every timeline it
     /// creates.
     /// </summary>
     public class TimelineHostViewModel : RevitAccordionItem
        {
            private TimelineBase _selectedTimeline;
            public TimelineHostViewModel(ProjectInsightViewModel projectInsightViewModel) : base(projectInsightViewModel)
            {
                // The command is enabled only while IsLoading is false, so a refresh cannot start
                // during a load.
                RefreshDataCommand = new ActionRelayCommand(RefreshData, ()=>!IsLoading);

                // Subscribes to the secret-mode event here, and Dispose removes that subscription.
                RegisterEvents();
            }

            /// <summary>
            /// Read from the application on every get, so OnSecretModeChanged only has to re-raise
            /// the notification for bindings to pick up the new value.
            /// </summary>
            public bool IsSecretModeOn => SoapApplication.IsSecretModeOn;

            /// <summary>
            /// Set on the first load so that InternalLoadDataAsync builds the timelines only once.
            /// </summary>
            private bool _isInitiated;

            private ActionRelayCommand _refreshDataCommand;

            private List<TimelineBase> _timelines;

            public ActionRelayCommand RefreshDataCommand
            {
                get { return _refreshDataCommand; }
                set
                {
                    if (Equals(_refreshDataCommand, value)) return;
                    _refreshDataCommand = value;
                    OnPropertyChanged();
                }
            }

            public List<TimelineBase> Timelines
            {
                get { return _timelines; }
                set
                {
                    if (Equals(_timelines, value)) return;
                    _timelines = value;
                    OnPropertyChanged();
                }
            }

            public TimelineBase SelectedTimeline
            {
                get { return _selectedTimeline; }
                set
                {
                    // Because of this check, reassigning the current timeline raises no
                    // notifications and does not re-initialise its data.
                    if (Equals(_selectedTimeline, value)) return;
                    _selectedTimeline = value;
                    OnPropertyChanged();
                    RefreshProperty(nameof(SelectedTimeline));
                    // Initialises the newly chosen timeline's data and binds its view, and this
                    // runs only when the selection actually changes.
                    HandleSelectedTimelineChanged();
                }
            }

            public void OnSecretModeChanged()
            {
                RefreshProperty(nameof(IsSecretModeOn));
            }

            private bool IsInitiated
            {
                get => _isInitiated;
                set
                {
                    if (_isInitiated == value) return;
                    _isInitiated = value;
                    OnPropertyChanged();
                }
            }

            private void PopulateTimelines()
            {
                // The time-to-open and warning timelines share this single TimelineWithUsersView
                // instance, while every other timeline gets a view of its own.
                var timelineView = new TimelineWithUsersView();
                var timelines = new List<TimelineBase>();
                // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, so
                // each timeline gets the dispatcher of whichever thread runs PopulateTimelines.
                timelines.Add(new TimeToOpenTimeline(ProjectInfo, timelineView, System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId));

                // Sync times apply only to workshared projects. A null ProjectInfo counts as not
                // workshared, which leaves four timelines instead of five.
                if (ProjectInfo?.IsWorkshared == true)
                {
                    timelines.Add(new TimeToSyncTimeline(ProjectInfo, new Soap.ProjectCentral.Timeline.TimelineViews.TimeToSyncTimelineView(), System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId));
                }

                timelines.Add(new WarningTimeline(ProjectInfo, timelineView, System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId));

                timelines.Add(new FileSizeTimeline(ProjectInfo, new TimelineWithoutLegendsView(), System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId));

                timelines.Add(new ProjectSessionTimeline(ProjectInfo, new ProjectSessionTimelineView(), System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId));

                // Sorting uses the default string comparer on the captions, so the final order
                // follows the localized captions rather than the order they were added.
                Timelines = timelines.OrderBy(x => x.TimelineTypeCaption).ToList();

                // The multi-point timeline is inserted after sorting, so it always sits at index
                // 1. That index is valid because at least four timelines exist by this point.
                if(SoapApplication.IsSecretModeOn)
                {
                    var multiPointTimelineWithUserView = new MultiPointTimelineWithUserView();
                    var multiPointTimeToOpenTimeline = new MultiPointTimeToOpenTimeline(ProjectInfo, multiPointTimelineWithUserView, System.Windows.Threading.Dispatcher.CurrentDispatcher, ProjectInsightViewModel.InstanceId);
                    Timelines.Insert(1, multiPointTimeToOpenTimeline);
                }
                
            }

            protected override async Task InternalLoadDataAsync()
            {
                // Later loads return at once, so timelines and selection are built only on the
                // first call.
                if (IsInitiated) return;
                IsInitiated = true;

                PopulateTimelines();

                InitDefaultSelection();
                // Awaits a task that has already completed, so the method finishes synchronously.
                await Task.FromResult(true);//run through generateChartsData. Can't avoid complexity without more  abstractions

            }

            protected override void Dispose(bool disposing)
            {
                // Every timeline is disposed and the event is unsubscribed whatever the value of
                // the disposing flag.
                Timelines?.ForEach(x => { x?.Dispose(); });
                SoapApplication.EventAggregator.GetEvent<SecretModeChangedEvent>().Unsubscribe(OnSecretModeChanged);
                base.Dispose(disposing);
            }

          
            private void RefreshData()
            {
                // The returned task is not awaited, so the command returns immediately, and it
                // does nothing when no timeline is selected.
                SelectedTimeline?.RefreshDataAsync();//just throw-away task, we do not need to await until parent calls it.
            }

            private void InitDefaultSelection()
            {
                // Picks the first timeline in caption order, and setting SelectedTimeline triggers
                // its data initialisation.
                SelectedTimeline = Timelines.FirstOrDefault();
            }

            private void RegisterEvents()
            {
            // The Contains check prevents a second subscription of the same handler. The last
            // argument makes Prism hold a strong reference, so the handler stays subscribed until
            // Dispose removes it.
            if (!SoapApplication.EventAggregator.GetEvent<SecretModeChangedEvent>().Contains(OnSecretModeChanged))
                 SoapApplication.EventAggregator.GetEvent<SecretModeChangedEvent>().Subscribe(OnSecretModeChanged, ThreadOption.UIThread, true);
            }

            private void HandleSelectedTimelineChanged()
            {
                SelectedTimeline?.InitData(); 
                SelectedTimeline.EnsureViewDataContext();
            }

        }
}
