/*
 * Pairs the Guid of a deleted cloud property with an effective mapping destination Guid, both
 * strings under same-named JSON keys. The constructor accepts either as null and stores both
 * unchanged.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class DeletedPropertyMappingDetails
    {
        public DeletedPropertyMappingDetails() { }
        
        public DeletedPropertyMappingDetails(string cloudPropertyGuid = null, string effectiveMappingDestinationGuid = null)
        {
            this.CloudPropertyGuid = cloudPropertyGuid;
            this.EffectiveMappingDestinationGuid = effectiveMappingDestinationGuid;
        }


        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }

        [JsonProperty(PropertyName = "EffectiveMappingDestinationGuid")]
        public string EffectiveMappingDestinationGuid { get; set; }
    }
}
