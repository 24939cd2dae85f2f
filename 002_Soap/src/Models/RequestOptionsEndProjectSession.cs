using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to ending a project session.
    ///Calling service EndProjectSession
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsEndProjectSession
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsEndProjectSession()
        { }
        /// <summary>
        /// The session GUID and the full ProjectSession object are set independently. The
        /// constructor does not check that they refer to the same session.
        /// </summary>
        public RequestOptionsEndProjectSession(string projectSessionGuid = default(string),
                                               string username = default(string),
                                               ProjectSession projectSession = default(ProjectSession)
                                               )
        {
            this.ProjectSessionGuid = projectSessionGuid;
            this.Username = username;
            // ProjectSession is stored by reference and serialized with its state at send time.
            this.ProjectSession = projectSession;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectSessionGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or Sets ProjectSession
        /// </summary>
        [JsonProperty(PropertyName = "ProjectSession")]
        public ProjectSession ProjectSession { get; set; }
        #endregion
    }
}
