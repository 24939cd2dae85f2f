using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class ChangesetV2
    {
        [JsonProperty(PropertyName = "AddedElementCount")]
        public int AddedElementCount { get; set; }

        [JsonProperty(PropertyName = "ChangeDate")]
        public DateTime ChangeDate { get; set; }

        [JsonProperty(PropertyName = "ChangeRecords")]
        public List<ChangeRecordV2> ChangeRecords { get; set; }

        [JsonProperty(PropertyName = "ChangesetCustomGuid")]
        public string ChangesetCustomGuid { get; set; }

        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        [JsonProperty(PropertyName = "DeletedElementCount")]
        public int DeletedElementCount { get; set; }

        [JsonProperty(PropertyName = "EntityDBProjectGuid")]
        public string EntityDBProjectGuid { get; set; }

        [JsonProperty(PropertyName = "FileModifiedDateUtc")]
        public DateTime? FileModifiedDateUtc { get; set; }

        [JsonProperty(PropertyName = "FilePath")]
        public string FilePath { get; set; }

        [JsonProperty(PropertyName = "FileSizeInBytes")]
        public long? FileSizeInBytes { get; set; }

        [JsonProperty(PropertyName = "IsAssimilationDone")]
        public bool IsAssimilationDone { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty(PropertyName = "IsMonitoredTransaction")]
        public bool IsMonitoredTransaction { get; set; }

        [JsonProperty(PropertyName = "IsSavedLocally")]
        public bool IsSavedLocally { get; set; }

        [JsonProperty(PropertyName = "IsSavedToCloud")]
        public bool IsSavedToCloud { get; set; }

        [JsonProperty(PropertyName = "IsTriggeredWhileGuardianProcessingIsOn")]
        public bool IsTriggeredWhileGuardianProcessingIsOn { get; set; }

        [JsonProperty(PropertyName = "IsUndone")]
        public bool IsUndone { get; set; }

        [JsonProperty(PropertyName = "IsWorksharedValue")]
        public bool? IsWorksharedValue { get; set; }

        [JsonProperty(PropertyName = "LocalFilPath")]
        public string LocalFilPath { get; set; }

        [JsonProperty(PropertyName = "ModifiedElementCount")]
        public int ModifiedElementCount { get; set; }

        [JsonProperty(PropertyName = "PartialForGuid")]
        public string PartialForGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        [JsonProperty(PropertyName = "SubFamilyChangeRecords")]
        public List<SubFamilyChangeRecord> SubFamilyChangeRecords { get; set; }

        [JsonProperty(PropertyName = "Transactions")]
        public IList<string> Transactions { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "WasGuardianInterceptorUIPresented")]
        public bool WasGuardianInterceptorUIPresented { get; set; }

        [JsonProperty(PropertyName = "WorksharedIsSynchronized")]
        public bool WorksharedIsSynchronized { get; set; }

        [JsonProperty(PropertyName = "WorksharedSyncedVersionGuid")]
        public string WorksharedSyncedVersionGuid { get; set; }

        [JsonProperty(PropertyName = "WorksharedSyncedVersionNumber")]
        public int? WorksharedSyncedVersionNumber { get; set; }

        [JsonProperty(PropertyName = "WorksharedWorkingVersionGuid")]
        public string WorksharedWorkingVersionGuid { get; set; }

        [JsonProperty(PropertyName = "WorksharedWorkingVersionNumber")]
        public int? WorksharedWorkingVersionNumber { get; set; }

        [JsonIgnore]
        public string TransactionsCSV => Transactions == null ? string.Empty : string.Join(",", Transactions);
    }
}
