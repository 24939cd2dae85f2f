using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class CloudPropertyChangesetV2 : IChangeset
    {
        [JsonProperty(PropertyName = "ChangesetCustomGuid")]
        public string ChangesetCustomGuid { get; set; }

        [JsonProperty(PropertyName = "WorkspaceId")]
        public int? WorkspaceId { get; set; }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        [JsonProperty(PropertyName = "ChangeDate")]
        public DateTime? ChangeDate { get; set; }

        [JsonProperty(PropertyName = "TransactionName")]
        public string TransactionName { get; set; }

        [JsonProperty(PropertyName = "ChangeRecords")]
        public List<CloudPropertyChangeRecordV2> ChangeRecords { get; set; }

        [JsonProperty(PropertyName = "WasGuardianInterceptorUIPresented")]
        public bool? WasGuardianInterceptorUIPresented { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        [JsonIgnore]
        public string TransactionsCSV => TransactionName ?? string.Empty;

        [JsonIgnore]
        public int AddedExistingElementCount { get; set; }

        [JsonIgnore]
        public int ModifiedExistingElementCount { get; set; }

        [JsonIgnore]
        public int DeletedElementCountIncludingGC { get; set; }

        /// <summary>True when every record has been through mapping.</summary>
        [JsonIgnore]
        public bool IsProcessed => ChangeRecords?.All(x => x.IsMappingProcessed == true) ?? true;

        /// <summary>Cloud property changes are not monitored Revit transactions.</summary>
        [JsonIgnore]
        public bool? IsMonitoredTransaction => false;

        [JsonIgnore]
        public DateTime? ChangeDateLocalTime => ChangeDate.HasValue ? (DateTime?)DateTimeUtilsLocale.ConvertToLocalTime(ChangeDate.Value) : null;

        [JsonIgnore]
        public string ChangeFriendlyDate => ChangeDateLocalTime.HasValue ? DateTimeUtilsLocale.GetUserFriendlyDate(ChangeDateLocalTime.Value, true) : string.Empty;

        [JsonIgnore]
        public string ChangeDateLocalTime_TimePart => ChangeDateLocalTime?.ToShortTimeString();

        [JsonIgnore]
        public IEnumerable<SubFamilyChangeRecord> SubFamilyChangeRecordsWithFamilyPath => Enumerable.Empty<SubFamilyChangeRecord>();

        public IList<IChangeRecord> GetChangeRecords() => ChangeRecords?.Cast<IChangeRecord>().ToList() ?? new List<IChangeRecord>();

        /// <summary>
        /// Counts this changeset's records: added and modified ones whose property is still in the
        /// cloud document and that no changeset of the batch deletes, and all deleted ones.
        /// </summary>
        public void UpdateExistingElementCount(IDocumentWrapper documentWrapper, IList<IChangeset> changesetBatch)
        {
            var deletedGuids = new HashSet<string>((changesetBatch ?? new List<IChangeset>()).OfType<CloudPropertyChangesetV2>()
                .Where(x => x.ChangeRecords != null).SelectMany(x => x.ChangeRecords)
                .Where(x => x.IsChangeTypeDeleted && x.PI?.CloudPropertyGuid != null).Select(x => x.PI.CloudPropertyGuid));
            var cloudDocument = documentWrapper?.GetCloudDocument();
            var existing = (ChangeRecords ?? new List<CloudPropertyChangeRecordV2>())
                .Where(x => !x.IsChangeTypeDeleted && !deletedGuids.Contains(x.PI?.CloudPropertyGuid ?? string.Empty)
                            && cloudDocument?.GetCloudPropertyByGuid(x.PI?.CloudPropertyGuid) != null)
                .ToList();
            AddedExistingElementCount = existing.Count(x => x.IsChangeTypeAdded);
            ModifiedExistingElementCount = existing.Count(x => x.IsChangeTypeModified);
            DeletedElementCountIncludingGC = ChangeRecords?.Count(x => x.IsChangeTypeDeleted) ?? 0;
        }

        /// <summary>The changeset a search result stands for.</summary>
        public static CloudPropertyChangesetV2 Create(CloudPropertyChangesetV2SearchModel searchModel)
        {
            if (searchModel == null)
            {
                return null;
            }
            return new CloudPropertyChangesetV2
            {
                WorkspaceId = searchModel.WSId,
                WorkspaceGuid = searchModel.WSGuid,
                ChangesetCustomGuid = searchModel.ChstCustGuid,
                ChangeDate = searchModel.ChDt,
                TransactionName = searchModel.TraNm,
                ChangeRecords = searchModel.ChRecs?.ToList() ?? new List<CloudPropertyChangeRecordV2>(),
                WasGuardianInterceptorUIPresented = searchModel.WsGIUIPrsntd,
                Username = searchModel.UNm,
                ComputerName = searchModel.CN,
            };
        }
    }
}
