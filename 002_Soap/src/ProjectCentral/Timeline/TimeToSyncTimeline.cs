/*
 * Charts sync duration for a project, averaging values and showing them as hours, minutes and
 * seconds. History for the selected range comes from GetProjectTimeToSyncAsync and is passed
 * through unfiltered. Live updates arrive as activity feed items through ActivityFeedReceivedEvent
 * and are appended to the existing chart data. The subscription is made on the first fetch and
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.MVVM;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Events.ProjectCentral;
using Soap.Prism.Events;
using Soap.ProjectCentral.DataManipulation;
using Soap.Mapping;
using Soap.Utils;

namespace Soap.ProjectCentral.Timeline
{
    public class TimeToSyncTimeline : TimelineBase
    {
        public TimeToSyncTimeline(ProjectInfo projectInfo, IAssociatedView associatedView, Dispatcher dispatcher, string instanceId)
            : base(projectInfo, associatedView, dispatcher, ValueAggregationOptions.Average, 1000, instanceId)
        {
            TimelineType = TimelineType.TimeToSync;
            TimelineTypeCaption = "Time To Sync";
        }

        /// <summary>
        /// The escaped colons are literal characters in the output rather than format specifiers.
        /// </summary>
        public override string StringFormat => "hh\\:mm\\:ss";
        
        public override string ToolTipValueStringFormat => "hh\\:mm\\:ss";

        protected override void RegisterNewDataHandler()
        {
            if (ProjectInfo != null)
            {
                // The base class calls this on every fetch, so this check prevents a second
                // subscription of the same handler.
                if (!SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Contains((Action<Models.ActivityFeed>)OnSignalRDataReceived))
                {
                    // Only feeds for this project whose ReferredDocumentType is 2 get through; a
                    // null ReferredDocumentType counts as 0 and is rejected.
                    SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Subscribe((Action<Models.ActivityFeed>)OnSignalRDataReceived, ThreadOption.UIThread, true, (Models.ActivityFeed x) => x.ReferredDocumentType.GetValueOrDefault() == 2 && string.Equals(x.ProjectGuid, ProjectInfo.ProjectCookieGuid));
                }
            }
        }

        public void OnSignalRDataReceived(Models.ActivityFeed data)
        {
            try
            {
                // The feed item is wrapped in a one-element list and appended. Exceptions are
                // swallowed, so a failing item is dropped without affecting later ones.
                SourceDataChanged(ListUtils.NewNN<ITimelineSourceData>(data), false);
            }
            catch
            {
                // ignored
            }
        }

        protected override async Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            var result = await MelreNixAppHelper.Instance.GetProjectTimeToSyncAsync(ProjectInfo.ProjectCookieGuid, startDateEndDate.Item1, startDateEndDate.Item2, null).ConfigureAwait(false);
            // Unlike the time-to-open query, no entries are filtered out here. A null response is
            // returned as null, which leaves the current chart untouched.
            return result?.Select(x => (ITimelineSourceData)x).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler subscribed in RegisterNewDataHandler.
                SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Unsubscribe((Action<Models.ActivityFeed>)OnSignalRDataReceived);
            }
            base.Dispose(disposing);
        }
    }
}
