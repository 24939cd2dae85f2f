using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to modify label color.
    ///Calling service LabelModify
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForLabelColor
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForLabelColor()
        {}
        /// <summary>
        /// Labels are addressed by a GUID string plus a nullable numeric category id. Omitting the
        /// id sends null.
        /// </summary>
        public RequestOptionsForLabelColor(string color = default(string),
                                           string labelGuid = default(string),
                                           int? categoryId = default(int?),
                                           string username = default(string)
                                           )
        {
            this.Color = color;
            this.LabelGuid = labelGuid;
            this.CategoryId = categoryId;
            // Color is a plain string and is not format-checked here.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Color
        /// </summary>
        [JsonProperty(PropertyName = "Color")]
        public string Color { get; set; }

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
