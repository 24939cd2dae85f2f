using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to enabling data access.
    ///Calling service EnableDataAccess
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsEnableDataAccess
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsEnableDataAccess()
        {}
        /// <summary>
        /// The parameter is named userExits, and its field is named "UserExits" on the wire. It is
        /// nullable, so null differs from false.
        /// </summary>
        public RequestOptionsEnableDataAccess(string userName = default(string),
                                              string companyName = default(string),
                                              string dataAccessToken = default(string),
                                              bool? userExits = default(bool?)
                                              )
        {
            this.UserName = userName;
            this.CompanyName = companyName;
            this.DataAccessToken = dataAccessToken;
            // Values are stored as given. The token string is not inspected or altered.
            this.UserExits = userExits;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets CompanyName
        /// </summary>
        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or Sets DataAccessToken
        /// </summary>
        [JsonProperty(PropertyName = "DataAccessToken")]
        public string DataAccessToken { get; set; }

        /// <summary>
        /// Gets or Sets UserExits
        /// </summary>
        [JsonProperty(PropertyName = "UserExits")]
        public bool? UserExits { get; set; }
        #endregion
    }
}
