/*
 * Records when one health check passes each stage, from T00 at creation through T10 to T40
 * reported by other services to T50 when the signal comes back, and formats the gaps between
 * stages. StartNew builds a trail with a fresh GUID token, starts a 30-second timer that raises
 * TimeoutWithoutSuccess if the trail has not finished, and starts the async call that fills T20
 * without waiting for it. HandleSignal accepts an incoming trail only when the token matches and
 * this one is unfinished; it marks it finished, copies the remote timestamps and stamps T50. Every
 * property raises change notification only when its value changes, and JSON names map the
 * T-properties to underscored keys.
 */
using System;
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Utils;
using System.Runtime.CompilerServices;

namespace Soap.Models
{
    public class HealthCheckTrail : NotifyPropertyBase
    {
        /// <summary>
        /// Milliseconds, because it is passed straight to System.Timers.Timer; 30000 gives 30
        /// seconds.
        /// </summary>
        public const double HEALTH_CHECK_TIMEOUT = 30000;

        public delegate void TimeoutWithoutSuccessEventHandler(object sender);
        /// <summary>
        /// Raised from the timer's Elapsed handler, which System.Timers.Timer runs on a thread-pool
        /// thread, so subscribers must marshal to the UI themselves.
        /// </summary>
        public event TimeoutWithoutSuccessEventHandler TimeoutWithoutSuccess;
        private bool _Finished;

        /// <summary>
        /// Stamps three start times: local, plain UTC, and UTC from LocalClock's adjusted clock.
        /// Only the adjusted one is used by the duration outputs, paired with the adjusted T50.
        /// </summary>
        public HealthCheckTrail(string token, string projectGuid)
        {
            this.HealthCheckInstanceToken = token;
            this.ProjectGuid = projectGuid;

            this.T00InitLocalTime = DateTime.Now;
            this.T00InitUtcTime = DateTime.UtcNow;
            this.T00InitCorrectedUtcTime = LocalClock.Instance.GetAdjustedUtcNow();
        }
        /// <summary>
        /// Set to true by HandleSignal and read by the timeout handler; once true, the timeout
        /// event is not raised.
        /// </summary>
        public bool Finished
        {
            get { return _Finished; }
            set
            {
                if (_Finished != value)
                {
                    _Finished = value;

                    NotifyPropertyChanged(nameof(Finished));
                }
            }
        }
        /// <summary>
        /// The trail is returned at once. The timer is started before the async initiation so the
        /// 30-second window covers the whole round trip, and the task is stored in a local that is
        /// never awaited.
        /// </summary>
        public static HealthCheckTrail StartNew(string projectGuid)
        {
            var token = Guid.NewGuid().ToString();
            var newTrail = new HealthCheckTrail(token, projectGuid);
            // AutoReset keeps its default of true, so only the Stop call in the handler keeps
            // Elapsed from repeating every 30 seconds.
            var timer = new System.Timers.Timer(HEALTH_CHECK_TIMEOUT);
            timer.Elapsed += (s, e) =>
            {
                try
                {
                    // This prevents a re - entry of this code locking the UI - if the processing to revit happens after the timer elapsed event is raised
                    timer.Stop();

                    // If HandleSignal finished the trail within 30 seconds, nothing is raised;
                    // otherwise subscribers get the trail as sender.
                    if (newTrail.Finished == false)
                    {
                        newTrail.TimeoutWithoutSuccess?.Invoke(newTrail);
                    }
                }
                catch { /*Swallow on timeouts*/}
            };
            timer.Start();

            var t = InitiateHealthCheckAsync(newTrail);

            return newTrail;
        }
        /// <summary>
        /// ConfigureAwait(false) lets the T20 assignment and its PropertyChanged run on a
        /// thread-pool thread; a null result leaves T20 unset, so its durations show "-" or 0.
        /// </summary>
        private static async System.Threading.Tasks.Task InitiateHealthCheckAsync(HealthCheckTrail trail)
        {
            var cosmosUpdated = await MelreNixAppHelper.Instance.InitiateHealthCheckAsync(trail).ConfigureAwait(false);
            if (cosmosUpdated != null)
                trail.T20CosmosUpdatedUtcTime = cosmosUpdated;
        }

