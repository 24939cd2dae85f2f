/*
 * Describes a Revit property by its type, category, parent name and item name, plus a few
 * element-specific details, and moves that description between Revit objects, JSON and sibling
 * record types. PropertyIdentity.Create and the PropertyIdentityInfo helpers fill a new identity
 * from an Element or Category through ChangeRecordV2.SetElementPIInfoForChangeRecord, and return
 * null when that call reports false. Values are stored in short-named JSON properties; long-named
 * wrappers marked JsonIgnore read and write the same storage, so each value is written once under
 * its short key. Copies flow out to PropertyIdentifier and PropertyIdentityInfo and back in
 * through AcquireValues. MappingStateV2 keeps a reduced destination record and rebuilds a full
 * destination identity by overlaying it on a clone of a source identity.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Properties;
using RevitUtils = Soap.Utils.RevitUtils;
using static Soap.Extensions.Elements;
using SoapIPropertyIdentity = Soap.GuardianPropertyContract.IPropertyIdentity;

namespace Soap.Models
{
    #region Public Types
    /// <summary>
    /// Serialized with Json.NET under the short JsonProperty names further down. Renaming one of
    /// those keys means JSON written under the old key no longer fills that value when read.
    /// </summary>
    [System.Serializable]
    public class PropertyIdentity : SoapIPropertyIdentity
    {
        #region Public Props
        [JsonIgnore]
        public string PropertyTypeName
        {
            // Reads PropertyType.Value, so it throws InvalidOperationException when PropertyType
            // is null; ToString checks for null before calling it. When
            // RevitUtils.IsLineStyleCategory accepts CategoryId, the caption is taken for
            // LineStyle instead of the stored type, so two identities with the same PT can show
            // different captions.
            get
            {
                //We need to tweak property type a little bit due to adding row category to type selection
                MelreNix.Model.PropertyType propertyType = (MelreNix.Model.PropertyType)PropertyType.Value;
                if (RevitUtils.IsLineStyleCategory(this.CategoryId)) propertyType = MelreNix.Model.PropertyType.LineStyle;
                return Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(propertyType, true);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Instance shortcut for Convert; because the argument is this, the result is never null.
        /// </summary>
        public PropertyIdentifier AsPropertyIdentifier()
        {
            return Convert(this);
        }
        /// <summary>
        /// A null argument gives null. Only type, category, item name, forge type id, parent name,
        /// cloud GUID and GuidValue are carried over; fill-pattern, family-category, class-name and
        /// ItemTypeCode values do not reach the PropertyIdentifier.
        /// </summary>
        public static PropertyIdentifier Convert(PropertyIdentity propertyIndentity)
        {
            if (propertyIndentity != null)
            {
                return new PropertyIdentifier
                {
                    PropertyType = propertyIndentity.PropertyType,
                    CategoryId = propertyIndentity.CategoryId,
                    ItemName = propertyIndentity.ItemName,
                    ItemForgeTypeId = propertyIndentity.ItemForgeTypeId,
                    ParentName = propertyIndentity.ParentName,
                    CloudPropertyGuid = propertyIndentity.CloudPropertyGuid,
                    GuidValue = propertyIndentity.GuidValue
                };
            }
            return null;
        }
        /// <summary>
        /// Dispatches on the runtime type: Element is tested first, then Category, and any other
        /// object, including null, gives null. Both paths also give null when
        /// SetElementPIInfoForChangeRecord returns false for the object.
        /// </summary>
        public static PropertyIdentity Create(Document document, object elementOrCategory, MelreNix.Model.PropertyType? propertyType)
        {
            if (elementOrCategory is Element)
            {
                return PropertyIdentityInfo.GetPropertyIdentityForElement(document, elementOrCategory as Element, propertyType);
            }
            else if (elementOrCategory is Category)
            {
                return PropertyIdentityInfo.GetPropertyIdentityForElement(document, elementOrCategory as Category, propertyType);
            }
            return null;
        }
        /// <summary>
        /// Takes back only five of the values Convert writes; CloudPropertyGuid and GuidValue keep
        /// what they held. A null argument leaves the object untouched.
        /// </summary>
        public void AcquireValues(PropertyIdentifier pi)
        {
            if (pi != null)
            {
                this.ItemForgeTypeId = pi.ItemForgeTypeId;
                this.ItemName = pi.ItemName;
                this.ParentName = pi.ParentName;
                this.PropertyType = pi.PropertyType;
                this.CategoryId = pi.CategoryId;
            }
        }
        /// <summary>
        /// Overwrites every stored value except CloudPropertyGuid with the one in pii, nulls
        /// included. pii is read without a null check, so it must not be null.
        /// </summary>
        public void AcquireValues(PropertyIdentityInfo pii)
        {
            CatId = pii.CatId;
            CTyCD = pii.CTyCD;
            ECNm = pii.ECNm;
            FCatID = pii.FCatID;
            FCatNm = pii.FCatNm;
            FPTCD = pii.FPTCD;
            FPTNm = pii.FPTNm;
            INm = pii.INm;
            ITyCD = pii.ITyCD;
            IFTyId = pii.IFTyId;
            PNm = pii.PNm;
            PT = pii.PT;
            GuidValue = pii.GuidValue;
        }
        /// <summary>
        /// Acts only for FillPattern entities; any other type, or a null entity, leaves the object
        /// unchanged. The code starts at -1 and stays there when the details or their pattern type
        /// are missing, and FillPatternTypeName then keeps its earlier value. Drafting maps to 0,
        /// Model to 1 and any other value to 2, the same codes the Revit overload below derives
        /// from FillPatternTarget.
        /// </summary>
        internal void AcquireAdditionalElementSpecificProperties(Soap.CloudProperties.Models.CloudEntity cloudEntity)
        {
            if (cloudEntity != null)
            {
                //Additional properties when the element is fill pattern
                if (cloudEntity.PropertyType == MelreNix.Model.PropertyType.FillPattern)
                {
                    // The null-conditional access and nullable cast turn missing
                    // FillPatternDetails into null instead of throwing.
                    MelreNix.ViewPatterns.FillPatternType? fillPatternType = (MelreNix.ViewPatterns.FillPatternType?)cloudEntity.CloudProperty.FillPatternDetails?.FillPatternType;
                    //General avenue
                    this.FillPatternTypeCode = -1;
                    // The cloud GUID is recorded only on this fill-pattern path, after the code is
                    // reset to -1.
                    this.CloudPropertyGuid = cloudEntity.GetCloudPropertyUniqueId();
                    //Get the fill pattern type
                    if (fillPatternType != null)
                    {
                        switch (fillPatternType)
                        {
                            case MelreNix.ViewPatterns.FillPatternType.Drafting:
                                this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_Drafting;
                                this.FillPatternTypeCode = 0;
                                break;
                            case MelreNix.ViewPatterns.FillPatternType.Model:
                                this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_Model;
                                this.FillPatternTypeCode = 1;
                                break;
                            default:
                                this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_None;
                                this.FillPatternTypeCode = 2;
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The branches are tested in order and only one runs. An ElementType records its
        /// category's name, id and type code, a FillPatternElement records its pattern target, and
        /// anything else may record a category type code. ElementClassName is then set for every
        /// non-null argument, whichever branch ran; a WallType instance, for example, gives
        /// "WallType".
        /// </summary>
        internal void AcquireAdditionalElementSpecificProperties(Document document, object elementOrCategory)
        {
            if (elementOrCategory is ElementType)
            {
                ElementType element = elementOrCategory as ElementType;
                // A missing category or one with an empty name is skipped, leaving the three
                // family-category values unchanged.
                if (element.Category != null && !string.IsNullOrEmpty(element.Category.Name))
                {
                    this.FamilyCategoryName = element.Category.Name;
                    this.FamilyCategoryId = element.Category.Id.GetIdValue();
                    this.CategoryTypeCode = (int)element.Category.CategoryType;
                }
            }
            else if (elementOrCategory is FillPatternElement)
            {
                // GetFillPattern() may return null. The null-conditional access then yields a null
                // target, which leaves the code at -1 and sets no name.
                var fillPatTarget = (elementOrCategory as FillPatternElement).GetFillPattern()?.Target;
                //General avenue to hold the info
                this.FillPatternTypeCode = -1;
                //Get the fill pattern type
                if (fillPatTarget != null)
                {
                    switch (fillPatTarget)
                    {
                        case FillPatternTarget.Drafting:
                            this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_Drafting;
                            this.FillPatternTypeCode = 0;
                            break;
                        case FillPatternTarget.Model:
                            this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_Model;
                            this.FillPatternTypeCode = 1;
                            break;
                        default:
                            this.FillPatternTypeName = Resources.ContentLoader_View_FillPatternType_None;
                            this.FillPatternTypeCode = 2;
                            break;
                    }
                }
            }
            else if (!(elementOrCategory is Category) 
                && RevitUtils.GetCategoryOrNull(document, (elementOrCategory as Element)?.Id?.GetIdValue() ?? -1) != null
                || (elementOrCategory as Category) != null)
            {
                // For an Element this repeats the lookup that the condition above has just found
                // non-null for the same id, so category is set here.
                var category = elementOrCategory as Category ?? RevitUtils.GetCategoryOrNull(document, (elementOrCategory as Element).Id.GetIdValue());
                // Stores Revit's CategoryType enum value as a plain int in CTyCD.
                this.CategoryTypeCode = (int)category.CategoryType;
            }
            if(elementOrCategory != null)
            {
                this.ElementClassName = elementOrCategory.GetType().Name;
            }
        }
        /// <summary>
        /// Makes a separate PropertyIdentity with the same type, names, category and detail values.
        /// CloudPropertyGuid, GuidValue and ItemTypeCode stay null in the copy, and
        /// GetDestinationPI sets GuidValue itself afterwards.
        /// </summary>
        public PropertyIdentity Clone()
        {
            return new PropertyIdentity
            {
                ItemForgeTypeId = this.ItemForgeTypeId,
                ItemName = this.ItemName,
                ParentName = this.ParentName,
                PropertyType = this.PropertyType,
                CategoryId = this.CategoryId,
                FillPatternTypeCode = this.FillPatternTypeCode,
                FillPatternTypeName = this.FillPatternTypeName,
                FamilyCategoryName = this.FamilyCategoryName,
                FamilyCategoryId = this.FamilyCategoryId,
                CategoryTypeCode = this.CategoryTypeCode,
                ElementClassName = this.ElementClassName
            };
        }
        /// <summary>
        /// Gives an empty string when PropertyType is null. Otherwise it writes the caption from
        /// PropertyTypeName, a dash and the path: parent "Walls" and item "Generic" give
        /// "&lt;caption&gt; - Walls &gt; Generic", and with no parent only the item follows the
        /// dash.
        /// </summary>
        public override string ToString()
        {
            string description = string.Empty;
            if (this.PropertyType != null)
            {
                if (!string.IsNullOrEmpty(this.ParentName))
                {
                    description = $"{this.ParentName} > {this.ItemName}";
                }
                else
                {
                    description = $"{ this.ItemName}";
                }
                return $"{PropertyTypeName} - {description}";
            }
            return description;
        }
        #endregion

        #region Public Props
        /// <summary>
        /// Typed wrappers over the short-named stored properties, so writing one changes the other.
        /// JsonIgnore keeps each value from being serialized twice.
        /// </summary>
        [JsonIgnore]
        public int? PropertyType { get => this.PT; set => this.PT = value; }
        [JsonIgnore]
        public int? ItemTypeCode { get => this.ITyCD; set => this.ITyCD = value; }

        [JsonIgnore]
        public string ItemForgeTypeId { get => this.IFTyId; set => this.IFTyId = value; }

        /// <summary>
        /// Builds a new ForgeTypeId from the stored string on every read, and returns null when no
        /// string is stored.
        /// </summary>
        [JsonIgnore]
        public ForgeTypeId ItemForgeTypeIdObject
        {
            get
            {
                if (this.ItemForgeTypeId != null)
                {
                    return new ForgeTypeId(this.ItemForgeTypeId);
                }
                return null;
            }
        }
        [JsonIgnore]
        public long? CategoryId { get => this.CatId; set => this.CatId = value; }
        [JsonIgnore]
        public string ParentName { get => this.PNm; set => this.PNm = value; }
        [JsonIgnore]
        public string ItemName { get => this.INm; set => this.INm = value; }
        [JsonIgnore]
        public int? FillPatternTypeCode { get => this.FPTCD; set => this.FPTCD = value; }
        [JsonIgnore]
        public string FillPatternTypeName { get => this.FPTNm; set => this.FPTNm = value; }
        [JsonIgnore]
        public string FamilyCategoryName { get => this.FCatNm; set => this.FCatNm = value; }
        [JsonIgnore]
        public long? FamilyCategoryId { get => this.FCatID; set => this.FCatID = value; }
        [JsonIgnore]
        public int? CategoryTypeCode { get => this.CTyCD; set => this.CTyCD = value; }
        [JsonIgnore]
        public string ElementClassName { get => this.ECNm; set => this.ECNm = value; }
        #endregion

        #region Constructors
        /// <summary>
        /// A call with no arguments binds here rather than to the all-optional constructor, and
        /// every value stays null.
        /// </summary>
        public PropertyIdentity()
        {
        }
        /// <summary>
        /// Every parameter is optional and maps one-to-one onto a short-named property, so callers
        /// can set any subset by name.
        /// </summary>
        public PropertyIdentity(string cloudPropertyGuid = null,
                                int? pt = null, 
                                int? iTyCD = null, 
                                long? catId = null, 
                                string pNm = null, 
                                string iNm = null, 
                                int? fPTCD = null, 
                                string fPTNm = null, 
                                string fCatNm = null, 
                                long? fCatID = null, 
                                int? cTyCD = null, 
                                string eCNm = null, 
                                string guidValue = null,
                                string iFTyId = null)
        {
            this.CloudPropertyGuid = cloudPropertyGuid;
            this.PT = pt;
            this.ITyCD = iTyCD;
            this.CatId = catId;
            this.PNm = pNm;
            this.INm = iNm;
            this.FPTCD = fPTCD;
            this.FPTNm = fPTNm;
            this.FCatNm = fCatNm;
            this.FCatID = fCatID;
            this.CTyCD = cTyCD;
            this.ECNm = eCNm;
            this.GuidValue = guidValue;
            this.IFTyId = iFTyId;
        }
        #endregion

        #region Public Props
        /// <summary>
        /// Filled by the constructor, by AcquireAdditionalElementSpecificProperties for fill
        /// patterns, and by PropertyIdentityInfo copies; Clone and AcquireValues do not set it.
        /// </summary>
        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }
        [JsonProperty(PropertyName = "PT")]
        public int? PT { get; set; }
        [JsonProperty(PropertyName = "ITyCD")]
        public int? ITyCD { get; set; }
        [JsonProperty(PropertyName = "CatId")]
        public long? CatId { get; set; }
        [JsonProperty(PropertyName = "PNm")]
        public string PNm { get; set; }
        [JsonProperty(PropertyName = "INm")]
        public string INm { get; set; }
        [JsonProperty(PropertyName = "FPTCD")]
        public int? FPTCD { get; set; }
        [JsonProperty(PropertyName = "FPTNm")]
        public string FPTNm { get; set; }
        [JsonProperty(PropertyName = "FCatNm")]
        public string FCatNm { get; set; }
        [JsonProperty(PropertyName = "FCatID")]
        public long? FCatID { get; set; }
        [JsonProperty(PropertyName = "CTyCD")]
        public int? CTyCD { get; set; }
        [JsonProperty(PropertyName = "ECNm")]
        public string ECNm { get; set; }
        [JsonProperty(PropertyName = "GuidValue")]
        public string GuidValue { get; set; }
        [JsonProperty(PropertyName = "IFTyId")]
        public string IFTyId { get; set; }
        #endregion
    }
    /// <summary>
    /// Serializable state of one mapping. As in PropertyIdentity, values are stored under short
    /// JSON names and exposed through JsonIgnore wrappers that share the same storage.
    /// </summary>
    [System.Serializable]
    public class MappingStateV2
    {
        [JsonIgnore]
        public int? EntityDBMappingId { get => this.EDbMId; set => this.EDbMId = value; }
        [JsonIgnore]
        public bool? OneTimeMapping { get => this.OTM; set => this.OTM = value; }
        [JsonIgnore]
        public int? ActionType { get => this.AT; set => this.AT = value; }
        [JsonIgnore]
        public PropertyTransformInfo DestinationPIInfo { get => this.DestPTI; set => this.DestPTI = value; }
        [JsonIgnore]
        public bool? WasRenameCandidate { get => this.ReNm; set => this.ReNm = value; }
        [JsonIgnore]
        public bool? IsExistingAndUnchangedMapping { get => this.IsExtgNUnched; set => this.IsExtgNUnched = value; }

        /// <summary>
        /// Keeps only the destination's cloud GUID, item name, parent name and GuidValue. A null
        /// argument leaves any earlier destination in place.
        /// </summary>
        public void SetDestinationPI(PropertyIdentity destPI)
        {
            if(destPI != null)
            {
                this.DestinationPIInfo = new PropertyTransformInfo()
                {
                    CloudPropertyGuid = destPI.CloudPropertyGuid, 
                    INm = destPI.ItemName, 
                    PNm = destPI.ParentName, 
                    GuidValue = destPI.GuidValue
                };
            }
        }
        /// <summary>
        /// Returns null unless both a source identity and a stored destination exist. The result is
        /// a clone of the source with parent name, item name and GuidValue replaced from the
        /// destination, so type, category and detail values come from the source. The stored
        /// CloudPropertyGuid is not applied, and the clone leaves that value null.
        /// </summary>
        public PropertyIdentity GetDestinationPI(PropertyIdentity sourcePI)
        {
            PropertyIdentity propertyIdentity = null;
            if (sourcePI != null
                && this.DestinationPIInfo != null)
            {
                propertyIdentity = sourcePI.Clone();
                propertyIdentity.ParentName = this.DestinationPIInfo?.PNm;
                propertyIdentity.ItemName = this.DestinationPIInfo?.INm;
                propertyIdentity.GuidValue = this.DestinationPIInfo?.GuidValue;
            }
            return propertyIdentity;
        }

        #region Constructors
        public MappingStateV2()
        {
        }
        /// <summary>
        /// All parameters are optional and map one-to-one onto the short-named properties; the
        /// parameterless constructor above handles calls with no arguments.
        /// </summary>
        public MappingStateV2(int? eDbMId = null,
                              bool? oTM = null,
                              int? at = null,
                              PropertyTransformInfo destPTI = null, 
                              bool? reNm = null,
                              bool? isExtgNUnched = null)
        {
            this.EDbMId = eDbMId;
            this.OTM = oTM;
            this.AT = at;
            this.DestPTI = destPTI;
            this.ReNm = reNm;
            this.IsExtgNUnched = isExtgNUnched;
        }
        #endregion

        #region Public Props
        /// <summary>
        /// These short-named properties are the only persisted members; the typed wrappers above
        /// read and write them.
        /// </summary>
        [JsonProperty(PropertyName = "EDbMId")]
        public int? EDbMId { get; set; }
        [JsonProperty(PropertyName = "OTM")]
        public bool? OTM { get; set; }
        [JsonProperty(PropertyName = "AT")]
        public int? AT { get; set; }
        [JsonProperty(PropertyName = "DestPTI")]
        public PropertyTransformInfo DestPTI { get; set; }
        [JsonProperty(PropertyName = "ReNm")]
        public bool? ReNm { get; set; }
        [JsonProperty(PropertyName = "IsExtgNUnched")]
        public bool? IsExtgNUnched { get; set; }
        #endregion
    }
    #endregion
    #region Helpers
    /// <summary>
    /// Flat serializable copy of a PropertyIdentity's stored values plus RUid. Create takes RUid
    /// from the element's UniqueId or from a caller-supplied id.
    /// </summary>
    [System.Serializable]
    public class PropertyIdentityInfo
    {
        /// <summary>
        /// The element may be null, which gives a null RUid. If no identity can be built, this
        /// returns null.
        /// </summary>
        public static PropertyIdentityInfo Create(Document document,
                                              Element element,
                                              MelreNix.Model.PropertyType propertyType)
        {
            // The non-nullable propertyType converts implicitly to the nullable parameter of the
            // lookup. A null identity stops here before RUid is read.
            PropertyIdentity pi = GetPropertyIdentityForElement(document: document, 
                                                                element: element, 
                                                                propertyType: propertyType);
            if (pi == null) return null;
            return PropertyIdentityInfo.Create(element?.UniqueId, pi);
        }
        /// <summary>
        /// Same as Create(uniqueId, pi) with the arguments swapped; pi must not be null.
        /// </summary>
        public static PropertyIdentityInfo Create(PropertyIdentity pi, 
                                              string uniqueId)
        {
            return PropertyIdentityInfo.Create(uniqueId, pi);
        }
        /// <summary>
        /// Starts from an empty identity and lets SetElementPIInfoForChangeRecord fill it in place.
        /// A false result discards the identity and the method returns null.
        /// </summary>
        internal static PropertyIdentity GetPropertyIdentityForElement(Document document,
                                                              Element element,
                                                              MelreNix.Model.PropertyType? propertyType)
        {
            PropertyIdentity pi = new PropertyIdentity();
            ElementId idElement = element?.Id;
            if (element != null)
            {
                // A false result for an element falls through to the final return null and is not
                // retried with a category.
                if (ChangeRecordV2.SetElementPIInfoForChangeRecord(pi, document, element, propertyType))
                {
                    return pi;
                }
            }
            else
            {
                var category = RevitUtils.GetCategoryOrNull(document, idElement?.GetIdValue() ?? -1);
                if (category != null)
                {
                    if (ChangeRecordV2.SetElementPIInfoForChangeRecord(pi, document, category, propertyType))
                    {
                        return pi;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Resolves the category again through RevitUtils.GetCategoryOrNull by its id value instead
        /// of using the passed object, so a null result from that lookup also gives null.
        /// </summary>
        internal static PropertyIdentity GetPropertyIdentityForElement(Document document,
                                                              Category category,
                                                              MelreNix.Model.PropertyType? propertyType)
        {
            PropertyIdentity pi = new PropertyIdentity();
            var cat = RevitUtils.GetCategoryOrNull(document, category?.Id?.GetIdValue() ?? -1);
            if (cat != null)
            {
                if (ChangeRecordV2.SetElementPIInfoForChangeRecord(pi, document, cat, propertyType))
                {
                    return pi;
                }
            }
            return null;
        }
        /// <summary>
        /// propertyIdentity must not be null, because its members are read directly. Each stored
        /// value is copied across and uniqueId becomes RUid.
        /// </summary>
        public static PropertyIdentityInfo Create(string uniqueId, 
                                              PropertyIdentity propertyIdentity)
        {
            var info = new PropertyIdentityInfo();
            info.CatId = propertyIdentity.CatId;
            info.CatId = propertyIdentity.CategoryId;
            info.CTyCD = propertyIdentity.CTyCD;
            info.ECNm = propertyIdentity.ECNm;
            info.FCatID = propertyIdentity.FCatID;
            info.FCatNm = propertyIdentity.FCatNm;
            info.FPTCD = propertyIdentity.FPTCD;
            info.FPTNm = propertyIdentity.FPTNm;
            info.INm = propertyIdentity.INm;
            info.ITyCD = propertyIdentity.ITyCD;
            info.IFTyId = propertyIdentity.IFTyId;
            info.PNm = propertyIdentity.PNm;
            info.PT = propertyIdentity.PT;
            info.CloudPropertyGuid = propertyIdentity.CloudPropertyGuid;
            info.GuidValue = propertyIdentity.GuidValue;
            info.RUid = uniqueId;
            return info;
        }
        public PropertyIdentityInfo()
        {
        }
        /// <summary>
        /// All parameters are optional and map one-to-one onto the properties, RUid included.
        /// </summary>
        public PropertyIdentityInfo(string rUid = null,
                                    string cloudPropertyGuid = null,
                                    int? pt = null, 
                                    int? iTyCD = null, 
                                    long? catId = null, 
                                    string pNm = null, 
                                    string iNm = null, 
                                    int? fPTCD = null, 
                                    string fPTNm = null, 
                                    string fCatNm = null, 
                                    long? fCatID = null, 
                                    int? cTyCD = null, 
                                    string eCNm = null, 
                                    string guidValue = null,
                                    string iFTyId = null)
        {
            this.RUid = rUid;
            this.CloudPropertyGuid = cloudPropertyGuid;
            this.PT = pt;
            this.ITyCD = iTyCD;
            this.CatId = catId;
            this.PNm = pNm;
            this.INm = iNm;
            this.FPTCD = fPTCD;
            this.FPTNm = fPTNm;
            this.FCatNm = fCatNm;
            this.FCatID = fCatID;
            this.CTyCD = cTyCD;
            this.ECNm = eCNm;
            this.GuidValue = guidValue;
            this.IFTyId = iFTyId;
        }
        #region Public Props
        /// <summary>
        /// Set from the uniqueId argument of Create, which is the element's UniqueId when built
        /// from an element.
        /// </summary>
        [JsonProperty(PropertyName = "RUid")]
        public string RUid { get; set; }
        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }
        [JsonProperty(PropertyName = "PT")]
        public int? PT { get; set; }
        [JsonProperty(PropertyName = "ITyCD")]
        public int? ITyCD { get; set; }
        [JsonProperty(PropertyName = "CatId")]
        public long? CatId { get; set; }
        [JsonProperty(PropertyName = "PNm")]
        public string PNm { get; set; }
        [JsonProperty(PropertyName = "INm")]
        public string INm { get; set; }
        [JsonProperty(PropertyName = "FPTCD")]
        public int? FPTCD { get; set; }
        [JsonProperty(PropertyName = "FPTNm")]
        public string FPTNm { get; set; }
        [JsonProperty(PropertyName = "FCatNm")]
        public string FCatNm { get; set; }
        [JsonProperty(PropertyName = "FCatID")]
        public long? FCatID { get; set; }
        [JsonProperty(PropertyName = "CTyCD")]
        public int? CTyCD { get; set; }
        [JsonProperty(PropertyName = "ECNm")]
        public string ECNm { get; set; }
        [JsonProperty(PropertyName = "GuidValue")]
        public string GuidValue { get; set; }
        [JsonProperty(PropertyName = "IFTyId")]
        public string IFTyId { get; set; }
        #endregion
    }
    /// <summary>
    /// Pairs a full PropertyIdentity with RUid and RId values. Serialization writes PI as a nested
    /// object under PropertyIdentity's own short keys.
    /// </summary>
    [System.Serializable]
    public class PropertyInstanceIdentityInfo
    {
        public PropertyInstanceIdentityInfo()
        {

        }
        /// <summary>
        /// Stores the three arguments as given, without validation.
        /// </summary>
        public PropertyInstanceIdentityInfo(string rUid = null, 
                                            long? rId = null, 
                                            PropertyIdentity pi = null)
        {
            this.RUid = rUid;
            this.RId = rId;
            this.PI = pi;
        }
        #region Public Props
        [JsonProperty(PropertyName = "RUid")]
        public string RUid { get; set; }
        [JsonProperty(PropertyName = "RId")]
        public long? RId { get; set; }
        [JsonProperty(PropertyName = "PI")]
        public PropertyIdentity PI { get; set; }
        #endregion
    }
    /// <summary>
    /// Stores ROrCUid, RId and ChTy as given, with no logic beyond storage and JSON naming.
    /// </summary>
    [System.Serializable]
    public class PropertyInstanceTransformInfo
    {
        public PropertyInstanceTransformInfo()
        {

        }
        public PropertyInstanceTransformInfo(string rOrCUid = null,
                                             long? rId = null, 
                                             int? chTy = null)
        {
            this.ROrCUid = rOrCUid;
            this.RId = rId;
            this.ChTy = chTy;
        }
        #region Public Props
        [JsonProperty(PropertyName = "ROrCUid")]
        public string ROrCUid { get; set; }
        [JsonProperty(PropertyName = "RId")]
        public long? RId { get; set; }
        [JsonProperty(PropertyName = "ChTy")]
        public int? ChTy { get; set; }
        #endregion
    }
    /// <summary>
    /// Reduced destination record built by MappingStateV2.SetDestinationPI and read back in
    /// GetDestinationPI. Only these four values survive that round trip.
    /// </summary>
    [System.Serializable]
    public class PropertyTransformInfo
    {
        public PropertyTransformInfo()
        {

        }
        /// <summary>
        /// All parameters are optional, so SetDestinationPI's object initializer and named-argument
        /// calls both work.
        /// </summary>
        public PropertyTransformInfo(string cloudPropertyGuid = null, 
                                     string pNm = null, 
                                     string iNm = null, 
                                     string guidValue = null)
        {
            this.CloudPropertyGuid = cloudPropertyGuid;
            this.PNm = pNm;
            this.INm = iNm;
            this.GuidValue = guidValue;
        }
        #region Public Props
        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }
        [JsonProperty(PropertyName = "PNm")]
        public string PNm { get; set; }
        [JsonProperty(PropertyName = "INm")]
        public string INm { get; set; }
        [JsonProperty(PropertyName = "GuidValue")]
        public string GuidValue { get; set; }
        #endregion
    }
    #endregion
}
