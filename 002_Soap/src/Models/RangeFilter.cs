/*
 * Describes a range condition on one member path, with lower and upper bounds carried as strings
 * and a nullable IsValueFilter flag, serialized under matching JSON keys.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RangeFilter
    {
        [JsonProperty(PropertyName = "MemberPath")]
        public string MemberPath { get; set; }
        /// <summary>
        /// Both bounds are strings, so this class neither parses them nor checks that FromRange is
        /// not above ToRange; either may be null.
        /// </summary>
        [JsonProperty(PropertyName = "FromRange")]
        public string FromRange { get; set; }
        [JsonProperty(PropertyName = "ToRange")]
        public string ToRange { get; set; }
        [JsonProperty(PropertyName = "IsValueFilter")]
        public bool? IsValueFilter { get; set; }


        public RangeFilter() { }
        public RangeFilter(string memberPath = null,string fromRange = null,string toRange = null,bool? isValueFilter = null)
        {
            MemberPath = memberPath;
            FromRange = fromRange;
            ToRange = toRange;
            IsValueFilter = isValueFilter;
        }
    }
}
