/*
 * Holds the outcome of a save as two lists of integer values, one for updated and one for added
 * entries, plus a list of AddOrUpdatedProjectConfigsDetail objects. The constructor stores the
 * list references it is given, so later changes made through those lists show through this object.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    public class SaveMasterPostableCommandsSummary
    {
        /// <summary>
        /// Initializes a new instance of the SaveMasterPostableCommandsSummary
        /// class.
        /// </summary>
        public SaveMasterPostableCommandsSummary() { }

        /// <summary>
        /// Initializes a new instance of the SaveMasterPostableCommandsSummary
        /// class.
        /// </summary>
        public SaveMasterPostableCommandsSummary(IList<int?> masterPostableCommandsUpdated = null, IList<int?> masterPostableCommandsAdded = null, IList<AddOrUpdatedProjectConfigsDetail> addOrUpdatedProjectConfigsDetails = null)
        {
            MasterPostableCommandsUpdated = masterPostableCommandsUpdated;
            MasterPostableCommandsAdded = masterPostableCommandsAdded;
            AddOrUpdatedProjectConfigsDetails = addOrUpdatedProjectConfigsDetails;
        }
        
        /// <summary>
        /// Elements are int?, so a list can hold null entries as well as numbers, and a null list
        /// stays distinct from an empty one after deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "MasterPostableCommandsUpdated")]
        public IList<int?> MasterPostableCommandsUpdated { get; set; }

        [JsonProperty(PropertyName = "MasterPostableCommandsAdded")]
        public IList<int?> MasterPostableCommandsAdded { get; set; }

        [JsonProperty(PropertyName = "AddOrUpdatedProjectConfigsDetails")]
        public IList<AddOrUpdatedProjectConfigsDetail> AddOrUpdatedProjectConfigsDetails { get; set; }

    }
}
