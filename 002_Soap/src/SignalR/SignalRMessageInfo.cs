using System;
using Newtonsoft.Json.Linq;
using Soap.Models;

namespace Soap.SignalR
{
    /// <summary>
    /// One message pushed by the SignalR hub: a numeric message type and its payload, which
    /// arrives as a JObject and is read into the type the message type names.
    /// </summary>
    public class SignalRMessageInfo
    {
        /// <summary>
        /// 102: a project session.
        /// </summary>
        public const int ProjectSessionMessageType = 102;

        public int MessageType { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// The type the payload is read into; for a payload that is already typed, its own type.
        /// Null for an unknown message type with a JSON payload.
        /// </summary>
        public Type GetMessageType()
        {
            switch (MessageType)
            {
                case ProjectSessionMessageType:
                    return typeof(ProjectSession);
                case SignalRMessageType.ActivityFeed:
                    return typeof(ActivityFeed);
                default:
                    return Data is JToken || Data == null ? null : Data.GetType();
            }
        }
    }
}
