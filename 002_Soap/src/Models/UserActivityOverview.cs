/*
 * Holds one user's activity figures as a change-notifying model: CH counts, command counts,
 * warning counts, three version strings, and session totals. Each setter calls
 * RaisePropertyChanged only when the new value differs from the stored one. Instances are filled
 * in three ways: through the constructors, by JSON deserialization using the JsonProperty names,
 * or piecemeal through the Acquire methods. Each Acquire method copies one group of values from
 * another source object. Because every copy goes through the setters, a partial refresh notifies
 * only the properties whose values actually differ. The session time in seconds also feeds two
 * computed display strings, and its setter notifies those too.
 */
using System;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.Models
{
    public class UserActivityOverview : NotifyPropertyBase
    {
        private String _username;
        /// <summary>
        /// Counts are nullable, so a missing value stays distinct from zero; the computed session
        /// strings return "0" rather than a unit-suffixed value when the time is null.
        /// </summary>
        private Nullable<Int32> _cHAdded;
        private Nullable<Int32> _cHModified;
        private Nullable<Int32> _cHDeleted;
        private Nullable<Int32> _cmdProcessed;
        private Nullable<Int32> _cmdCancelled;
        private Nullable<Int32> _warningCount;
        private Nullable<Int32> _warnProcessed;
        private Nullable<Int32> _warnCancelled;
        private String _revitVersion;
        private String _guardianVersion;
        private String _desktopConnectorVersion;
        private Nullable<Int32> _sessionCount;
        private Nullable<Int32> _sessionActiveTimeInSeconds;

        /// <summary>
        /// Copies only the three CH counts from userActivity and leaves every other property
        /// untouched. Its properties are read directly, so userActivity must not be null.
        /// </summary>
        public void AcquiredPropertiesData(UserActivityOverview userActivity)
        {
            this.CHAdded = userActivity.CHAdded;
            this.CHModified = userActivity.CHModified;
            this.CHDeleted = userActivity.CHDeleted;
        }

        /// <summary>
        /// Copies the two command counts; CmdCancelled is assigned first, so any change
        /// notifications arrive in that order.
        /// </summary>
        public void AcquireCommandsData(UserActivityOverview userActivity)
        {
            this.CmdCancelled = userActivity.CmdCancelled;
            this.CmdProcessed = userActivity.CmdProcessed;
        }

        /// <summary>
        /// Copies the three warning figures from userActivity, again one notification per property
        /// whose value changed.
        /// </summary>
        public void AcquireRevitWarningsData(UserActivityOverview userActivity)
        {
            this.WarningCount = userActivity.WarningCount;
            this.WarnCancelled = userActivity.WarnCancelled;
            this.WarnProcessed = userActivity.WarnProcessed;
        }

        /// <summary>
        /// Rounds the active time up to whole hours: 5400 seconds is 1.5 hours and shows as "2h",
        /// 3600 shows as "1h", and 0 shows as "0h". A null time returns a bare "0" with no unit.
        /// </summary>
        public string SessionActiveTimeFriendly
        {
            get
            {
                if (this.SessionActiveTimeInSeconds.HasValue)
                {
                    var dt = TimeSpan.FromSeconds(this.SessionActiveTimeInSeconds.Value);
                    return $"{Math.Ceiling(dt.TotalHours)}h";
                }
                return "0";
            }
        }

        /// <summary>
        /// Shares the null fallback of the hour display, but hands the whole TimeSpan to
        /// DateTimeUtilsLocale.GetUserFriendlyTimeSpan for formatting instead of rounding here.
        /// </summary>
        public string SessionActiveTimeFriendlyTooltip
        {
            get
            {
                if (this.SessionActiveTimeInSeconds.HasValue)
                {
                    var dt = TimeSpan.FromSeconds(this.SessionActiveTimeInSeconds.Value);
                    return DateTimeUtilsLocale.GetUserFriendlyTimeSpan(dt);
                }
                return "0";
            }
        }

        /// <summary>
        /// Takes the three version strings from a separate version-info object rather than from
        /// another overview; lastUsedVersionInfo must not be null.
        /// </summary>
        public void AcquireVersionsData(UserLastUsedVersionInfo lastUsedVersionInfo)
        {
            this.RevitVersion = lastUsedVersionInfo.RevitVersion;
            this.DesktopConnectorVersion = lastUsedVersionInfo.DesktopConnectorVersion;
            this.GuardianVersion = lastUsedVersionInfo.GuardianVersion;
        }

        /// <summary>
        /// Assigning SessionActiveTimeInSeconds here also re-notifies both computed session strings
        /// through that property's setter.
        /// </summary>
        public void AcquireSessionData(UserActivityOverview userActivity)
        {
            this.SessionCount = userActivity.SessionCount;
            this.SessionActiveTimeInSeconds = userActivity.SessionActiveTimeInSeconds;
        }

        /// <summary>
        /// A call with no arguments binds to this constructor rather than the all-optional one, so
        /// every field stays null and nothing is notified. Newtonsoft.Json also uses a public
        /// parameterless constructor when deserializing, then fills values through the setters.
        /// </summary>
        public UserActivityOverview()
        { 
        }

        /// <summary>
        /// Assigns each argument through its setter; since every field starts null, only non-null
        /// arguments produce change notifications.
        /// </summary>
        public UserActivityOverview(String username = null, Nullable<Int32> cHAdded = null, Nullable<Int32> cHModified = null, Nullable<Int32> cHDeleted = null, Nullable<Int32> cmdProcessed = null, Nullable<Int32> cmdCancelled = null, Nullable<Int32> warningCount = null, Nullable<Int32> warnProcessed = null, Nullable<Int32> warnCancelled = null, String revitVersion = null, String guardianVersion = null, String desktopConnectorVersion = null, Nullable<Int32> sessionCount = null, Nullable<Int32> sessionActiveTimeInSeconds = null)
        {
            this.Username = username;
            this.CHAdded = cHAdded;
            this.CHModified = cHModified;
            this.CHDeleted = cHDeleted;
            this.CmdProcessed = cmdProcessed;
            this.CmdCancelled = cmdCancelled;
            this.WarningCount = warningCount;
            this.WarnProcessed = warnProcessed;
            this.WarnCancelled = warnCancelled;
            this.RevitVersion = revitVersion;
            this.GuardianVersion = guardianVersion;
            this.DesktopConnectorVersion = desktopConnectorVersion;
            this.SessionCount = sessionCount;
            this.SessionActiveTimeInSeconds = sessionActiveTimeInSeconds;
        }

        /// <summary>
        /// Comparison is ordinal, so a change in letter case alone counts as a new value and is
        /// notified.
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public String Username
        {
            get
            {
                return this._username;
            }

            set
            {
                if (String.Equals(this._username, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        [JsonProperty(PropertyName = "CHAdded")]
        public Nullable<Int32> CHAdded
        {
            get
            {
                return this._cHAdded;
            }

            set
            {
                // Nullable Equals treats two nulls as equal and null as different from 0. Setting
                // 0 over null therefore notifies, while setting null over null returns early.
                if (this._cHAdded.Equals(value))
                {
                    return;
                }

                this._cHAdded = value;
                RaisePropertyChanged(nameof(CHAdded));
            }
        }

        [JsonProperty(PropertyName = "CHModified")]
        public Nullable<Int32> CHModified
        {
            get
            {
                return this._cHModified;
            }

            set
            {
                if (this._cHModified.Equals(value))
                {
                    return;
                }

                this._cHModified = value;
                RaisePropertyChanged(nameof(CHModified));
            }
        }

        [JsonProperty(PropertyName = "CHDeleted")]
        public Nullable<Int32> CHDeleted
        {
            get
            {
                return this._cHDeleted;
            }

            set
            {
                if (this._cHDeleted.Equals(value))
                {
                    return;
                }

                this._cHDeleted = value;
                RaisePropertyChanged(nameof(CHDeleted));
            }
        }

        [JsonProperty(PropertyName = "CmdProcessed")]
        public Nullable<Int32> CmdProcessed
        {
            get
            {
                return this._cmdProcessed;
            }

            set
            {
                if (this._cmdProcessed.Equals(value))
                {
                    return;
                }

                this._cmdProcessed = value;
                RaisePropertyChanged(nameof(CmdProcessed));
            }
        }

        [JsonProperty(PropertyName = "CmdCancelled")]
        public Nullable<Int32> CmdCancelled
        {
            get
            {
                return this._cmdCancelled;
            }

            set
            {
                if (this._cmdCancelled.Equals(value))
                {
                    return;
                }

                this._cmdCancelled = value;
                RaisePropertyChanged(nameof(CmdCancelled));
            }
        }

        [JsonProperty(PropertyName = "WarningCount")]
        public Nullable<Int32> WarningCount
        {
            get
            {
                return this._warningCount;
            }

            set
            {
                if (this._warningCount.Equals(value))
                {
                    return;
                }

                this._warningCount = value;
                RaisePropertyChanged(nameof(WarningCount));
            }
        }

        [JsonProperty(PropertyName = "WarnProcessed")]
        public Nullable<Int32> WarnProcessed
        {
            get
            {
                return this._warnProcessed;
            }

            set
            {
                if (this._warnProcessed.Equals(value))
                {
                    return;
                }

                this._warnProcessed = value;
                RaisePropertyChanged(nameof(WarnProcessed));
            }
        }

        [JsonProperty(PropertyName = "WarnCancelled")]
        public Nullable<Int32> WarnCancelled
        {
            get
            {
                return this._warnCancelled;
            }

            set
            {
                if (this._warnCancelled.Equals(value))
                {
                    return;
                }

                this._warnCancelled = value;
                RaisePropertyChanged(nameof(WarnCancelled));
            }
        }

        /// <summary>
        /// Ordinal string equality also treats null and the empty string as different, so replacing
        /// either with the other raises a notification; the other version strings behave the same
        /// way.
        /// </summary>
        [JsonProperty(PropertyName = "RevitVersion")]
        public String RevitVersion
        {
            get
            {
                return this._revitVersion;
            }

            set
            {
                if (String.Equals(this._revitVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._revitVersion = value;
                RaisePropertyChanged(nameof(RevitVersion));
            }
        }

        [JsonProperty(PropertyName = "GuardianVersion")]
        public String GuardianVersion
        {
            get
            {
                return this._guardianVersion;
            }

            set
            {
                if (String.Equals(this._guardianVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._guardianVersion = value;
                RaisePropertyChanged(nameof(GuardianVersion));
            }
        }

        [JsonProperty(PropertyName = "DesktopConnectorVersion")]
        public String DesktopConnectorVersion
        {
            get
            {
                return this._desktopConnectorVersion;
            }

            set
            {
                if (String.Equals(this._desktopConnectorVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._desktopConnectorVersion = value;
                RaisePropertyChanged(nameof(DesktopConnectorVersion));
            }
        }

        /// <summary>
        /// Same early-return rule as the other counts; no computed property depends on this one, so
        /// only its own name is raised.
        /// </summary>
        [JsonProperty(PropertyName = "SessionCount")]
        public Nullable<Int32> SessionCount
        {
            get
            {
                return this._sessionCount;
            }

            set
            {
                if (this._sessionCount.Equals(value))
                {
                    return;
                }

                this._sessionCount = value;
                RaisePropertyChanged(nameof(SessionCount));
            }
        }

        [JsonProperty(PropertyName = "SessionActiveTimeInSeconds")]
        public Nullable<Int32> SessionActiveTimeInSeconds
        {
            get
            {
                return this._sessionActiveTimeInSeconds;
            }

            set
            {
                if (this._sessionActiveTimeInSeconds.Equals(value))
                {
                    return;
                }

                this._sessionActiveTimeInSeconds = value;
                // Both computed strings have no setters and derive solely from this value, so they
                // must be notified here or bound displays would keep showing the old time.
                RaisePropertyChanged(nameof(SessionActiveTimeFriendly));
                RaisePropertyChanged(nameof(SessionActiveTimeFriendlyTooltip));
                RaisePropertyChanged(nameof(SessionActiveTimeInSeconds));
            }
        }

    }
}
