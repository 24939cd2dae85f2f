using System;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class for SignalRService method SeenBroadcastMessage.
    ///Calling SignalRService service SeenBroadcastMessage.
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionSeenMessage
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionSeenMessage()
        {}
        /// <summary>
        /// TargetType is a nullable int, and ExpiryUTC is a nullable DateTime that defaults to null
        /// rather than DateTime.MinValue.
        /// </summary>
        public RequestOptionSeenMessage(string broadcastMessageGuid = default(string),
                                        string targetGuid = default(string),
                                        int? targetType = default(int?),
                                        string username = default(string),
                                        DateTime? expiryUTC = default(DateTime?)
                                        )
        {
            this.BroadcastMessageGuid = broadcastMessageGuid;
            this.TargetGuid = targetGuid;
            this.TargetType = targetType;
            this.Username = username;
            // ExpiryUTC is stored as passed and is not converted to UTC here. The caller must
            // supply a UTC value to match the name.
            this.ExpiryUTC = expiryUTC;
        }
        #endregion
        #region [-Properties-]
        /// <summary>
        /// Gets or Sets BroadcastMessageGuid
        /// </summary>
        [JsonProperty(PropertyName = "BroadcastMessageGuid")]
        public string BroadcastMessageGuid { get; set; }

        /// <summary>
        /// Gets or Sets TargetGuid
        /// </summary>
        [JsonProperty(PropertyName = "TargetGuid")]
        public string TargetGuid { get; set; }

        /// <summary>
        /// Gets or Sets TargetType
        /// </summary>
        [JsonProperty(PropertyName = "TargetType")]
        public int? TargetType { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or Sets ExpiryUTC
        /// </summary>
        [JsonProperty(PropertyName = "ExpiryUTC")]
        public DateTime? ExpiryUTC { get; set; }
        #endregion
    }
}
