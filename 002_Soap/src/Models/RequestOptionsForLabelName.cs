namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request body for a label-name call. Every member is optional and left null by the
    /// parameterless constructor, which the JSON deserializer can use.
    /// </summary>
    public class RequestOptionsForLabelName
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsForLabelName class.
        /// </summary>
        public RequestOptionsForLabelName()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsForLabelName class.
        /// </summary>
        public RequestOptionsForLabelName(string name = null, string labelGuid = null, int? categoryId = null, string username = null)
        {
            Name = name;
            LabelGuid = labelGuid;
            CategoryId = categoryId;
            Username = username;
        }

        /// <summary>
        /// The JSON names are set explicitly, so renaming a C# property does not change the wire
        /// format the service expects.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "LabelGuid")]
        public string LabelGuid { get; set; }

        [JsonProperty(PropertyName = "CategoryId")]
        public int? CategoryId { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
    }
}
