using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Average sync figures for one user. The times are strings, so no numeric or TimeSpan parsing
    /// happens here.
    /// </summary>
    public class UserAverageSyncInfo
    {
        /// <summary>
        /// Initializes a new instance of the UserAverageSyncInfo class.
        /// </summary>
        public UserAverageSyncInfo() { }

        /// <summary>
        /// Initializes a new instance of the UserAverageSyncInfo class.
        /// </summary>
        public UserAverageSyncInfo(string username = null, string avgSyncTime = null, string avgTimeBetweenSync = null)
        {
            Username = username;
            AvgSyncTime = avgSyncTime;
            AvgTimeBetweenSync = avgTimeBetweenSync;
        }
        
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// This is a string. The format is whatever the service sends.
        /// </summary>
        [JsonProperty(PropertyName = "AvgSyncTime")]
        public string AvgSyncTime { get; set; }

        [JsonProperty(PropertyName = "AvgTimeBetweenSync")]
        public string AvgTimeBetweenSync { get; set; }

    }
}
