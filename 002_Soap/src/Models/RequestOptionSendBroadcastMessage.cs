using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class for SignalRService method SendBroadcastMessage.
    ///Calling services SendBroadcastMessage
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionSendBroadcastMessage
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionSendBroadcastMessage()
        {}
        public RequestOptionSendBroadcastMessage(AuthoredMessage authoredMessage = default(AuthoredMessage),
                                                 IList<BroadcastMessage> broadcastList = default(IList<BroadcastMessage>)
                                                 )
        {
            this.AuthoredMessage = authoredMessage;
            // The authored message and the broadcast list are both kept by reference. Nothing here
            // checks that the list is non-empty.
            this.BroadcastList = broadcastList;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets AuthoredMessage
        /// </summary>
        [JsonProperty(PropertyName = "AuthoredMessage")]
        public AuthoredMessage AuthoredMessage { get; set; }

        /// <summary>
        /// Gets or Sets BroadcastList
        /// </summary>
        [JsonProperty(PropertyName = "BroadcastList")]
        public IList<BroadcastMessage> BroadcastList { get; set; }
        #endregion
    }
}
