using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to delete a label category.
    ///Calling service DeleteCategory
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForDeleteCategory
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForDeleteCategory()
        { }
        public RequestOptionsForDeleteCategory(string categoryGuid = default(string),
                                               string username = default(string)
                                               )
        {
            this.CategoryGuid = categoryGuid;
            // The category is identified by a GUID string, while label deletion requests use a
            // numeric category id.
            this.Username = username;
        }
        #endregion
        #region Properties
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
