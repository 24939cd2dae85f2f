using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.Utils;

namespace Soap.Models
{
    /// <summary>
    /// One change of a Revit element or category in a changeset: the element's identity (PIII),
    /// its change type and, once mapping has run, its mapping state.
    /// </summary>
    [Serializable]
    public class ChangeRecordV2 : IChangeRecord
    {
        /// <summary>Stands in the unique id of an element that has none.</summary>
        public const string RevitElementUniqueId_NA_Value = "NA";

        private PropertyInstanceIdentityInfo _piii;

        /// <summary>
        /// The post-processing change type once the record is mapped and processed; otherwise the
        /// recorded one, and 3 (Modified) when none is recorded.
        /// </summary>
        [JsonIgnore]
        public int PostProcessingOrOriginalChangeType_int
        {
            get
            {
                if (this.IsMappingProcessed == true && this.MappingState != null && this.PostProcessingPITI?.ChTy != null)
                {
                    return (int)this.PostProcessingPITI.ChTy;
                }
                return this.ChangeType ?? 3;
            }
        }

        [JsonIgnore]
        public bool IsChangeTypeAdded => PostProcessingOrOriginalChangeType_int == (int)MelreNix.Analytics.POCO.ChangeType.Added;

        [JsonIgnore]
        public bool IsChangeTypeDeleted => PostProcessingOrOriginalChangeType_int == (int)MelreNix.Analytics.POCO.ChangeType.Deleted;

        [JsonIgnore]
        public bool IsChangeTypeModified => PostProcessingOrOriginalChangeType_int == (int)MelreNix.Analytics.POCO.ChangeType.Modified;

        /// <summary>The element's identity info, made on first use.</summary>
        [JsonProperty(PropertyName = "PIII")]
        public PropertyInstanceIdentityInfo PIII
        {
            get { return GetOrCreateElementPIII(); }
            set { _piii = value; }
        }

        public PropertyInstanceIdentityInfo GetOrCreateElementPIII()
        {
            if (_piii == null)
            {
                _piii = new PropertyInstanceIdentityInfo();
            }
            if (_piii.PI == null)
            {
                _piii.PI = new PropertyIdentity();
            }
            return _piii;
        }

        [JsonIgnore]
        public PropertyIdentity ElementPIInfo
        {
            get { return PIII.PI; }
            set { PIII.PI = value; }
        }

        [JsonIgnore]
        public string RevitElementUniqueId => _piii?.RUid;

        [JsonIgnore]
        public long? RevitElementId => _piii?.RId;

        public void SetRevitUniqueId(string uniqueId) => PIII.RUid = uniqueId;

        public void SetRevitId(long? id) => PIII.RId = id;

        [JsonIgnore]
        public PropertyIdentity CurrentPI { get; set; }

        /// <summary>
        /// True for a deleted record, or when the element (or category) is still in the document;
        /// then CurrentPI is read from it.
        /// </summary>
        public bool IsChangeTypeDeletedOrElementExistsInDoc(IDocumentWrapper documentWrapper)
        {
            if (IsChangeTypeDeleted)
            {
                return true;
            }
            var document = documentWrapper?.GetRevitDocument();
            if (document == null)
            {
                return false;
            }
            object elementOrCategory = null;
            if (!string.IsNullOrEmpty(RevitElementUniqueId) && RevitElementUniqueId != RevitElementUniqueId_NA_Value)
            {
                elementOrCategory = document.GetElement(RevitElementUniqueId);
            }
            if (elementOrCategory == null && RevitElementId.HasValue)
            {
                elementOrCategory = (object)document.GetElement(new ElementId(RevitElementId.Value)) ?? RevitUtils.GetCategoryOrNull(document, RevitElementId.Value);
            }
            if (elementOrCategory == null)
            {
                return false;
            }
            CurrentPI = PropertyIdentity.Create(document, elementOrCategory, (MelreNix.Model.PropertyType?)ElementPIInfo.PropertyType) ?? CurrentPI;
            return true;
        }

        [JsonIgnore]
        public bool? IsUsed => (UsageCount ?? 0) > 0;

        [JsonIgnore]
        public int? ChangeType
        {
            get { return this.ChTy; }
            set { this.ChTy = value; }
        }

        [JsonIgnore]
        public MappingStateV2 MappingState
        {
            get { return this.MapST; }
            set { this.MapST = value; }
        }

        [JsonIgnore]
        public bool? IsMappingProcessed
        {
            get { return this.IsPrc; }
            set { this.IsPrc = value; }
        }

        [JsonIgnore]
        public int? UsageCount
        {
            get { return this.UCnt; }
            set { this.UCnt = value; }
        }

        [JsonIgnore]
        public bool? InOriginalScope
        {
            get { return this.InOrgScp; }
            set { this.InOrgScp = value; }
        }

        [JsonProperty(PropertyName = "IsAllowThisTime")]
        public bool IsAllowThisTime { get; set; }

        [JsonProperty(PropertyName = "IsPrc")]
        public bool? IsPrc { get; set; }

        [JsonProperty(PropertyName = "MapST")]
        public MappingStateV2 MapST { get; set; }

        [JsonProperty(PropertyName = "ChTy")]
        public int? ChTy { get; set; }

        [JsonProperty(PropertyName = "UCnt")]
        public int? UCnt { get; set; }

        [JsonProperty(PropertyName = "PostProcessingPITI")]
        public PropertyInstanceTransformInfo PostProcessingPITI { get; set; }

        [JsonProperty(PropertyName = "InOrgScp")]
        public bool? InOrgScp { get; set; }

        /// <summary>Takes the other record's mapping outcome: state, processed flag and transform.</summary>
        public void AcquireMappingAndStateInfo(ChangeRecordV2 other)
        {
            if (other == null)
            {
                return;
            }
            MappingState = other.MappingState;
            IsMappingProcessed = other.IsMappingProcessed;
            PostProcessingPITI = other.PostProcessingPITI;
        }

        /// <summary>A copy with its own identity info; the identity and mapping objects are shared.</summary>
        public ChangeRecordV2 Clone()
        {
            var clone = (ChangeRecordV2)MemberwiseClone();
            clone._piii = _piii == null ? null : new PropertyInstanceIdentityInfo(_piii.RUid, _piii.RId, _piii.PI);
            return clone;
        }

        /// <summary>
        /// Fills pi from the element or category as the given property type; false when no
        /// identity can be made.
        /// </summary>
        public static bool SetElementPIInfoForChangeRecord(PropertyIdentity pi, Document document, object elementOrCategory, MelreNix.Model.PropertyType? propertyType)
        {
            var identifier = PropertyIdentifier.CreatePropertyIdentifier(elementOrCategory, propertyType);
            if (pi == null || identifier == null)
            {
                return false;
            }
            pi.AcquireValues(identifier);
            pi.GuidValue = identifier.GuidValue;
            pi.AcquireAdditionalElementSpecificProperties(document, elementOrCategory);
            return true;
        }

        public static bool SetElementPIInfoForChangeRecord(ChangeRecordV2 changeRecord, Document document, object elementOrCategory, MelreNix.Model.PropertyType? propertyType)
        {
            return changeRecord != null && SetElementPIInfoForChangeRecord(changeRecord.ElementPIInfo, document, elementOrCategory, propertyType);
        }
    }
}
