using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.CloudProperties.Models;

namespace Soap.Models
{
    /// <summary>
    /// Represents a tracked change event for a BIM element or property instance, including change type, mapping state, and element identity info.<br/>
    /// Used for cross-document and cross-system property change reconciliation.
    /// </summary>
    public class CloudPropertyChangeRecordV2 : IChangeRecord
    {
        // Field to store PIII instance
        private PropertyInstanceIdentityInfo _piii;

        /// <summary>
        /// Returns the post-processing change type if available and the row has been mapped/processed;<br/>
        /// Otherwise, falls back to the row's ChangeType property.
        /// </summary>
        public int PostProcessingOrOriginalChangeType_int
        { 
            get
            {
                // The post-processing type wins only when IsMappingProcessed is exactly true and a
                // MappingState exists; a null IsPrc or a missing MapST falls through to the
                // original ChTy.
                if (this.IsMappingProcessed == true && this.MappingState != null)
                {
                    if (this.PostProcessingPITI?.ChTy != null)
                    {
                        return (int)(this.PostProcessingPITI?.ChTy);
                    }
                }
                // A record with no ChTy at all is treated as 3 (Modified), so it never reports as
                // added or deleted by default; e.g. a freshly constructed record gives
                // IsChangeTypeModified true.
                return this.ChangeType ?? 3;
            }
        }

        /// <summary>
        /// True if the change type is "Added".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChangeTypeAdded
        {
            get
            {
                return PostProcessingOrOriginalChangeType_int == 1;
            }
        }

        /// <summary>
        /// True if the change type is "Modified".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChangeTypeModified
        {
            get
            {
                return PostProcessingOrOriginalChangeType_int == 3;
            }
        }

        /// <summary>
        /// True if the change type is "Deleted".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChangeTypeDeleted
        {
            get
            {
                return PostProcessingOrOriginalChangeType_int == 2;
            }
        }

        #region IChangeRecord properties

        /// <summary>
        /// Returns the property instance identity info, including both identity and transformation info.
        /// </summary>

        public PropertyInstanceIdentityInfo PIII
        {
            get
            {
                return GetOrCreateElementPIII();
            }

            set
            {
                _piii = value;
            }
        }

        /// <summary>
        /// Ensures PIII and its PI are initialized and returns them together.
        /// </summary>
        public PropertyInstanceIdentityInfo GetOrCreateElementPIII()
        {
            if (_piii == null)
            {
                _piii = new PropertyInstanceIdentityInfo();
            }

            // An existing PI on the cached identity info is kept even if PI on this record changes
            // later, so reassigning PI after first access does not update PIII.PI.
            if (_piii.PI == null)
            {
                if (ElementPIInfo != null)
                {
                    // The identity info shares the same PropertyIdentity instance as PI, so edits
                    // through PIII.PI also change PI.
                    _piii.PI = ElementPIInfo;
                    _piii.RUid = ElementPIInfo.CloudPropertyGuid;
                }
                else
                {
                    // Falling back to an empty identity means PIII.PI is never null after this
                    // call, which IsChangeTypeDeletedOrElementExistsInDoc relies on.
                    _piii.PI = new PropertyIdentity();
                }
            }
            return _piii;
        }

        /// <summary>
        /// Sets or gets the current PI.
        /// </summary>
        public PropertyIdentity CurrentPI { get; set; }

