/*
 * Models one Revit property (family, system family, shared parameter, subcategory or line style,
 * material, pattern, view filter or view template) as a bindable, JSON-mapped record whose
 * identity depends on its PropertyType code. The factory overloads build instances either from
 * Revit objects and wrappers or from a CloudProperty, filling only the fields that matter for that
 * type. AreConceptuallyEqual then compares two instances using just those fields. Each setter
 * raises change notices for its own property and for every computed caption that reads it, so
 * bound views stay current.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.Properties;
using Soap.Utils;

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Soap.Models;

/// <summary>
/// User facing representative of Revit's Infrastructure of properties.
/// Identity of a <see cref="PropertyIdentifier"/> is derived from its <see cref="PropertyType"/> and, depending on that type,
/// from <see cref="ItemName"/>, <see cref="ParentName"/>, <see cref="CategoryId"/>, <see cref="GuidValue"/> and <see cref="ItemForgeTypeId"/>.
/// </summary>
[Serializable]
[DataContract(IsReference = true)]
public class PropertyIdentifier : NotifyPropertyBase
{
    /// <summary>
    /// Category id that the object-based factory assigns before a type-specific branch overrides
    /// it; it is static and writable, so changing it affects every later identifier.
    /// </summary>
    public static long DEFAULT_CATEGORYID = 0;
    public static long DEFAULT_ITEMTYPECODE = -1;

    private string cloudPropertyGuid;

    /// <summary>
    /// The GUID of the <see cref="CloudProperty"/> which is currently mapped to this PropertyIdentifier.
    /// </summary>
    public string CloudPropertyGuid
    {
        get => cloudPropertyGuid;
        set
        {
            // Ordinal string comparison; an unchanged value returns early and raises no change
            // notice.
            if (string.Equals(cloudPropertyGuid, value))
            {
                return;
            }

            cloudPropertyGuid = value;
            RaisePropertyChanged(nameof(CloudPropertyGuid));
        }
    }

    /// <summary>
    /// Creates a <see cref="PropertyIdentifier"/> with the specified <paramref name="newItemName"/>
    /// </summary>
    /// <param name="elementOrCategory"><inheritdoc cref="CreatePropertyIdentifier(object,MelreNix.Model.PropertyType?)"/></param>
    /// <param name="propertyType"><inheritdoc cref="CreatePropertyIdentifier(object, MelreNix.Model.PropertyType?)" path="/param[@name='propertyType']"/></param>
    /// <param name="newItemName">The name of the new created PropertyIdentifier</param>
    /// <returns></returns>
    public static PropertyIdentifier CreatePropertyIdentifier(object elementOrCategory, MelreNix.Model.PropertyType? propertyType, string newItemName)
    {
        // The two-argument overload returns null when elementOrCategory or propertyType is null,
        // so callers must supply both before ItemName is assigned here.
        PropertyIdentifier item = CreatePropertyIdentifier(elementOrCategory, propertyType);
        item.ItemName = newItemName;
        return item;
    }

    /// <summary>
    /// Creates a <see cref="PropertyIdentifier"/> with the specified <paramref name="newItemName"/>
    /// </summary>
    /// <param name="cloudProperty">The <see cref="CloudProperty"/> from which to create the PropertyIdentifier</param>
    /// <param name="propertyType"><inheritdoc cref="CreatePropertyIdentifier(Soap.Models.CloudProperty,MelreNix.Model.PropertyType?)" path="/param[@name='propertyType']"/></param>
    /// <param name="newItemName">The name of the new created PropertyIdentifier</param>
    /// <returns></returns>
    public static PropertyIdentifier CreatePropertyIdentifier(CloudProperty cloudProperty, MelreNix.Model.PropertyType? propertyType, string newItemName)
    {
        // Returns null when propertyType is null, so a type must be given before ItemName is set
        // on the result.
        PropertyIdentifier item = CreatePropertyIdentifier(cloudProperty, propertyType);
        item.ItemName = newItemName;
        return item;
    }

    /// <summary>
    /// Builds a new ForgeTypeId on every read, and gives null while ItemForgeTypeId is null or
    /// empty.
    /// </summary>
    public ForgeTypeId ItemForgeTypeIdObject => string.IsNullOrEmpty(ItemForgeTypeId) ? null : new ForgeTypeId(ItemForgeTypeId);

    /// <summary>
    /// Gets a value representing the very smallest value we need to explicitly specify to identify
    /// this property identifier.
    /// </summary>
    public string SmallestIdentifyingPropertyValue => PropertyType == 102 ? GuidValue : ItemName;

    /// <summary>
    /// <inheritdoc cref="NameWithSuffix"/>
    /// </summary>
    public string CaptionWithSuffix => NameWithSuffix;

    /// <summary>
    /// Gets the string explicitly for use in MAIN PROPERTIES GRID. Returns <see cref="ItemName"/> appended with <see cref="ParentItemSuffix"/>.
    /// </summary>
    public string NameWithSuffix => ItemName + ParentItemSuffix;

    /// <summary>
    /// Returns the parent item suffix if necessary, otherwise empty string.
    /// </summary>
    public string ParentItemSuffix => PropertyType == 100 && string.IsNullOrEmpty(ParentName) ? Resources.Common_FamilySuffix : string.Empty;

    /// <summary>
    /// The shortened form of <see cref="GuidValue"/>.
    /// </summary>
    public string ShortGuid => RevitUtils.SharedParams.GetShortGuid(GuidValue);

    /// <summary>
    /// Returns <see cref="ItemName"/> + <see cref="ShortGuid"/>
    /// </summary>
    public string SharedParameterCaption => "- " + ItemName + ShortGuid;


    /// <summary>
    /// Resolves the input in order: a wrapper with a UPI, an unwrapped data object, an existing
    /// PropertyIdentifier, a CloudProperty, and finally a Revit object matched by propertyType;
    /// anything else yields null.
    /// </summary>
    public static PropertyIdentifier CreatePropertyIdentifier(object elementOrCategory, MelreNix.Model.PropertyType? propertyType)
    {
        if (elementOrCategory is IPropertyItem wrapper)
        {
            // A wrapper that already carries a UPI is converted directly, and its data object is
            // never inspected.
            if (wrapper?.UPI is not null)
            {
                return wrapper?.UPI?.AsPropertyIdentifier();
            }

            // Without a UPI the wrapped data object replaces the input, so the checks below see
            // the unwrapped value.
            elementOrCategory = wrapper.GetDataObject();
        }

        if (elementOrCategory is PropertyIdentifier propertyIdentifier)
        {
            // The same instance is returned, not a copy, so later changes by the caller affect the
            // original.
            return propertyIdentifier;
        }

        if (elementOrCategory is CloudProperty prop)
        {
            return CreatePropertyIdentifier(prop, propertyType);
        }

        // Both a non-null object and a non-null type are required; otherwise the method falls
        // through to return null.
        if (elementOrCategory is not null && propertyType is not null)
        {
            PropertyIdentifier pi = new();
            // The as-cast gives null for non-Element inputs such as Category or
            // SharedParameterElementInfo, which the branches below test through elementOrCategory
            // instead.
            Element element = elementOrCategory as Element;

            // Defaults applied before the switch; any type with no matching case, or an object
            // that fits no branch, keeps them and leaves ItemName null.
            pi.PropertyIdentifierId = 0;
            pi.PropertyType = (int)propertyType.Value;
            pi.CategoryId = DEFAULT_CATEGORYID;
            pi.ItemForgeTypeId = null;

            switch (propertyType)
            {
                case MelreNix.Model.PropertyType.ExternalFamily:
                {
                    if (element is FamilySymbol fs)
                    {
                        pi.ItemName = fs.Name;
                        pi.ParentName = fs.Family?.Name;
                        // If the symbol's family or its category id is missing, CategoryId becomes
                        // null rather than DEFAULT_CATEGORYID.
                        pi.CategoryId = fs?.Family?.FamilyCategoryId?.GetIdValue();
                    }
                    else if (element is Family f)
                    {
                        // A bare Family sets no ParentName, so with type 100 ParentItemSuffix
                        // appends the family suffix to its caption.
                        pi.ItemName = element.Name;
                        pi.CategoryId = f?.FamilyCategoryId?.GetIdValue();
                    }

                    break;
                }
                case MelreNix.Model.PropertyType.SystemFamily:
                {
                    if (element is ElementType et)
                    {
                        pi.ItemName = et.Name;
                        pi.ParentName = et.FamilyName;

                        // Falls back to DEFAULT_CATEGORYID when the type has no category.
                        pi.CategoryId = et?.Category?.Id?.GetIdValue() ?? DEFAULT_CATEGORYID;
                    }

                    break;
                }
                case MelreNix.Model.PropertyType.SharedParameter:
                {
                    if (element is SharedParameterElement sharedParam)
                    {
                        InternalDefinition def = sharedParam?.GetDefinition();
                        // When the element returns no definition, every name, GUID and type field
                        // keeps its default.
                        if (def is not null)
                        {
                            // Stores the definition's data type as its TypeId string;
                            // ItemForgeTypeIdObject rebuilds the object from it on demand.
                            pi.ItemForgeTypeId = ForgeTypeUtils.GetForgeTypeIdForDefinition(def)?.TypeId?.ToString();
                            pi.ItemName = def.Name;
                            pi.GuidValue = sharedParam.GuidValue.ToString();
                            pi.SharedParameterInfo = Models.SharedParameterInfo.Create(sharedParam);
                        }
                    }
                    else if (elementOrCategory is SharedParameterElementInfo sharedParam2)
                    {
                        pi.ItemForgeTypeId = sharedParam2.SharedParameterInfo?.ParameterTypeForgeTypeId;
                        pi.ItemName = sharedParam2.Name;
                        pi.GuidValue = sharedParam2.Guid;
                        pi.SharedParameterInfo = sharedParam2?.SharedParameterInfo?.Clone();
                    }

                    break;
                }
                case MelreNix.Model.PropertyType.LineStyle:
                case MelreNix.Model.PropertyType.Subcategory:
                {
                    // Line styles and subcategories share code 106, so both kinds of input produce
                    // identifiers that AreConceptuallyEqual can match to each other.
                    pi.PropertyType = 106;
                    if (element is not null)
                    {
                        pi.ItemName = element.Name;
                        pi.CategoryId = RevitUtils.GetParentCategoryId(element);
                        pi.ParentName = RevitUtils.GetParentCategoryName(element);
                        // When the parent category has no name but has an id, the id text becomes
                        // ParentName, so a parent id of 42 yields ParentName "42".
                        if (string.IsNullOrEmpty(pi.ParentName))
                        {
                            if (pi.CategoryId != null)
                            {
                                pi.ParentName = pi.CategoryId.ToString();
                            }
                        }
                    }
                    else if (elementOrCategory is Category cat)
                    {
                        pi.ItemName = cat.Name;
                        // A Category with no parent gets CategoryId 0 and a null ParentName.
                        pi.CategoryId = cat?.Parent?.Id?.GetIdValue() ?? 0;
                        pi.ParentName = cat?.Parent?.Name;
                    }
                    break;
                }
                case MelreNix.Model.PropertyType.Material:
                case MelreNix.Model.PropertyType.FillPattern:
                case MelreNix.Model.PropertyType.LinePattern:
                case MelreNix.Model.PropertyType.ViewFilter:
                case MelreNix.Model.PropertyType.ViewTemplate:
                    // These types are identified by name alone, matching the name-only comparison
                    // in AreConceptuallyEqual.
                    if (element != null)
                    {
                        pi.ItemName = element.Name;
                    }
                    break;
            }

            return pi;
        }

        return null;
    }

    /// <summary>
    /// Creates a new property identifer from the given <paramref name="cloudProperty"/>. Property type must be valid.
    /// </summary>
    /// <param name="cloudProperty"></param>
    /// <param name="propertyType"></param>
    /// <returns></returns>
    public static PropertyIdentifier CreatePropertyIdentifier(CloudProperty cloudProperty, MelreNix.Model.PropertyType? propertyType)
    {
        // A null propertyType yields null; cloudProperty and its PropertyBasicInfo are read
        // unguarded, so both must be non-null.
        if (propertyType is not null)
        {
            // Only type, trimmed name and cloud GUID are set; category, parent, GUID value and
            // forge type stay null. LineStyle is stored as Subcategory, matching the object-based
            // factory.
            return new PropertyIdentifier
            {
                PropertyType = (int)(propertyType.Value == MelreNix.Model.PropertyType.LineStyle 
                    ? MelreNix.Model.PropertyType.Subcategory 
                    : propertyType.Value),
                ItemName = cloudProperty.PropertyBasicInfo.PropertyName?.Trim(),
                CloudPropertyGuid = cloudProperty.CloudPropertyGuid
            };
        }

        return null;
    }

    /// <summary>
    /// Returns true if this <see cref="PropertyIdentifier"/> and <paramref name="other"/> PropertyIdentifier are conceptually the same.<br></br>
    /// These are PropertyIdentifiers whom the following properties are equal between each-other:
    /// <list type="bullet">
    ///     <item><description><see cref="PropertyType"/></description></item>
    ///     <item><description><see cref="ItemName"/></description></item>
    ///     <item><description><see cref="GuidValue"/></description></item>
    ///     <item><description><see cref="CategoryId"/></description></item>
    ///     <item><description><see cref="ParentName"/></description></item>
    ///     <item><description><see cref="ItemForgeTypeId"/></description></item>
    /// </list>
    /// </summary>
    /// <param name="other"></param>
    /// <param name="ignoreCase"></param>
    /// <returns></returns>
    public virtual bool AreConceptuallyEqual(PropertyIdentifier other, bool ignoreCase = false) => AreConceptuallyEqual(this, other, ignoreCase);

    /// <summary>
    /// Returns true if <paramref name="one"/> PropertyIdentifier and <paramref name="two"/> PropertyIdentifier are conceptually the same.<br></br>
    /// These are PropertyIdentifiers whom the following properties are equal between each-other:
    /// <list type="bullet">
    ///     <item><description><see cref="PropertyType"/></description></item>
    ///     <item><description><see cref="ItemName"/></description></item>
    ///     <item><description><see cref="GuidValue"/></description></item>
    ///     <item><description><see cref="CategoryId"/></description></item>
    ///     <item><description><see cref="ParentName"/></description></item>
    ///     <item><description><see cref="ItemForgeTypeId"/></description></item>
    /// </list>
    /// </summary>
    /// <param name="one"></param>
    /// <param name="two"></param>
    /// <param name="ignoreCase"></param>
    /// <returns></returns>
    public static bool AreConceptuallyEqual(PropertyIdentifier one, PropertyIdentifier two, bool ignoreCase = false)
    {
        // Any null argument gives false, including two nulls.
        if ((two == null) || (one == null))
        {
            return false;
        }

        // A missing type becomes 0, which the check below rejects, so untyped identifiers never
        // match anything.
        int propTypeOne = one.PropertyType ?? 0;
        int propTypeTwo = two.PropertyType ?? 0;

        //LineStyle and Subcategory are identical
        if (propTypeOne == 1000)
        {
            propTypeOne = 106;
        }

        if (propTypeTwo == 1000)
        {
            propTypeTwo = 106;
        }

        // propertyTypes must exist and be equal

        if (propTypeOne != propTypeTwo || propTypeOne == 0)
        {
            return false;
        }

        //Sort out lambdas
        Func<bool> catIdLam = () => (two.CategoryId ?? 0) == (one.CategoryId ?? 0);
        Func<bool> itemForgeLam = () => string.Equals(two.ItemForgeTypeId, one.ItemForgeTypeId);
        Func<bool> parentNameLam = () => string.Equals(two.ParentName, one.ParentName);
        Func<bool> itemNameLam = () => string.Equals(two.ItemName, one.ItemName);
        // Both GUIDs must be non-empty and are compared ignoring case; two shared parameters with
        // empty GUIDs never match, even when every other field is equal.
        Func<bool> guidValLam = () => !string.IsNullOrEmpty(one.GuidValue) && !string.IsNullOrEmpty(two.GuidValue) && string.Equals(two.GuidValue, one.GuidValue, StringComparison.InvariantCultureIgnoreCase);

        // ignoreCase affects only ItemName; ParentName and ItemForgeTypeId stay ordinal.
        if (ignoreCase)
        {
            itemNameLam = () => string.Equals(two.ItemName, one.ItemName, StringComparison.InvariantCultureIgnoreCase);
        }

        switch (propTypeOne)
        {
            case 100: //family
            case 101: //system family
                // Families match on name and parent name, so "Type A" under "Door" does not match
                // "Type A" under "Window".
                return itemNameLam() && parentNameLam();
            case 102: //shared parameter
                // Shared parameters ignore ItemName: a renamed parameter with the same GUID and
                // data type still matches.
                return guidValLam() && itemForgeLam();
            case 106: //Subcategory / LineStyle
            case 1000: //Subcategory / LineStyle
                // Subcategories and line styles also need the same parent category id, with null
                // treated as 0.
                return catIdLam() && itemNameLam() && parentNameLam();
            case 103: //Fill pattern
            case 104: //Line pattern
            case 105: //Materials
            case 107: //View Filter
            case 108: //View Template
            case 109: //View Display
                // These types match on ItemName alone; category and parent are ignored.
                return itemNameLam();
            default:
                // Codes not listed above never compare equal, even to the same instance.
                return false;
        }
    }

    /// <summary>
    /// Returns the caption with suffix, or an empty string when PropertyType is null.
    /// </summary>
    public override string ToString()
    {
        var propTypeStr = string.Empty;
        if (PropertyType != null)
        {
            switch (PropertyType.Value)
            {
                default:
                    propTypeStr = CaptionWithSuffix;
                    break;
            }
        }

        return propTypeStr;
    }

    /// <summary>
    /// Gets a copy of this <see cref="PropertyIdentifier"/> with an identical <see cref="PropertyIdentifierId"/> value as this instance
    /// </summary>
    /// <returns>copy of this <see cref="PropertyIdentifier"/></returns>
    public virtual PropertyIdentifier Clone() => MemberwiseClone() as PropertyIdentifier;

    /// <summary>
    /// The parameterless constructor is the one chosen by new() calls without arguments, such as in
    /// the object-based factory.
    /// </summary>
    public PropertyIdentifier() { }

    /// <summary>
    /// Assigns through the property setters, so change notices fire during construction for every
    /// non-null argument.
    /// </summary>
    public PropertyIdentifier(int? propertyIdentifierId = null,
        int? itemTypeCode = null,
        long? categoryId = null,
        string parentName = null,
        string itemName = null,
        string guidValue = null,
        string itemForgeTypeId = null,
        int? propertyType = null,
        SharedParameterInfo sharedParameterInfo = null)
    {
        PropertyIdentifierId = propertyIdentifierId;
        ItemTypeCode = itemTypeCode;
        CategoryId = categoryId;
        ParentName = parentName;
        ItemName = itemName;
        GuidValue = guidValue;
        ItemForgeTypeId = itemForgeTypeId;
        PropertyType = propertyType;
        SharedParameterInfo = sharedParameterInfo;
    }

    #region Json Mapped Props

    private int? propertyIdentifierId;
    private int? itemTypeCode;
    private long? categoryId;
    private string parentName;
    private string itemName;
    private string guidValue;
    private string itemForgeTypeId;
    private int? propertyType;
    private SharedParameterInfo sharedParameterInfo;

    [JsonProperty(PropertyName = "PropertyIdentifierId")]
    public int? PropertyIdentifierId
    {
        get => propertyIdentifierId;
        set
        {
            if (Equals(propertyIdentifierId, value))
            {
                return;
            }

            propertyIdentifierId = value;
            RaisePropertyChanged(nameof(PropertyIdentifierId));
        }
    }

    [JsonProperty(PropertyName = "ItemTypeCode")]
    public int? ItemTypeCode
    {
        get => itemTypeCode;
        set
        {
            if (Equals(itemTypeCode, value))
            {
                return;
            }

            itemTypeCode = value;
            RaisePropertyChanged(nameof(ItemTypeCode));
        }
    }

    [JsonProperty(PropertyName = "CategoryId")]
    public long? CategoryId
    {
        get => categoryId;
        set
        {
            if (Equals(categoryId, value))
            {
                return;
            }

            categoryId = value;
            RaisePropertyChanged(nameof(CategoryId));
        }
    }

    [JsonProperty(PropertyName = "ParentName")]
    public string ParentName
    {
        get => parentName;
        set
        {
            if (string.Equals(parentName, value))
            {
                return;
            }

            parentName = value;
            // ParentName feeds the suffix, so the captions built from it are notified as well.
            RaisePropertyChanged(nameof(ParentItemSuffix), nameof(NameWithSuffix), nameof(CaptionWithSuffix), nameof(ParentName));
        }
    }

    [JsonProperty(PropertyName = "ItemName")]
    public string ItemName
    {
        get => itemName;
        set
        {
            if (string.Equals(itemName, value))
            {
                return;
            }

            itemName = value;
            // ItemName feeds the identifying value and every caption, so all of them are notified.
            RaisePropertyChanged(nameof(SmallestIdentifyingPropertyValue), nameof(NameWithSuffix), nameof(CaptionWithSuffix),
                nameof(SharedParameterCaption), nameof(ItemName));
        }
    }

    [JsonProperty(PropertyName = "GuidValue")]
    public string GuidValue
    {
        get => guidValue;
        set
        {
            if (string.Equals(guidValue, value))
            {
                return;
            }

            guidValue = value;
            // A new GUID changes the identifying value only for type 102, but the notice is raised
            // for every type.
            RaisePropertyChanged(nameof(SmallestIdentifyingPropertyValue), nameof(ShortGuid), nameof(SharedParameterCaption), nameof(GuidValue));
        }
    }

    [JsonProperty(PropertyName = "ItemForgeTypeId")]
    public string ItemForgeTypeId
    {
        get => itemForgeTypeId;
        set
        {
            if (string.Equals(itemForgeTypeId, value))
            {
                return;
            }

            itemForgeTypeId = value;
            RaisePropertyChanged(nameof(ItemForgeTypeIdObject), nameof(ItemForgeTypeId));
        }
    }

    [JsonProperty(PropertyName = "PropertyType")]
    public int? PropertyType
    {
        get => propertyType;
        set
        {
            if (Equals(propertyType, value))
            {
                return;
            }

            propertyType = value;
            // The type decides both the identifying value (GUID for 102) and whether the family
            // suffix applies (100), so all dependent captions are notified.
            RaisePropertyChanged(nameof(SmallestIdentifyingPropertyValue), nameof(ParentItemSuffix), nameof(NameWithSuffix), nameof(CaptionWithSuffix), nameof(PropertyType));
        }
    }

    [JsonProperty(PropertyName = "SharedParameterInfo")]
    public SharedParameterInfo SharedParameterInfo
    {
        get => sharedParameterInfo;
        set
        {
            // Compared with object.Equals, so an instance that is distinct but equal is ignored
            // only if SharedParameterInfo overrides Equals.
            if (Equals(sharedParameterInfo, value))
            {
                return;
            }

            sharedParameterInfo = value;
            RaisePropertyChanged(nameof(SharedParameterInfo));
        }
    }

    #endregion
}
