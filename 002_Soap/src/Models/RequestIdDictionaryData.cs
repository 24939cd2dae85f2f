/*
 * Pairs a project cookie string with a list of IdDictionaryDTO entries, written and read by
 * Newtonsoft.Json under the keys ProjectCookie and IdDictionaryEntryList; both default to null in
 * either constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestIdDictionaryData
    {
        [JsonProperty(PropertyName = "ProjectCookie")]
        public string ProjectCookie { get; set; }
        [JsonProperty(PropertyName = "IdDictionaryEntryList")]
        public IList<IdDictionaryDTO> IdDictionaryEntryList { get; set; }


        public RequestIdDictionaryData() { }
        public RequestIdDictionaryData(string projectCookie = null, IList<IdDictionaryDTO> idDictionaryEntryList = null)
        {
            ProjectCookie = projectCookie;
            IdDictionaryEntryList = idDictionaryEntryList;
        }
    }
}