        /// <summary>
        /// Evaluates whether the property is Deleted and then deals with CurrentPI.<br/>
        /// When the property exists in the document, CurrentPI is filled from it. Always returns true.
        /// </summary>
        /// <param name="documentWrapper">IDocumentWrapper interface.</param>
        /// <returns>bool</returns>
        public bool IsChangeTypeDeletedOrElementExistsInDoc(IDocumentWrapper documentWrapper)
        {
            // Either a null wrapper or a null cloud document leaves cloudDocument null, so the
            // lookup below yields nothing and CurrentPI is left untouched.
            var cloudDocument = documentWrapper?.GetCloudDocument();

            // Deleted records are not looked up in the document, so CurrentPI keeps whatever value
            // it already had.
            if (IsChangeTypeDeleted)
            {
                return true;
            }

            MelreNix.Model.PropertyType? type = null;
            // PIII is read instead of PI so the identity info is created on demand; this getter
            // therefore has the side effect of initializing _piii.
            if (this.PIII.PI.PropertyType != null)
            {
                type = (MelreNix.Model.PropertyType)this.PIII.PI.PropertyType;
            }

            // The lookup uses PI directly, not PIII.PI, so a record with no PI passes null here
            // even though PIII.PI was just created empty.
            var existingCloudProperty = cloudDocument?.GetCloudPropertyByGuid(this.PI?.CloudPropertyGuid);

            if (existingCloudProperty != null)
            {
                // A clone is filled in so that the document's details do not overwrite the
                // recorded identity in PIII.PI.
                CurrentPI = this.PIII.PI.Clone();
                CurrentPI.ItemName = existingCloudProperty.PropertyBasicInfo.PropertyName;
                if (type != null)
                {
                    switch (type)
                    {
                        case MelreNix.Model.PropertyType.SystemFamily:
                            {
                                // Fill missing family name and category
                                if (string.IsNullOrEmpty(CurrentPI.PNm))
                                {
                                    CurrentPI.PNm = existingCloudProperty.SystemFamilyTypeDetails?.SystemFamilyName;
                                }

                                // Category id and name are filled together, and only when the name
                                // is missing, so an existing name keeps its paired id.
                                if (string.IsNullOrEmpty(CurrentPI.FCatNm) && existingCloudProperty.SystemFamilyTypeDetails?.Category != null)
                                {
                                    CurrentPI.FCatID = existingCloudProperty.SystemFamilyTypeDetails?.Category.CategoryId;
                                    CurrentPI.FCatNm = existingCloudProperty.SystemFamilyTypeDetails?.Category.CategoryName;
                                }

                                break;
                            }
                        case MelreNix.Model.PropertyType.SharedParameter:
                            {
                                // Fill missing data type
                                var ifTyId = existingCloudProperty.ParameterDetails?.GuardianParameterDefinition?.DataType;
                                // A null data type from the document does not clear a data type
                                // that the record already carries.
                                if (ifTyId != null)
                                {
                                    CurrentPI.IFTyId = ifTyId;
                                }
                                break;
                            }
                        default:
                            break;
                    }
                }
            }

            // The result is always true; callers get the effect only through CurrentPI.
            return true;
        }

        #endregion

        /// <summary>
        /// Returns true if this property is in use (cloud property only; PItem usage is local and excluded).
        /// </summary>
        public bool? IsUsed => (UsageCount ?? 0) > 0;

        // Legacy aliases for the old property names.

        /// <summary>
        /// [Legacy alias] The Revit element identity info. Use <see cref="PI"/> directly.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public PropertyIdentity ElementPIInfo
        {
            get { return this.PI; }
            set { this.PI = value; }
        }

        /// <summary>
        /// [Legacy alias] The element's change type. Use <see cref="ChTy"/> directly.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int? ChangeType
        {
            get { return this.ChTy; }
            set { this.ChTy = value; }
        }

        /// <summary>
        /// [Legacy alias] The element's mapping state. Use <see cref="MapST"/> directly.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public MappingStateV2 MappingState
        {
            get { return this.MapST; }
            set { this.MapST = value; }
        }

        /// <summary>
        /// [Legacy alias] Mapping-processed state. Use <see cref="IsPrc"/> directly.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool? IsMappingProcessed
        {
            get { return this.IsPrc; }
            set { this.IsPrc = value; }
        }

        /// <summary>[Legacy alias] Usage count. Use <see cref="UCnt"/> directly.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public int? UsageCount
        {
            get { return this.UCnt; }
            set { this.UCnt = value; }
        }

        /// <summary>
        /// Records whether this change's source element/property was within the original scope; defaults to true.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool? InOriginalScope { get; set; } = true;

        #region Static helpers

        /// <summary>
        /// Builds a change record for a property by cloud GUID and change type.
        /// </summary>
        public static CloudPropertyChangeRecordV2 GetChangeRecordForElement(
            CloudDocument document,
            string cloudGuid,
            MelreNix.Analytics.POCO.ChangeType changeType)
        {
            // Returns null when the document has no such property, so callers must check before
            // using the record; a null document throws here.
            var cloudProperty = document.GetCloudPropertyById(cloudGuid);
            if (cloudProperty != null)
            {
                var newRecord = GetChangeRecordWithPI(cloudProperty);
                // The change type is set after building so GetChangeRecordWithPI itself always
                // leaves ChTy null, which reads as Modified.
                newRecord.ChangeType = (int)changeType;
                return newRecord;
            }
            return null;
        }

