using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class ChangesetV2 : IChangeset
    {
        [JsonProperty(PropertyName = "AddedElementCount")]
        public int AddedElementCount { get; set; }

        [JsonProperty(PropertyName = "ChangeDate")]
        public DateTime? ChangeDate { get; set; }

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
    
        /// <summary>Added records whose element is still in the document.</summary>
        [JsonIgnore]
        public int AddedExistingElementCount { get; set; }

        /// <summary>Modified records whose element is still in the document.</summary>
        [JsonIgnore]
        public int ModifiedExistingElementCount { get; set; }

        [JsonIgnore]
        public int DeletedElementCountIncludingGC { get; set; }

        /// <summary>True when every record has been through mapping.</summary>
        [JsonIgnore]
        public bool IsProcessed => ChangeRecords?.All(x => x.IsMappingProcessed == true) ?? true;

        [JsonIgnore]
        public DateTime? ChangeDateLocalTime => ChangeDate.HasValue ? DateTimeUtilsLocale.ConvertToLocalTime(ChangeDate.Value) : (DateTime?)null;

        [JsonIgnore]
        public string ChangeFriendlyDate => DateTimeUtilsLocale.GetUserFriendlyDate(ChangeDateLocalTime.Value, true);

        [JsonIgnore]
        public string ChangeDateLocalTime_TimePart => ChangeDateLocalTime?.ToShortTimeString();

        [JsonIgnore]
        public IEnumerable<SubFamilyChangeRecord> SubFamilyChangeRecordsWithFamilyPath =>
            SubFamilyChangeRecords?.Where(x => !string.IsNullOrEmpty(x.OwnerSubFamilyInfo?.PathName)) ?? Enumerable.Empty<SubFamilyChangeRecord>();

        bool? IChangeset.IsMonitoredTransaction => IsMonitoredTransaction;

        bool? IChangeset.WasGuardianInterceptorUIPresented => WasGuardianInterceptorUIPresented;

        public IList<IChangeRecord> GetChangeRecords() => ChangeRecords?.Cast<IChangeRecord>().ToList() ?? new List<IChangeRecord>();

        /// <summary>
        /// Counts this changeset's records: added and modified ones whose element is still in the
        /// document and that no changeset of the batch deletes, and all deleted ones.
        /// </summary>
        public void UpdateExistingElementCount(IDocumentWrapper documentWrapper, string projectGuid, IList<ChangesetV2> changesetBatch)
        {
            var deletedIds = new HashSet<string>((changesetBatch ?? new List<ChangesetV2>()).Where(x => x?.ChangeRecords != null)
                .SelectMany(x => x.ChangeRecords).Where(x => x.IsChangeTypeDeleted && !string.IsNullOrEmpty(x.RevitElementUniqueId))
                .Select(x => x.RevitElementUniqueId));
            var existing = (ChangeRecords ?? new List<ChangeRecordV2>())
                .Where(x => !x.IsChangeTypeDeleted && !deletedIds.Contains(x.RevitElementUniqueId ?? string.Empty) && x.IsChangeTypeDeletedOrElementExistsInDoc(documentWrapper))
                .ToList();
            AddedExistingElementCount = existing.Count(x => x.IsChangeTypeAdded);
            ModifiedExistingElementCount = existing.Count(x => x.IsChangeTypeModified);
            DeletedElementCountIncludingGC = ChangeRecords?.Count(x => x.IsChangeTypeDeleted) ?? 0;
        }

        /// <summary>A copy made by a JSON round trip.</summary>
        public static ChangesetV2 DeepClone(ChangesetV2 changeset) => SoapCommonUtils.DeepClone(changeset);

        /// <summary>
        /// A copy of the changeset's header for one part of a split: no records, a new
        /// ChangesetCustomGuid, and PartialForGuid the original's guid when copyPartialForGuid
        /// (otherwise a new one).
        /// </summary>
        public static ChangesetV2 CloneLight_forPartial(ChangesetV2 changeset, bool copyPartialForGuid)
        {
            var clone = (ChangesetV2)changeset.MemberwiseClone();
            clone.ChangesetCustomGuid = Guid.NewGuid().ToString();
            clone.PartialForGuid = copyPartialForGuid ? changeset.ChangesetCustomGuid : Guid.NewGuid().ToString();
            clone.ChangeRecords = new List<ChangeRecordV2>();
            clone.SubFamilyChangeRecords = new List<SubFamilyChangeRecord>();
            clone.Transactions = changeset.Transactions?.ToList();
            return clone;
        }

        /// <summary>The changeset a search result stands for.</summary>
        public static ChangesetV2 Create(ChangesetV2SearchModel searchModel)
        {
            if (searchModel == null)
            {
                return null;
            }
            var changeRecords = searchModel.ChRecs?.ToList() ?? new List<ChangeRecordV2>();
            return new ChangesetV2
            {
                EntityDBProjectGuid = searchModel.EDbPrjGuid,
                ChangesetCustomGuid = searchModel.ChstCustGuid,
                FilePath = searchModel.Pth,
                FileSizeInBytes = searchModel.FSize,
                FileModifiedDateUtc = searchModel.FMdDtUtc,
                LocalFilPath = searchModel.LocalPth,
                ComputerName = searchModel.CN,
                IsWorksharedValue = searchModel.IsWS,
                ChangeDate = searchModel.ChDt,
                Transactions = searchModel.Ts,
                ChangeRecords = changeRecords,
                SubFamilyChangeRecords = searchModel.SFChRecs?.ToList() ?? new List<SubFamilyChangeRecord>(),
                IsMonitoredTransaction = searchModel.IsMonT ?? false,
                WasGuardianInterceptorUIPresented = searchModel.WsGIUIPrsntd ?? false,
                PartialForGuid = searchModel.PartialRfGuid,
                ProjectSessionGuid = searchModel.ProjectSessionGuid,
                Username = searchModel.UNm,
                WorksharedIsSynchronized = searchModel.WSIsSynced ?? false,
                WorksharedWorkingVersionNumber = searchModel.WSWVerN,
                WorksharedWorkingVersionGuid = searchModel.WSWVerGuid,
                WorksharedSyncedVersionNumber = searchModel.WSSyncedVN,
                WorksharedSyncedVersionGuid = searchModel.WSSyncedVGuid,
                AddedElementCount = changeRecords.Count(x => x.IsChangeTypeAdded),
                ModifiedElementCount = changeRecords.Count(x => x.IsChangeTypeModified),
                DeletedElementCount = changeRecords.Count(x => x.IsChangeTypeDeleted),
                IsSavedToCloud = true,
            };
        }
}
}
