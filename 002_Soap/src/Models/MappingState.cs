using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Every field is nullable, so values the backend leaves out stay null instead of becoming 0 or
    /// false. The JSON names are pinned by attributes, so renaming a property keeps the wire
    /// format.
    /// </summary>
    public class MappingState
    {
        public MappingState()
        {
        }

        /// <summary>
        /// All arguments default to null. DestPI is stored by reference, not copied.
        /// </summary>
        public MappingState(int? eDbMId = default, bool? oTM = default, PropertyIdentity destPI = default, bool? reNm = default, bool? isExtgNUnched = default)
        {
            EDbMId = eDbMId;
            OTM = oTM;
            DestPI = destPI;
            ReNm = reNm;
            IsExtgNUnched = isExtgNUnched;
        }

        /// <summary>
        /// Gets or sets the EDbMId.
        /// </summary>
        [JsonProperty(PropertyName = "EDbMId")]
        public int? EDbMId { get; set; }

        /// <summary>
        /// Gets or sets the OTM.
        /// </summary>
        [JsonProperty(PropertyName = "OTM")]
        public bool? OTM { get; set; }

        /// <summary>
        /// Gets or sets the DestPI.
        /// </summary>
        [JsonProperty(PropertyName = "DestPI")]
        public PropertyIdentity DestPI { get; set; }

        /// <summary>
        /// Gets or sets the ReNm.
        /// </summary>
        [JsonProperty(PropertyName = "ReNm")]
        public bool? ReNm { get; set; }

        /// <summary>
        /// Gets or sets the IsExtgNUnched.
        /// </summary>
        [JsonProperty(PropertyName = "IsExtgNUnched")]
        public bool? IsExtgNUnched { get; set; }
    }
}
