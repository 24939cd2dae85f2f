using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    /// <summary>
    /// Filter on one tag, by guid or name, against a list of values.
    /// </summary>
    public class TagFilter
    {
        /// <summary>
        /// Initializes a new instance of the TagFilter class.
        /// </summary>
        public TagFilter() { }

        /// <summary>
        /// Initializes a new instance of the TagFilter class.
        /// </summary>
        public TagFilter(string tagGuid = null, string tagName = null, IList<string> tagValues = null)
        {
            TagGuid = tagGuid;
            TagName = tagName;
            TagValues = tagValues;
        }
        
        [JsonProperty(PropertyName = "TagGuid")]
        public string TagGuid { get; set; }

        [JsonProperty(PropertyName = "TagName")]
        public string TagName { get; set; }

        /// <summary>
        /// This may be null or empty. How each case filters is left to the service.
        /// </summary>
        [JsonProperty(PropertyName = "TagValues")]
        public IList<string> TagValues { get; set; }

    }
}
