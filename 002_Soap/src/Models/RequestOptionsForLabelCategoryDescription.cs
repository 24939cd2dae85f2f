using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to modify label category description.
    ///Calling service LabelCategoryModify
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForLabelCategoryDescription
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForLabelCategoryDescription()
        {}
        /// <summary>
        /// One of three request shapes for LabelCategoryModify. Only Description differs from the
        /// color and name variants, and Type is passed as given.
        /// </summary>
        public RequestOptionsForLabelCategoryDescription(string type = default(string),
                                                         string description = default(string),
                                                         string categoryGuid = default(string),
                                                         string username = default(string)
                                                         )
        {
            this.Type = type;
            this.Description = description;
            this.CategoryGuid = categoryGuid;
            // Values are stored as given. A null description is not replaced with an empty string.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets CategoryGuid
        /// </summary>
        [JsonProperty(PropertyName = "CategoryGuid")]
        public string CategoryGuid { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
