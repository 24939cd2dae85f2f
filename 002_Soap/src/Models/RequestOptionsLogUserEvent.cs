/*
 * Describes one user event to be logged: a numeric category, a caption, a user, a timestamp, an
 * extra JSON payload carried as text, and a flag, all mapped to fixed JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsLogUserEvent
    {
        public RequestOptionsLogUserEvent() { }
        public RequestOptionsLogUserEvent(Nullable<int> eventCategory = null, string eventCaption = null, string userName = null, Nullable<DateTime> eventDateUtc = null, string categorySpecificInfoJson = null, Nullable<bool> isInstantlyNotify = null)
        {
            this.EventCategory = eventCategory;
            this.EventCaption = eventCaption;
            this.UserName = userName;
            this.EventDateUtc = eventDateUtc;
            this.CategorySpecificInfoJson = categorySpecificInfoJson;
            this.IsInstantlyNotify = isInstantlyNotify;
        }
        /// <summary>
        /// A bare nullable int; this class defines no set of valid categories.
        /// </summary>
        [JsonProperty(PropertyName = "EventCategory")]
        public Nullable<int> EventCategory { get; set; }

        [JsonProperty(PropertyName = "EventCaption")]
        public string EventCaption { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "EventDateUtc")]
        public Nullable<DateTime> EventDateUtc { get; set; }

        /// <summary>
        /// Holds JSON as a string, so it is serialized as an escaped string value inside the outer
        /// object rather than as a nested object.
        /// </summary>
        [JsonProperty(PropertyName = "CategorySpecificInfoJson")]
        public string CategorySpecificInfoJson { get; set; }

        [JsonProperty(PropertyName = "IsInstantlyNotify")]
        public Nullable<bool> IsInstantlyNotify { get; set; }
    }
}
