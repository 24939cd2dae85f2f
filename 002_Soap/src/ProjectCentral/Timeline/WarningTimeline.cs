/*
 * Timeline of project warnings built on TimelineBase with summed values. History for a date range
 * is fetched from the warnings service, and live activity-feed messages for the same project are
 * pushed in as they arrive. The live handler is subscribed in RegisterNewDataHandler and removed
 * when the timeline is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.Events.ProjectCentral;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Prism.Events;
using Soap.ProjectCentral.DataManipulation;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Properties;

namespace Soap.ProjectCentral.Timeline
{
    public class WarningTimeline : TimelineBase
    {
        public override Func<double, string> YFormatter
        {
            get { return _yFormatter; }
            set
            {
                if (Equals(_yFormatter, value)) return;
                _yFormatter = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Y labels use the N0 format, so 1234.6 shows as 1,235 under an English culture.
        /// </summary>
        private Func<double, string> _yFormatter = x => x.ToString("N0");

        public WarningTimeline(ProjectInfo projectInfo, IAssociatedView associatedView, Dispatcher dispatcher, string instanceId)
            : base(projectInfo, associatedView, dispatcher, ValueAggregationOptions.Sum, 1, instanceId)
        {

            TimelineType = TimelineType.Warnings;

            TimelineTypeCaption = Resources.ProjectCentral_Timeline_Warnings;
        }

        protected override void RegisterNewDataHandler()
        {
            // Without project info there is no project GUID to filter on, so no live updates are
            // subscribed.
            if (ProjectInfo == null) return;

            // Contains prevents a double subscription, and delivery happens on the UI thread with
            // the handler held strongly. The filter passes only feeds whose ReferredDocumentType
            // is 3 and whose ProjectGuid matches this project's cookie GUID by ordinal comparison.
            if (!SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Contains(OnSignalRDataReceived))
                SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Subscribe(OnSignalRDataReceived, ThreadOption.UIThread, true, x =>
                {
                    return x.ReferredDocumentType == 3 && string.Equals(x.ProjectGuid, ProjectInfo.ProjectCookieGuid);
                }
                );
        }

        public void OnSignalRDataReceived(Models.ActivityFeed data)
        {
            try
            {
                // Wraps the single feed item in a list and passes it to the base class with false
                // as the second argument. Any exception is ignored and the handler returns
                // normally.
                SourceDataChanged(ListUtils.NewNN<ITimelineSourceData>(data), false);
            }
            catch { }//Dont take any actions, if there is an exception.

        }

        protected override async Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            // Because of ConfigureAwait(false), the rest of this method may run off the UI thread.
            // The last argument is passed as null.
            var currentModelWarnings = await MelreNixAppHelper.Instance.GetProjectWarningsAsync(ProjectInfo.ProjectCookieGuid,
                startDateEndDate.Item1, startDateEndDate.Item2, null).ConfigureAwait(false);

            // Each warning is cast to ITimelineSourceData, and a null service result is returned
            // as null rather than as an empty list.
            return currentModelWarnings?.Select(x => (ITimelineSourceData)x)?.ToList();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes only on an explicit dispose, before the base Dispose is called.
            if (disposing)
            {
                SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Unsubscribe(OnSignalRDataReceived);
            }

            base.Dispose(disposing);
        }
    }
}
