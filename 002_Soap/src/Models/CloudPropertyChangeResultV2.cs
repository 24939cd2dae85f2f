/*
 * Reports the outcome of a cloud property change as three lists: the properties affected, the
 * changesets that succeeded and the failure details. One result can therefore report successes and
 * failures together.
 */
namespace Soap.Models
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

    public class CloudPropertyChangeResultV2
    {
        public CloudPropertyChangeResultV2() { }

        public CloudPropertyChangeResultV2(System.Collections.Generic.IList<Soap.Models.CloudProperty> affectedCloudPropertieskBackingField = null, System.Collections.Generic.IList<Soap.Models.CloudPropertyChangesetV2> cloudPropertyChangesetsSuccesskBackingField = null, System.Collections.Generic.IList<Soap.Models.CloudPropertyChangeFailureInfo> failedPropertyInfokBackingField = null)
        {
            this.AffectedCloudPropertieskBackingField = affectedCloudPropertieskBackingField;
            this.CloudPropertyChangesetsSuccesskBackingField = cloudPropertyChangesetsSuccesskBackingField;
            this.FailedPropertyInfokBackingField = failedPropertyInfokBackingField;
        }

        /// <summary>
        /// Each JSON key here uses the angle-bracket k__BackingField form rather than the plain
        /// property name, so the sender must use exactly these keys. A payload with a plain
        /// AffectedCloudProperties key would leave this list null.
        /// </summary>
        [JsonProperty(PropertyName = "<AffectedCloudProperties>k__BackingField")]
        public IList<CloudProperty> AffectedCloudPropertieskBackingField { get; set; }

        /// <summary>
        /// support cloud udpate regardless of failure scenario
        /// </summary>
        [JsonProperty(PropertyName = "<CloudPropertyChangesets_success>k__BackingField")]
        public IList<CloudPropertyChangesetV2> CloudPropertyChangesetsSuccesskBackingField { get; set; }

        [JsonProperty(PropertyName = "<FailedPropertyInfo>k__BackingField")]
        public IList<CloudPropertyChangeFailureInfo> FailedPropertyInfokBackingField { get; set; }
    }


}
