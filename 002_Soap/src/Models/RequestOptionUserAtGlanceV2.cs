using Newtonsoft.Json;
using System;


namespace Soap.Models
{
    
    /// <summary>
    /// Request options sent to the service, each mapped to a fixed JSON name. All three values may
    /// stay null, since every parameter of the second constructor defaults to null.
    /// </summary>
    public class RequestOptionUserAtGlanceV2
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionUserAtGlanceV2
        /// class.
        /// </summary>
        public RequestOptionUserAtGlanceV2() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionUserAtGlanceV2
        /// class.
        /// </summary>
        public RequestOptionUserAtGlanceV2(string projectGuid = null, System.DateTime? startDate = null, System.DateTime? endDate = null)
        {
            ProjectGuid = projectGuid;
            StartDate = startDate;
            EndDate = endDate;
        }
        
        /// <summary>
        /// The JSON name is fixed by the attribute, so renaming the property in C# leaves the wire
        /// format unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "StartDate")]
        public System.DateTime? StartDate { get; set; }

        /// <summary>
        /// This is nullable, so a request can omit either end of the date range.
        /// </summary>
        [JsonProperty(PropertyName = "EndDate")]
        public System.DateTime? EndDate { get; set; }

    }
}
