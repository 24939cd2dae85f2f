using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Sort instruction made of a member path and a direction.
    /// </summary>
    public class SortDirection
    {
        /// <summary>
        /// Initializes a new instance of the SortDirection class.
        /// </summary>
        public SortDirection() { }

        /// <summary>
        /// Initializes a new instance of the SortDirection class.
        /// </summary>
        public SortDirection(string memberPath = null, bool? isAscending = null)
        {
            MemberPath = memberPath;
            IsAscending = isAscending;
        }
        
        [JsonProperty(PropertyName = "MemberPath")]
        public string MemberPath { get; set; }

        /// <summary>
        /// This is nullable, so the direction is unspecified when it is not set.
        /// </summary>
        [JsonProperty(PropertyName = "IsAscending")]
        public bool? IsAscending { get; set; }

    }
}
