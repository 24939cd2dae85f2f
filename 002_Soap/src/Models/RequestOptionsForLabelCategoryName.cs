using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to modify label category name.
    ///Calling service LabelCategoryModify
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForLabelCategoryName
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForLabelCategoryName()
        {}
        /// <summary>
        /// The parameter order here puts categoryGuid before name, unlike the color and description
        /// variants. Check positional calls against it.
        /// </summary>
        public RequestOptionsForLabelCategoryName(string type = default(string),
                                                  string categoryGuid = default(string),
                                                  string name = default(string),
                                                  string username = default(string)
                                                  )
        {
            this.Type = type;
            this.CategoryGuid = categoryGuid;
            this.Name = name;
            // Values are stored as given, and a null name is not rejected.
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
        /// Gets or Sets CategoryGuid
        /// </summary>
        [JsonProperty(PropertyName = "CategoryGuid")]
        public string CategoryGuid { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
