/*
 * Wraps a project session object and a username into one JSON request body, with the session
 * nested under the ProjectSession key.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsLogProjectSession
    {
        public RequestOptionsLogProjectSession() { }
        /// <summary>
        /// Stores the session reference that is passed in, not a copy of it.
        /// </summary>
        public RequestOptionsLogProjectSession(global::Soap.Models.ProjectSession projectSession = null, string username = null)
        {
            this.ProjectSession = projectSession;
            this.Username = username;
        }
        [JsonProperty(PropertyName = "ProjectSession")]
        public global::Soap.Models.ProjectSession ProjectSession { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
    }
}
