using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass admin change information during HasAdminChanges service call
    ///Calling service HasAdminChanges
    ///Corresponding controller method to call
    /// </summary>
    public partial class RequestOptionsAdminChanges
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. All three values start as null.
        /// </summary>
        public RequestOptionsAdminChanges()
        {}
        public RequestOptionsAdminChanges(IList<TupleStringString> updatedEmailAddressOldNewList = default(IList<TupleStringString>),
                                          IList<string> removedAdminEmailList = default(IList<string>),
                                          string adminChangesToken = default(string)
                                          )
        {
            // This property is serialized under "UpdatedEmailAddress_OldNewList", with an
            // underscore the C# name lacks. Change the attribute only together with the service
            // contract.
            this.UpdatedEmailAddressOldNewList = updatedEmailAddressOldNewList;
            this.RemovedAdminEmailList = removedAdminEmailList;
            // Lists are stored by reference. The token is passed through unchanged.
            this.AdminChangesToken = adminChangesToken;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets UpdatedEmailAddressOldNewList
        /// </summary>
        [JsonProperty(PropertyName = "UpdatedEmailAddress_OldNewList")]
        public IList<TupleStringString> UpdatedEmailAddressOldNewList { get; set; }

        /// <summary>
        /// Gets or Sets RemovedAdminEmailList
        /// </summary>
        [JsonProperty(PropertyName = "RemovedAdminEmailList")]
        public IList<string> RemovedAdminEmailList { get; set; }

        /// <summary>
        /// Gets or Sets AdminChangesToken
        /// </summary>
        [JsonProperty(PropertyName = "AdminChangesToken")]
        public string AdminChangesToken { get; set; }
        #endregion
    }
}
