/*
 * Charts how long project sessions take to open, averaging values and showing them as hours,
 * minutes and seconds. History for the selected range comes from GetProjectSessionAsync, and
 * sessions with no Duration are dropped. Live sessions arrive through ProjectSessionReceivedEvent,
 * filtered to this project, and are appended without rebuilding the chart. The subscription is
 * made the first time the base class fetches and is removed in Dispose.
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
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProjectCentral.Timeline
{
    public class TimeToOpenTimeline : TimelineBase
    {
        public TimeToOpenTimeline(ProjectInfo projectInfo, IAssociatedView associatedView, Dispatcher dispatcher, string instanceId)
            : base(projectInfo, associatedView, dispatcher, ValueAggregationOptions.Average, valueAggregationRounding: 1000, instanceId)
        {
            TimelineType = TimelineType.TimeToOpen;
            TimelineTypeCaption = Resources.ProjectCentral_TimeToOpen;
        }

        /// <summary>
        /// The backslashes make each colon a literal character rather than a format specifier.
        /// </summary>
        public override string StringFormat => "hh\\:mm\\:ss";
        
        public override string ToolTipValueStringFormat => "hh\\:mm\\:ss";

        protected override void RegisterNewDataHandler()
        {
            if (ProjectInfo != null)
            {
                // FetchDataAsync calls this before every fetch, so the Contains check keeps
                // repeated fetches from adding duplicate subscriptions.
                if (!SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Contains((Action<ProjectSession>)OnSignalRDataReceived))
                {
                    // The handler runs on the UI thread. The filter admits only sessions whose
                    // ProjectGuid equals this project's ProjectCookieGuid, using an ordinal,
                    // case-sensitive comparison.
                    SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Subscribe((Action<ProjectSession>)OnSignalRDataReceived, ThreadOption.UIThread, true, (ProjectSession x) => string.Equals(x.ProjectGuid, ProjectInfo.ProjectCookieGuid));
                }
            }
        }

        public void OnSignalRDataReceived(ProjectSession projectSession)
        {
            try
            {
                // Wraps the single session in a list and appends it (overwrite false). Any
                // exception from appending or charting is swallowed, so that live update is lost.
                SourceDataChanged(ListUtils.NewNN<ITimelineSourceData>(projectSession), false);
            }
            catch
            {
                // ignored
            }
        }

        protected override async Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            var result = await MelreNixAppHelper.Instance.GetProjectSessionAsync(ProjectInfo.ProjectCookieGuid, startDateEndDate.Item1, startDateEndDate.Item2, null).ConfigureAwait(false);
            // A null response stays null, and FetchDataAsync treats that as nothing to apply.
            return result?.Where(x => x.Duration != null).Select(x => (ITimelineSourceData)x).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Pairs with the subscription made in RegisterNewDataHandler.
                SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Unsubscribe((Action<ProjectSession>)OnSignalRDataReceived);
            }
            base.Dispose(disposing);
        }
    }
}
