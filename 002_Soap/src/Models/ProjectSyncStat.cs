/*
 * Records one sync run: its identifier, start and end times in stored form, a comment and two
 * optional flags, all mapped to JSON. Read-only properties derive local-time views from the stored
 * times and are left out of JSON. The start-time views depend on StartTimeLocal, so they all
 * follow whatever is in StartTime. The class raises no change notifications.
 */
using Newtonsoft.Json;
using Soap.Utils;
using System;

namespace Soap.Models
{
    public class ProjectSyncStat
    {
        public ProjectSyncStat() { }
        public ProjectSyncStat(string syncGuid = null, DateTime? startTime = null, DateTime? endTime = null, string syncComment = null, bool? compact = null, bool? isGuardianManagedSync = null)
        {
            SyncGuid = syncGuid;
            StartTime = startTime;
            EndTime = endTime;
            SyncComment = syncComment;
            Compact = compact;
            IsGuardianManagedSync = isGuardianManagedSync;
        }

        [JsonProperty(PropertyName = "SyncGuid")]
        public string SyncGuid { get; set; }
        [JsonProperty(PropertyName = "StartTime")]
        public DateTime? StartTime { get; set; }
        [JsonProperty(PropertyName = "EndTime")]
        public DateTime? EndTime { get; set; }
        [JsonProperty(PropertyName = "SyncComment")]
        public string SyncComment { get; set; }
        [JsonProperty(PropertyName = "Compact")]
        public bool? Compact { get; set; }
        [JsonProperty(PropertyName = "IsGuardianManagedSync")]
        public bool? IsGuardianManagedSync { get; set; }

        /// <summary>
        /// A display string for the local start time. It is an empty string, not null, when
        /// StartTime is unset.
        /// </summary>
        [JsonIgnore]
        public string StartTimeLocal_friendly
        {
            get
            {
                if (StartTimeLocal.HasValue)
                {
                    return DateTimeUtilsLocale.GetUserFriendlyShortDateAndTime(StartTimeLocal.Value, false);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Divides the local start's Ticks by the chart helper's MINUTE_TICKS. If StartTime is
        /// unset, this gives NaN rather than zero.
        /// </summary>
        [JsonIgnore]
        public double StartTimeTick
        {
            get
            {
                if (StartTimeLocal.HasValue)
                {
                    return StartTimeLocal.Value.Ticks / ProjectCentral.DataManipulation.ChartDataHelper.MINUTE_TICKS;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Converts the stored StartTime on every read; nothing is cached. If StartTime is null,
        /// this is null, so StartTimeLocal_friendly gives "" and StartTimeTick gives NaN.
        /// </summary>
        [JsonIgnore]
        public DateTime? StartTimeLocal
        {
            get
            {
                if (StartTime != null)
                {
                    return DateTimeUtilsLocale.ConvertToLocalTime(StartTime.Value);
                }
                return null;
            }
        }
        /// <summary>
        /// Converts the stored EndTime the same way and stays null when EndTime is null.
        /// </summary>
        [JsonIgnore]
        public DateTime? EndTimeLocal
        {
            get
            {
                if (EndTime != null)
                {
                    return DateTimeUtilsLocale.ConvertToLocalTime(EndTime.Value);
                }
                return null;
            }
        }
    }
}