        /// <summary>
        /// Returns a change record with full identity info (PI) for a given CloudProperty.
        /// </summary>
        public static CloudPropertyChangeRecordV2 GetChangeRecordWithPI(CloudProperty cloudProperty)
        {
            var changeRecord = new CloudPropertyChangeRecordV2();
            if (cloudProperty != null)
            {
                changeRecord.PI = new PropertyIdentity();
                changeRecord.PI.INm = cloudProperty.PropertyBasicInfo.PropertyName;
                // Marks the identity as coming from a cloud property rather than a document
                // element.
                changeRecord.PI.ECNm = "CloudProperty";
                changeRecord.PI.CloudPropertyGuid = cloudProperty.CloudPropertyGuid;
                changeRecord.PI.PT = cloudProperty.PropertyType;

                if (cloudProperty.PropertyType == (int)MelreNix.Model.PropertyType.FillPattern)
                {
                    changeRecord.PI.FPTCD = cloudProperty.FillPatternDetails.FillPatternType;
                }
                else if (cloudProperty.PropertyType == (int)MelreNix.Model.PropertyType.LineStyle)
                {
                    // Line styles are recorded under the audit property type, so PI.PT no longer
                    // equals the cloud property's PropertyType for them.
                    changeRecord.PI.PT = (int?)MelreNix.Model.PropertyType.LineStyle_Audit;

                    // The category id and type are copied only when the parent category has an id,
                    // and always as a pair.
                    if (cloudProperty.LineStyleDetails.ParentCategory?.CategoryId != null)
                    {
                        changeRecord.PI.CatId = cloudProperty.LineStyleDetails.ParentCategory.CategoryId.Value;
                        changeRecord.PI.CTyCD = cloudProperty.LineStyleDetails.ParentCategory.CategoryType;
                    }
                }
                else if (cloudProperty.PropertyType == (int)MelreNix.Model.PropertyType.SystemFamily)
                {
                    changeRecord.PI.PNm = cloudProperty.SystemFamilyTypeDetails.SystemFamilyName;
                    // FCatNm is always empty on this freshly created identity, so this check
                    // passes whenever a category exists.
                    if (string.IsNullOrEmpty(changeRecord.PI.FCatNm))
                    {
                        if (cloudProperty.SystemFamilyTypeDetails?.Category != null)
                        {
                            changeRecord.PI.FCatID = cloudProperty.SystemFamilyTypeDetails?.Category.CategoryId;
                            changeRecord.PI.FCatNm = cloudProperty.SystemFamilyTypeDetails?.Category.CategoryName;
                        }
                    }
                }
                else if (cloudProperty.PropertyType == (int)MelreNix.Model.PropertyType.SharedParameter)
                {
                    changeRecord.PI.IFTyId = cloudProperty.ParameterDetails?.GuardianParameterDefinition?.DataType;
                }
            }
            else
            {
                // A null cloud property still yields a record, but with no PI; PIII will later
                // supply an empty identity.
                changeRecord.PI = null;
            }

            return changeRecord;
        }

        #endregion

        #region Constructors

        /// <summary>Initializes an empty CloudPropertyChangeRecordV2.</summary>
        public CloudPropertyChangeRecordV2() { }

        /// <summary>Initializes a CloudPropertyChangeRecordV2 with the specified property values.</summary>
        public CloudPropertyChangeRecordV2(
            PropertyIdentity pi = null,
            bool? isPrc = null,
            MappingStateV2 mapST = null,
            int? chTy = null,
            int? uCnt = null,
            PropertyInstanceTransformInfo postProcessingPITI = null,
            bool? inOrgScp = null)
        {
            PI = pi;
            IsPrc = isPrc;
            MapST = mapST;
            ChTy = chTy;
            UCnt = uCnt;
            PostProcessingPITI = postProcessingPITI;
            // InOrgScp is a separate serialized property from InOriginalScope, which defaults to
            // true and is not set here; passing null leaves InOrgScp null while InOriginalScope
            // stays true.
            InOrgScp = inOrgScp;
        }
        #endregion

        #region Serialized properties

        /// <summary>Element identity.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "PI")]
        public PropertyIdentity PI { get; set; }

        /// <summary>Mapping-processed state.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "IsPrc")]
        public bool? IsPrc { get; set; }

        /// <summary>Element mapping state.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "MapST")]
        public MappingStateV2 MapST { get; set; }

        /// <summary>Element change type.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ChTy")]
        public int? ChTy { get; set; }

        /// <summary>Usage count.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "UCnt")]
        public int? UCnt { get; set; }

        /// <summary>Transformed post-processing data.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "PostProcessingPITI")]
        public PropertyInstanceTransformInfo PostProcessingPITI { get; set; }

        /// <summary>Original-scope flag.</summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "InOrgScp")]
        public bool? InOrgScp { get; set; }

        #endregion
    }
}
