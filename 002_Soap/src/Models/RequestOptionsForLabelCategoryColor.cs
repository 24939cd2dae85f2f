using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to modify label category color.
    ///Calling service LabelCategoryModify
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForLabelCategoryColor
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForLabelCategoryColor()
        {}
        /// <summary>
        /// Shares the LabelCategoryModify call with the name and description variants. Type is a
        /// string passed through without checks.
        /// </summary>
        public RequestOptionsForLabelCategoryColor(string type = default(string),
                                                   string color = default(string),
                                                   string categoryGuid = default(string),
                                                   string username = default(string)
                                                   )
        {
            this.Type = type;
            this.Color = color;
            this.CategoryGuid = categoryGuid;
            // Color is kept as a plain string, with no format validation.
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
        /// Gets or Sets Color
        /// </summary>
        [JsonProperty(PropertyName = "Color")]
        public string Color { get; set; }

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
