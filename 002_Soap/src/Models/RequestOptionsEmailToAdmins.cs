using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass information during EmailToAdmins call
    ///Calling service EmailToAdmins
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsEmailToAdmins
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsEmailToAdmins()
        {}
        public RequestOptionsEmailToAdmins(IList<AdminEmailInfo> adminEmails = default(IList<AdminEmailInfo>),
                                           string messagingToken = default(string)
                                           )
        {
            this.AdminEmails = adminEmails;
            // The admin list is kept by reference. The token is passed through unchanged, and
            // neither value is checked for null.
            this.MessagingToken = messagingToken;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets AdminEmails
        /// </summary>
        [JsonProperty(PropertyName = "AdminEmails")]
        public IList<AdminEmailInfo> AdminEmails { get; set; }

        /// <summary>
        /// Gets or Sets MessagingToken
        /// </summary>
        [JsonProperty(PropertyName = "MessagingToken")]
        public string MessagingToken { get; set; }
        #endregion
    }
}
