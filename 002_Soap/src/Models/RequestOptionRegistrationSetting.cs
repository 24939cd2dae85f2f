using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to registration settings.
    ///Calling service SaveRegistrationSettings
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionRegistrationSetting
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionRegistrationSetting()
        {}
        public RequestOptionRegistrationSetting(string userName = default(string),
                                                RegistrationSettings setting = default(RegistrationSettings)
                                                )
        {
            this.UserName = userName;
            // Setting is stored by reference. Later edits to that object before sending appear in
            // the request.
            this.Setting = setting;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets Setting
        /// </summary>
        [JsonProperty(PropertyName = "Setting")]
        public RegistrationSettings Setting { get; set; }
        #endregion
    }
}
