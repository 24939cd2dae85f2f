/*
 * Defines observable, serializable state for sync reporting. SyncActivity stores who ran a sync,
 * on which machine, its start and finish times and a compact flag. Each setter raises change
 * notifications through NotifyPropertyBase only when it stores a different value. Local-time views
 * are computed from the stored times on every read. HasJustFinished compares the finish time with
 * LocalClock's adjusted clock. SyncedCloudPropertyState is a plain container for synced
 * properties, deleted mapping details and element ids.
 */
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.Models {

    public class SyncActivity : NotifyPropertyBase {
        private string username;
        private string pCName;

        [JsonIgnore]
        public DateTime? StartTimeLocal {
            get { return this.StartTime?.ConvertToLocalTime(); }
        }

        [JsonIgnore]
        public DateTime? FinishTimeLocal {
            get { return this.FinishTime?.ConvertToLocalTime(); }
        }

        /// <summary>
        /// True only while FinishTime is less than five seconds behind the adjusted clock. A finish
        /// at 10:00:00 checked at 10:00:03 gives 10:00:05 &gt; 10:00:03, so the result is true.
        /// Checked at 10:00:05 or later, the result is false. A null FinishTime is always false.
        /// </summary>
        public bool HasJustFinished() {
            if (this.FinishTime != null) {
                TimeSpan bufferInSeconds = TimeSpan.FromSeconds(5);

                // Check if finish time plus buffer times is later than current time
                DateTime? now = this.FinishTime + bufferInSeconds;

                DateTime nowFinishTime = Soap.Utils.LocalClock.Instance.GetAdjustedUtcNow();

                if (now > nowFinishTime) {
                    return true;
                }
            }

            return false;
        }

        [JsonProperty(PropertyName = nameof(Username))]
        public string Username {
            get => this.username;
            set {
                // The static string.Equals is an ordinal comparison that treats two nulls as
                // equal, so re-assigning the same value returns before any notification.
                if (string.Equals(this.username, value))
                    return;

                this.username = value;
                this.OnPropertyChanged(() => this.Username);
            }
        }

        [JsonProperty(PropertyName = nameof(PCName))]
        public string PCName {
            get => this.pCName;
            set {
                if (string.Equals(this.pCName, value))
                    return;

                this.pCName = value;
                this.OnPropertyChanged(() => this.PCName);
            }
        }

        private DateTime? startTime;
        [JsonProperty(PropertyName = nameof(StartTime))]
        public DateTime? StartTime {
            get => this.startTime;
            set {
                if (this.startTime == value)
                    return;

                this.startTime = value;
                // The derived StartTimeLocal is notified as well, because it is computed from this
                // field and has no setter of its own to announce the change.
                this.OnPropertyChanged(() => this.StartTimeLocal);
                this.OnPropertyChanged(() => this.StartTime);
            }
        }

        private DateTime? finishTime;
        [JsonProperty(PropertyName = nameof(FinishTime))]
        public DateTime? FinishTime {
            get => this.finishTime;
            set {
                if (this.finishTime == value)
                    return;

                this.finishTime = value;
                // As with StartTime, the computed local view is notified before the stored value.
                this.OnPropertyChanged(() => this.FinishTimeLocal);
                this.OnPropertyChanged(() => this.FinishTime);
            }
        }

        private bool? compact;
        [JsonProperty(PropertyName = nameof(Compact))]
        public bool? Compact {
            get => this.compact;
            set {
                if (this.compact == value)
                    return;

                this.compact = value;
                this.OnPropertyChanged(() => this.Compact);
            }
        }

        public SyncActivity() {
        }

        public SyncActivity(string username = null, string pCName = null, DateTime? startTime = null, DateTime? finishTime = null, bool? compact = null) {
            // Assigns through the setters, so every argument that differs from the null default
            // raises its change notifications.
            this.Username = username;
            this.PCName = pCName;
            this.StartTime = startTime;
            this.FinishTime = finishTime;
            this.Compact = compact;
        }
    }

    public class SyncedCloudPropertyState {
        [JsonProperty(PropertyName = nameof(SyncedPropertyList))]
        public System.Collections.Generic.IList<CloudProperty> SyncedPropertyList { get; set; }
        [JsonProperty(PropertyName = nameof(DeletedPropertyMappingDetails))]
        public System.Collections.Generic.IList<DeletedPropertyMappingDetails> DeletedPropertyMappingDetails { get; set; }
        public System.Collections.Generic.List<ElementId> ElementWithCleanedUpCookies { get; set; }

        public SyncedCloudPropertyState() {
        }

        /// <summary>
        /// Leaves ElementWithCleanedUpCookies null, and the parameterless constructor leaves all
        /// three lists null.
        /// </summary>
        public SyncedCloudPropertyState(System.Collections.Generic.IList<CloudProperty> syncedPropertyList = null, System.Collections.Generic.IList<DeletedPropertyMappingDetails> deletedPropertyMappingDetails = null) {
            this.SyncedPropertyList = syncedPropertyList;
            this.DeletedPropertyMappingDetails = deletedPropertyMappingDetails;
        }
    }
}
