/*
 * Carries one change request for cloud properties as a Json.NET-mapped object: the added or edited
 * property details, the Guids to delete and per-change records, plus a token, a workspace Guid and
 * a caption. The class only stores what it is given. It does not check that a Guid listed for
 * deletion is absent from the added or edited list, or that any list is non-null.
 */
namespace Soap.Models
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

    public class CloudPropertyChangeDataV2
    {
        public CloudPropertyChangeDataV2() { }

        /// <summary>
        /// Every argument is optional and lands unchanged in its property, so list arguments keep
        /// the caller's reference and omitted ones stay null.
        /// </summary>
        public CloudPropertyChangeDataV2(string dataAccessToken = null, string workspaceGuid = null, string changeCaption = null, IList<Soap.Models.AddOrEditCloudPropertyDetail> addedOrModifiedCloudProperties = null, IList<string> deletedCloudPropertyGuids = null, bool? isForGuardianProcessing = null, IList<Soap.Models.CloudPropertyChangeRecordV2> changeRecords = null)
        {
            this.DataAccessToken = dataAccessToken;
            this.WorkspaceGuid = workspaceGuid;
            this.ChangeCaption = changeCaption;
            this.AddedOrModifiedCloudProperties = addedOrModifiedCloudProperties;
            this.DeletedCloudPropertyGuids = deletedCloudPropertyGuids;
            this.IsForGuardianProcessing = isForGuardianProcessing;
            this.ChangeRecords = changeRecords;
        }

        [JsonProperty(PropertyName = "DataAccessToken")]
        public string DataAccessToken { get; set; }

        /// <summary>
        /// workspaceId
        /// </summary>
        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        /// <summary>
        /// 8.18: rename 'description' to 'ChangeCaption'
        /// </summary>
        [JsonProperty(PropertyName = "ChangeCaption")]
        public string ChangeCaption { get; set; }

        [JsonProperty(PropertyName = "AddedOrModifiedCloudProperties")]
        public IList<AddOrEditCloudPropertyDetail> AddedOrModifiedCloudProperties { get; set; }

        [JsonProperty(PropertyName = "DeletedCloudPropertyGuids")]
        public IList<string> DeletedCloudPropertyGuids { get; set; }

        /// <summary>
        /// IsForGuardianProcessing is bool?, so it holds one of three states: true, false, or null
        /// when it was never set.
        /// </summary>
        [JsonProperty(PropertyName = "IsForGuardianProcessing")]
        public bool? IsForGuardianProcessing { get; set; }

        [JsonProperty(PropertyName = "ChangeRecords")]
        public IList<CloudPropertyChangeRecordV2> ChangeRecords { get; set; }
    }
}
