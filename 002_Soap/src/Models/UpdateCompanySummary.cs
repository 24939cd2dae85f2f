/*
 * Summarizes an update as four lists of nullable integers, for mapping info and projet info
 * updated and added, plus one nullable integer for workspace info. Every value is nullable, so a
 * field missing from the JSON stays null instead of becoming zero or an empty list.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    public class UpdateCompanySummary
    {
        /// <summary>
        /// Initializes a new instance of the UpdateCompanySummary class.
        /// </summary>
        public UpdateCompanySummary() { }

        /// <summary>
        /// Initializes a new instance of the UpdateCompanySummary class.
        /// </summary>
        public UpdateCompanySummary(IList<int?> mappingInfoUpdated = null, IList<int?> mappingInfoAdded = null, IList<int?> projetInfoUpdated = null, IList<int?> projetInfoAdded = null, int? workspaceInfoUpdated = null)
        {
            MappingInfoUpdated = mappingInfoUpdated;
            MappingInfoAdded = mappingInfoAdded;
            ProjetInfoUpdated = projetInfoUpdated;
            ProjetInfoAdded = projetInfoAdded;
            WorkspaceInfoUpdated = workspaceInfoUpdated;
        }
        
        [JsonProperty(PropertyName = "MappingInfoUpdated")]
        public IList<int?> MappingInfoUpdated { get; set; }

        [JsonProperty(PropertyName = "MappingInfoAdded")]
        public IList<int?> MappingInfoAdded { get; set; }

        /// <summary>
        /// The JSON key uses the same Projet spelling as the property, so a rename must either
        /// change both or keep the old key in the attribute.
        /// </summary>
        [JsonProperty(PropertyName = "ProjetInfoUpdated")]
        public IList<int?> ProjetInfoUpdated { get; set; }

        [JsonProperty(PropertyName = "ProjetInfoAdded")]
        public IList<int?> ProjetInfoAdded { get; set; }

        /// <summary>
        /// Unlike the four members above, this is a single count and not a list.
        /// </summary>
        [JsonProperty(PropertyName = "WorkspaceInfoUpdated")]
        public int? WorkspaceInfoUpdated { get; set; }

    }
}
