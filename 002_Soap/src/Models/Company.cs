/*
 * Pairs a company Guid with a nullable active flag for Json.NET; a null IsActive means the flag
 * was not supplied, which is not the same as false.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class Company
    {
        public Company() { }

        public Company(string companyGuid = null, bool? isActive = null) {
            this.CompanyGuid = companyGuid;
            this.IsActive = isActive;
        }

        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }

        [JsonProperty(PropertyName = "IsActive")]
        public bool? IsActive { get; set; }
    }
}
