/*
 * Holds a tag's identifier, its name and a list of string values as a data object mapped to JSON,
 * with one constructor that leaves these empty and one whose optional arguments fill all three.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    [System.Serializable]
    public class ProjectTag
    {
        public ProjectTag()
        {
        }

        public ProjectTag(
            string tagGuid = null,
            string tagName = null,
            System.Collections.Generic.IList<string> values = null
        )
        {
            this.TagGuid = tagGuid;
            this.TagName = tagName;
            // The caller's list is kept by reference, so later changes to that list show through
            // Values.
            this.Values = values;
        }

        [JsonProperty(PropertyName = "TagGuid")]
        public string TagGuid
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "TagName")]
        public string TagName
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "Values")]
        public System.Collections.Generic.IList<string> Values
        {
            get;
            set;
        }

    }
}
