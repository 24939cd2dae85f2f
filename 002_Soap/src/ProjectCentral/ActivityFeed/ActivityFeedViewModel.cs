using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Soap.CustomControls.Alert;
using Soap.Events.ProjectCentral;
using Soap.Mapping;
using Soap.Model.Accordion;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.ProjectCentral.ActivityFeed
{
    /// <summary>
    /// The activity feed panel of Project Central: the project's activities, fetched page by page
    /// through an AsyncDataProvider as the list scrolls, with live activities added on top.
    /// </summary>
    public class ActivityFeedViewModel : RevitAccordionItem
    {
        private const int FIRST_PAGE_SIZE = 30;
        private const int PAGE_SIZE = 10;
        private const int FETCH_THRESHOLD = 5;

        private readonly System.Windows.Threading.Dispatcher uiDispatcher;
        private RequestOptionsGetActivityFeed requestOptions;
        private Dictionary<ActivityFeedFilterOption, string> filters;
        private AsyncDataProvider<Models.ActivityFeed> asyncDataProvider;
        private bool isActivityFeedBeingLoaded;

        public ActivityFeedViewModel(ProjectInsightViewModel projectInsightViewModel) : base(projectInsightViewModel)
        {
            uiDispatcher = System.Windows.Threading.Dispatcher.FromThread(Thread.CurrentThread);
            ActivityFeeds = new ObservableCollection<Models.ActivityFeed>();
            AlertOkCommand = new ActionRelayCommand(AlertOk, null);
            ExpandActivityFeedCommand = AsyncParameterCommand.Create(ExpandActivityFeed);
            SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Subscribe(OnActivityFeedReceived, true);
        }

        public ObservableCollection<Models.ActivityFeed> ActivityFeeds { get; }

        public ActionRelayCommand AlertOkCommand { get; }

        public AsyncParameterCommand<object> ExpandActivityFeedCommand { get; }

        public AsyncDataProvider<Models.ActivityFeed> AsyncDataProvider
        {
            get => asyncDataProvider;
            private set
            {
                if (Equals(asyncDataProvider, value)) return;
                asyncDataProvider = value;
                RefreshProperty(nameof(AsyncDataProvider));
            }
        }

        public bool IsActivityFeedBeingLoaded
        {
            get => isActivityFeedBeingLoaded;
            set
            {
                if (isActivityFeedBeingLoaded == value) return;
                isActivityFeedBeingLoaded = value;
                RefreshProperty(nameof(IsActivityFeedBeingLoaded));
            }
        }

        /// <summary>
        /// True while a filter other than "all" narrows the feed.
        /// </summary>
        public bool HasFilterApplied => filters?.Keys.Any(x => x != ActivityFeedFilterOption.All) == true;

        protected override async Task InternalLoadDataAsync()
        {
            IsLoading = true;
            if (!IsLoaded)
            {
                FetchActivityFeeds();
                IsLoaded = true;
            }
            IsLoading = false;
            await Task.FromResult(true);
        }

        /// <summary>
        /// Takes the filter chosen elsewhere (a timeline or the sync monitor) and, when asked,
        /// fetches the feed again from its first page. With no request options given, the
        /// request is built from the filters.
        /// </summary>
        public void UpdateRequestOptions(RequestOptionsGetActivityFeed requestOptions, Dictionary<ActivityFeedFilterOption, string> filters, bool refresh)
        {
            this.requestOptions = requestOptions;
            this.filters = filters;
            RefreshProperty(nameof(HasFilterApplied));

            if (refresh)
            {
                FetchActivityFeeds();
                IsLoaded = true;
            }
        }

        /// <summary>
        /// The project's feed, narrowed by the filters applied to it.
        /// </summary>
        private RequestOptionsGetActivityFeed CreateDefaultRequestOptions()
        {
            return RequestOptionsGetActivityFeed.Create(SoapApplication.LicenseInfo?.CompanyId, ProjectInfo?.ProjectCookieGuid, SoapApplication.LicenseInfo?.HasAdminPriviledges, filters);
        }

        private void FetchActivityFeeds()
        {
            ActivityFeeds.Clear();
            requestOptions ??= CreateDefaultRequestOptions();

            var options = new AsyncDataProviderOptions
            {
                FirstPageSize = FIRST_PAGE_SIZE,
                RegularPageSize = PAGE_SIZE,
                FetchThreashold = FETCH_THRESHOLD,
            };
            AsyncDataProvider = new AsyncDataProvider<Models.ActivityFeed>(ActivityFeeds, options, uiDispatcher, NewActivityFeedsArrived, requestActive => IsActivityFeedBeingLoaded = requestActive, GetActivityFeedPaged);
            AsyncDataProvider.LastUsedIndex(0, false);
        }

        private IPagedDataResponse<Models.ActivityFeed> GetActivityFeedPaged(string continuationToken, string customPagingContinuationCode, int skipCount, int pageSize)
        {
            var options = requestOptions;
            options.ContinuationToken = continuationToken;
            options.PageSize = pageSize;
            options.Skip = skipCount;
            options.Top = pageSize;
            return MelreNixAppHelper.Instance.GetActivityFeedPagedAsync(options).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private void NewActivityFeedsArrived(IEnumerable<Models.ActivityFeed> newActivityFeeds)
        {
            if (newActivityFeeds == null)
                return;

            foreach (var activityFeed in newActivityFeeds)
            {
                ActivityFeeds.Add(activityFeed);
            }
            RefreshProperty(nameof(ActivityFeeds));
        }

        /// <summary>
        /// A live activity of this project goes on top of an unfiltered feed; the view shows the
        /// new-items alert when the user has scrolled away from the top.
        /// </summary>
        private void OnActivityFeedReceived(Models.ActivityFeed activityFeed)
        {
            if (activityFeed == null || !IsLoaded || HasFilterApplied || !string.Equals(activityFeed.ProjectGuid, ProjectInfo?.ProjectCookieGuid))
                return;

            uiDispatcher?.BeginInvoke(new Action(() =>
            {
                ActivityFeeds.Insert(0, activityFeed);
                (AssociatedView as IAlertControl)?.ShowAlert();
            }));
        }

        private void AlertOk()
        {
            (AssociatedView as IAlertControl)?.CloseAlert();
            (AssociatedView as ActivityFeedView)?.ActivityFeedScrollToTop();
        }

        /// <summary>
        /// Opens the details window of the clicked activity and loads its details.
        /// </summary>
        private Task ExpandActivityFeed(object parameter)
        {
            if (parameter is Models.ActivityFeed activityFeed)
            {
                var view = new ActivityDetailsView(AssociatedWindow?.GetWindow());
                var viewModel = new ActivityDetailsViewModel(activityFeed, Document, ProjectInsightViewModel?.UIApplication, ProjectInsightViewModel?.InstanceId)
                {
                    AssociatedWindow = view
                };
                view.DataContext = viewModel;
                view.Show();
                return viewModel.LoadDataAsync();
            }
            return Task.CompletedTask;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Unsubscribe(OnActivityFeedReceived);
        }
    }
}