        /// <summary>
        /// Gives 0 rather than failing when either time is missing, so the CSV always has a number,
        /// e.g. a missing T10 gives 0 for both legs touching it.
        /// </summary>
        private double getTSMilliseconds(DateTime? t1, DateTime? t2)
        {
            var ts = getTS(t1, t2);
            if (ts.HasValue)
                return ts.Value.TotalMilliseconds;
            else
                return 0;
        }
        /// <summary>
        /// Renders minutes, seconds and milliseconds only, so 1 minute 2.5 seconds prints as
        /// 01:02.500, and an hour or more loses its hours part; the custom TimeSpan format also
        /// prints no minus sign for a negative gap.
        /// </summary>
        private string getTSText(DateTime? t1, DateTime? t2)
        {
            var ts = getTS(t1, t2);
            if (ts.HasValue)
                return ts.Value.ToString(@"mm\:ss\.fff");
            else
                return "-";
        }
        /// <summary>
        /// Computes t2 minus t1, so arguments go earlier first; null when either is missing.
        /// </summary>
        private TimeSpan? getTS(DateTime? t1, DateTime? t2)
        {
            if (t1.HasValue && t2.HasValue)
                return (t2.Value - t1.Value);

            return null;
        }

        /// <summary>
        /// The token check ignores signals for other trails, and the Finished check makes repeated
        /// signals for this trail no-ops. Finished is set before copying, so a timer firing
        /// meanwhile sees it as done.
        /// </summary>
        internal void HandleSignal(HealthCheckTrail trail)
        {
            if (this.Finished == false && string.Equals(this.HealthCheckInstanceToken, trail.HealthCheckInstanceToken))
            {
                this.Finished = true;

                // A timestamp is copied only when present and not default(DateTime), so an
                // incoming trail lacking it does not erase a value already held; T20 is not
                // copied, since InitiateHealthCheckAsync fills it locally.
                if (trail.T10HealthCheckApiUtcTime.HasValue) if (trail.T10HealthCheckApiUtcTime.Value != default(DateTime)) T10HealthCheckApiUtcTime = trail.T10HealthCheckApiUtcTime.Value;
                if (trail.T30ReceivedByFuncUtcTime.HasValue) if (trail.T30ReceivedByFuncUtcTime.Value != default(DateTime)) T30ReceivedByFuncUtcTime = trail.T30ReceivedByFuncUtcTime.Value;
                if (trail.T40RelayHealthStatusUtcTime.HasValue) if (trail.T40RelayHealthStatusUtcTime.Value != default(DateTime)) T40RelayHealthStatusUtcTime = trail.T40RelayHealthStatusUtcTime.Value;

                // T50 comes from this machine's adjusted clock, like T00, so the total runs on one
                // clock.
                T50SignalRReceivedCorrectedUtcTime = LocalClock.Instance.GetAdjustedUtcNow();
            }
        }
        /// <summary>
        /// Each line is the gap between consecutive stages, with "-" for any gap missing an end.
        /// Gaps mixing local and remote stamps, such as T00 to T10, depend on those clocks
        /// agreeing.
        /// </summary>
        public override string ToString()
        {
            return
                $"TOTAL TT: {getTSText(T00InitCorrectedUtcTime, T50SignalRReceivedCorrectedUtcTime)}{Environment.NewLine}" +
                $"P to API: {getTSText(T00InitCorrectedUtcTime, T10HealthCheckApiUtcTime)}{Environment.NewLine}" +
                $"API to Cosmos: {getTSText(T10HealthCheckApiUtcTime, T20CosmosUpdatedUtcTime)}{Environment.NewLine}" +
                $"Cosmos to Func: {getTSText(T20CosmosUpdatedUtcTime, T30ReceivedByFuncUtcTime)}{Environment.NewLine}" +
                $"Func to API: {getTSText(T30ReceivedByFuncUtcTime, T40RelayHealthStatusUtcTime)}{Environment.NewLine}" +
                $"SignalR to Plugin: {getTSText(T40RelayHealthStatusUtcTime, T50SignalRReceivedCorrectedUtcTime)}{Environment.NewLine}" +
                $"{this.HealthCheckInstanceToken}";
        }
        /// <summary>
        /// Label,value pairs in milliseconds with 0 for missing gaps. It adds ApiToFunc spanning
        /// T10 to T30 and leaves out the T40 to T50 leg and the total that ToString shows.
        /// </summary>
        public string ToTimTakenCSVString()
        {
            return
                $"PluginToAPI,{getTSMilliseconds(T00InitCorrectedUtcTime, T10HealthCheckApiUtcTime)}," +
                $"ApiToCosmos,{getTSMilliseconds(T10HealthCheckApiUtcTime, T20CosmosUpdatedUtcTime)}," +
                $"CosmosToFunc,{getTSMilliseconds(T20CosmosUpdatedUtcTime, T30ReceivedByFuncUtcTime)}," +
                $"ApiToFunc,{getTSMilliseconds(T10HealthCheckApiUtcTime, T30ReceivedByFuncUtcTime)}," +
                $"FuncToApi,{getTSMilliseconds(T30ReceivedByFuncUtcTime, T40RelayHealthStatusUtcTime)}," +
                $"Token,{this.HealthCheckInstanceToken}";
        }
        /// <summary>
        /// One line per value, using DateTime's default formatting and empty text for nulls;
        /// Username is not included.
        /// </summary>
        public string ToLineSeparatedProperties()
        {
            var s = new System.Text.StringBuilder();
            s.AppendLine($"HealthCheckInstanceToken:       {HealthCheckInstanceToken}");
            s.AppendLine($"ProjectGuid:                    {ProjectGuid}");
            s.AppendLine($"T00 InitLocalTime:              {T00InitLocalTime}");
            s.AppendLine($"T00 InitUtcTime:                {T00InitUtcTime}");
            s.AppendLine($"T00 InitCorrectedUtcTime:       {T00InitCorrectedUtcTime}");
            s.AppendLine($"T10 HealthCheckApiUtcTime:      {T10HealthCheckApiUtcTime}");
            s.AppendLine($"T20 CosmosUpdatedUtcTime:       {T20CosmosUpdatedUtcTime}");
            s.AppendLine($"T30 ReceivedByFuncUtcTime:      {T30ReceivedByFuncUtcTime}");
            s.AppendLine($"T40 RelayHealthStatusUtcTime:   {T40RelayHealthStatusUtcTime}");
            s.AppendLine($"T50 SignalRReceivedUtcTime:     {T50SignalRReceivedCorrectedUtcTime}");
            s.AppendLine($"Finished:\t\t{Finished}");
            return s.ToString();
        }
        #region Serialisation Constructor.
        /// <summary>
        /// Leaves every value null and stamps no start times, unlike the two-string constructor.
        /// </summary>
        public HealthCheckTrail() { }
        /// <summary>
        /// All parameters are optional, yet a call with exactly two strings binds to the
        /// two-parameter constructor and a call with none to the parameterless one, since C#
        /// prefers candidates needing no defaults. Values are taken as given with no clock
        /// stamping, so deserialized times survive.
        /// </summary>
        public HealthCheckTrail(string healthCheckInstanceToken = default, string projectGuid = default, string username = default, DateTime? t00InitLocalTime = default, DateTime? t00InitUtcTime = default, DateTime? t00InitCorrectedUtcTime = default, DateTime? t10HealthCheckApiUtcTime = default, DateTime? t20CosmosUpdatedUtcTime = default, DateTime? t30ReceivedByFuncUtcTime = default, DateTime? t40RelayHealthStatusUtcTime = default, DateTime? t50SignalRReceivedCorrectedUtcTime = default)
        {
            this.HealthCheckInstanceToken = healthCheckInstanceToken;
            this.ProjectGuid = projectGuid;
            this.Username = username;
            this.T00InitLocalTime = t00InitLocalTime;
            this.T00InitUtcTime = t00InitUtcTime;
            this.T00InitCorrectedUtcTime = t00InitCorrectedUtcTime;
            this.T10HealthCheckApiUtcTime = t10HealthCheckApiUtcTime;
            this.T20CosmosUpdatedUtcTime = t20CosmosUpdatedUtcTime;
            this.T30ReceivedByFuncUtcTime = t30ReceivedByFuncUtcTime;
            this.T40RelayHealthStatusUtcTime = t40RelayHealthStatusUtcTime;
            this.T50SignalRReceivedCorrectedUtcTime = t50SignalRReceivedCorrectedUtcTime;
        }
        #endregion
        #region Private Variables
        private string _HealthCheckInstanceToken;
        private string _ProjectGuid;
        private string _Username;
        private DateTime? _T00InitLocalTime;
        private DateTime? _T00InitUtcTime;
        private DateTime? _T00InitCorrectedUtcTime;
        private DateTime? _T10HealthCheckApiUtcTime;
        private DateTime? _T20CosmosUpdatedUtcTime;
        private DateTime? _T30ReceivedByFuncUtcTime;
        private DateTime? _T40RelayHealthStatusUtcTime;
        private DateTime? _T50SignalRReceivedCorrectedUtcTime;
        #endregion
        #region Public Properties
        /// <summary>
        /// The early return keeps bindings from getting events when a deserialized or copied value
        /// equals the current one.
        /// </summary>
        [JsonProperty(PropertyName = "HealthCheckInstanceToken")]
        public string HealthCheckInstanceToken
        {
            get { return _HealthCheckInstanceToken; }
            set
            {
                if (string.Equals(_HealthCheckInstanceToken, value))
                    return;

                _HealthCheckInstanceToken = value;
                NotifyPropertyChanged(nameof(HealthCheckInstanceToken));
            }
        }
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid
        {
            get { return _ProjectGuid; }
            set
            {
                if (string.Equals(_ProjectGuid, value))
                    return;

                _ProjectGuid = value;
                NotifyPropertyChanged(nameof(ProjectGuid));
            }
        }
        [JsonProperty(PropertyName = "Username")]
        public string Username
        {
            get { return _Username; }
            set
            {
                if (string.Equals(_Username, value))
                    return;

                _Username = value;
                NotifyPropertyChanged(nameof(Username));
            }
        }
        /// <summary>
        /// DateTime equality compares ticks and ignores Kind, so a local and a UTC value with the
        /// same ticks count as unchanged and raise no event.
        /// </summary>
        [JsonProperty(PropertyName = "T00_InitLocalTime")]
        public DateTime? T00InitLocalTime
        {
            get { return _T00InitLocalTime; }
            set
            {
                if (_T00InitLocalTime == value)
                    return;

                _T00InitLocalTime = value;
                NotifyPropertyChanged(nameof(T00InitLocalTime));
            }
        }
        [JsonProperty(PropertyName = "T00_InitUtcTime")]
        public DateTime? T00InitUtcTime
        {
            get { return _T00InitUtcTime; }
            set
            {
                if (_T00InitUtcTime == value)
                    return;

                _T00InitUtcTime = value;
                NotifyPropertyChanged(nameof(T00InitUtcTime));
            }
        }
        [JsonProperty(PropertyName = "T00_InitCorrectedUtcTime")]
        public DateTime? T00InitCorrectedUtcTime
        {
            get { return _T00InitCorrectedUtcTime; }
            set
            {
                if (_T00InitCorrectedUtcTime == value)
                    return;

                _T00InitCorrectedUtcTime = value;
                NotifyPropertyChanged(nameof(T00InitCorrectedUtcTime));
            }
        }
        [JsonProperty(PropertyName = "T10_HealthCheckApiUtcTime")]
        public DateTime? T10HealthCheckApiUtcTime
        {
            get { return _T10HealthCheckApiUtcTime; }
            set
            {
                if (_T10HealthCheckApiUtcTime == value)
                    return;

                _T10HealthCheckApiUtcTime = value;
                NotifyPropertyChanged(nameof(T10HealthCheckApiUtcTime));
            }
        }
        [JsonProperty(PropertyName = "T20_CosmosUpdatedUtcTime")]
        public DateTime? T20CosmosUpdatedUtcTime
        {
            get { return _T20CosmosUpdatedUtcTime; }
            set
            {
                if (_T20CosmosUpdatedUtcTime == value)
                    return;

                _T20CosmosUpdatedUtcTime = value;
                NotifyPropertyChanged(nameof(T20CosmosUpdatedUtcTime));
            }
        }
        [JsonProperty(PropertyName = "T30_ReceivedByFuncUtcTime")]
        public DateTime? T30ReceivedByFuncUtcTime
        {
            get { return _T30ReceivedByFuncUtcTime; }
            set
            {
                if (_T30ReceivedByFuncUtcTime == value)
                    return;

                _T30ReceivedByFuncUtcTime = value;
                NotifyPropertyChanged(nameof(T30ReceivedByFuncUtcTime));
            }
        }
        [JsonProperty(PropertyName = "T40_RelayHealthStatusUtcTime")]
        public DateTime? T40RelayHealthStatusUtcTime
        {
            get { return _T40RelayHealthStatusUtcTime; }
            set
            {
                if (_T40RelayHealthStatusUtcTime == value)
                    return;

                _T40RelayHealthStatusUtcTime = value;
                NotifyPropertyChanged(nameof(T40RelayHealthStatusUtcTime));
            }
        }
        /// <summary>
        /// Set only by HandleSignal or a constructor, never copied from an incoming trail.
        /// </summary>
        [JsonProperty(PropertyName = "T50_SignalRReceivedCorrectedUtcTime")]
        public DateTime? T50SignalRReceivedCorrectedUtcTime
        {
            get { return _T50SignalRReceivedCorrectedUtcTime; }
            set
            {
                if (_T50SignalRReceivedCorrectedUtcTime == value)
                    return;

                _T50SignalRReceivedCorrectedUtcTime = value;
                NotifyPropertyChanged(nameof(T50SignalRReceivedCorrectedUtcTime));
            }
        }
        #endregion
    }
}
