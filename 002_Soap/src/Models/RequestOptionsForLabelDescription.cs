using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to modify label description.
    ///Calling service LabelModify
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForLabelDescription
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForLabelDescription()
        {}
        /// <summary>
        /// Shares the LabelModify call with the color variant. Only the Description field differs.
        /// </summary>
        public RequestOptionsForLabelDescription(string description = default(string),
                                                 string labelGuid = default(string),
                                                 int? categoryId = default(int?),
                                                 string username = default(string)
                                                 )
        {
            this.Description = description;
            this.LabelGuid = labelGuid;
            this.CategoryId = categoryId;
            // Values are stored as given. A null description is sent as null.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets LabelGuid
        /// </summary>
        [JsonProperty(PropertyName = "LabelGuid")]
        public string LabelGuid { get; set; }

        /// <summary>
        /// Gets or Sets CategoryId
        /// </summary>
        [JsonProperty(PropertyName = "CategoryId")]
        public int? CategoryId { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
