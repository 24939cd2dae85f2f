using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to delete a sync intent.
    ///Calling service DeleteSyncIntent
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsDeleteSyncIntent
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsDeleteSyncIntent()
        {}
        public RequestOptionsDeleteSyncIntent(SyncIntentIdentity syncIdentity = default(SyncIntentIdentity),
                                              int? statusToRelay = default(int?)
                                              )
        {
            this.SyncIdentity = syncIdentity;
            // StatusToRelay is nullable, so leaving it out sends null, which differs from status
            // 0.
            this.StatusToRelay = statusToRelay;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets SyncIdentity
        /// </summary>
        [JsonProperty(PropertyName = "SyncIdentity")]
        public SyncIntentIdentity SyncIdentity { get; set; }

        /// <summary>
        /// Gets or Sets StatusToRelay
        /// </summary>
        [JsonProperty(PropertyName = "StatusToRelay")]
        public int? StatusToRelay { get; set; }
        #endregion
    }
}
