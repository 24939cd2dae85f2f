using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to ending a revit and user session.
    ///Calling service EndRevitAndUserSession
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsEndRevitAndUserSession
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. Both end flags start as null, not
        /// false.
        /// </summary>
        public RequestOptionsEndRevitAndUserSession()
        { }
        /// <summary>
        /// EndUserSession and EndRevitSession are nullable. Null (not sent) differs from false, so
        /// pass false explicitly where a session must stay open.
        /// </summary>
        public RequestOptionsEndRevitAndUserSession(RevitSession revitSession = default(RevitSession),
                                                    UserSession userSession = default(UserSession),
                                                    bool? endUserSession = default(bool?),
                                                    bool? endRevitSession = default(bool?),
                                                    IList<ProjectSession> projectSessions = default(IList<ProjectSession>)
                                                    )
        {
            this.RevitSession = revitSession;
            this.UserSession = userSession;
            // The session objects and flags are set independently. A session object may be
            // supplied while its end flag is null or false.
            this.EndUserSession = endUserSession;
            this.EndRevitSession = endRevitSession;
            // ProjectSessions is kept by reference, not copied. An empty list is sent as an empty
            // array, while null is sent as null.
            this.ProjectSessions = projectSessions;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets RevitSession
        /// </summary>
        [JsonProperty(PropertyName = "RevitSession")]
        public RevitSession RevitSession { get; set; }

        /// <summary>
        /// Gets or Sets UserSession
        /// </summary>
        [JsonProperty(PropertyName = "UserSession")]
        public UserSession UserSession { get; set; }

        /// <summary>
        /// Gets or Sets EndUserSession
        /// </summary>
        [JsonProperty(PropertyName = "EndUserSession")]
        public bool? EndUserSession { get; set; }

        /// <summary>
        /// Gets or Sets EndRevitSession
        /// </summary>
        [JsonProperty(PropertyName = "EndRevitSession")]
        public bool? EndRevitSession { get; set; }

        /// <summary>
        /// Gets or Sets ProjectSessions
        /// </summary>
        [JsonProperty(PropertyName = "ProjectSessions")]
        public IList<ProjectSession> ProjectSessions { get; set; }
        #endregion
    }
}
