/*
 * Stores a nullable start and end time serialized to JSON by name, plus unserialized local-time
 * views computed on each read.
 */
using System;
using Newtonsoft.Json;
using Soap.Utils;

namespace Soap.Models {
    [Serializable]
    public class ProjectSessionInactiveSlot {

        #region Properties
        /// <summary>
        /// A null time stays null; otherwise the stored value goes through ConvertToLocalTime each
        /// time the property is read.
        /// </summary>
        [JsonIgnore] public DateTime? StartTimeLocal => StartTime == null ? (DateTime?) null : StartTime.Value.ConvertToLocalTime();
        [JsonIgnore] public DateTime? EndTimeLocal => EndTime == null ?(DateTime?) null : EndTime.Value.ConvertToLocalTime();
        
        [JsonProperty(PropertyName = "StartTime")]
        public DateTime? StartTime { get; set; }
        [JsonProperty(PropertyName = "EndTime")]
        public DateTime? EndTime { get; set; }
        #endregion
        #region Constructors
        public ProjectSessionInactiveSlot() { }

        /// <summary>
        /// A call with no arguments picks the parameterless constructor instead.
        /// </summary>
        public ProjectSessionInactiveSlot(DateTime? startTime = null, DateTime? endTime = null) {
            StartTime = startTime;
            EndTime = endTime;
        }
        
        #endregion
    }
}
