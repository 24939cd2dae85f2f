/*
 * Wraps either a property item or shared-parameter element info as a list-box row for mapping, and
 * derives its caption, sort key and identifiers from whichever source is set. When
 * shared-parameter element info is present, it takes precedence for the identifier, sort caption
 * and property identifier. Name prefers the property item's UPI instead. Label, separator,
 * suggestion-copy and removal flags mark special rows that order before ordinary ones.
 */
using System;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.Mapping;
using MelreNix.Model;
using Soap.Extensions;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.NewDocLoader.Entity;
using Soap.Properties;

namespace Soap.Mapping;

public class ElementOrCategoryWrapper : IEnhancedListBoxItem
{
    /// <summary>
    /// Chains to the main constructor with no shared-parameter element info, so data for this row
    /// comes only through the property item's UPI.
    /// </summary>
    public ElementOrCategoryWrapper(
        IPropertyItem elementOrCategoryPropertyItem,
        bool isNewItem,
        PropertyType propertyType,
        bool isDestinationFamilyType) : this(elementOrCategoryPropertyItem, isNewItem, propertyType, null)
    {
        IsDestinationFamilyType = isDestinationFamilyType;
    }

    public ElementOrCategoryWrapper(
        IPropertyItem elementOrCategoryPropertyItem,
        bool isNewItem,
        PropertyType propertyType,
        SharedParameterElementInfo sharedParmeterElementInfo = null)
    {
        ElementOrCategoryPropertyItem = elementOrCategoryPropertyItem;
        IsNewItem = isNewItem;
        PropertyType = propertyType;
        SharedParmeterElementInfo = sharedParmeterElementInfo;
    }

    public IPropertyItem ElementOrCategoryPropertyItem { get; set; }
    public SharedParameterElementInfo SharedParmeterElementInfo { get; set; }
    /// <summary>
    /// Uses the element info's shared parameter first and falls back to the UPI's; it is null when
    /// neither source is set.
    /// </summary>
    public SharedParameterInfo SharedParameterInfo => SharedParmeterElementInfo?.SharedParameterInfo ?? UPI?.SharedParameterInfo;
    public bool IsDestinationFamilyType { get; set; }
    public Soap.Mapping.ClientModel.UniversalPropertyInfo UPI => ElementOrCategoryPropertyItem?.UPI;
    public bool IsNewItem { get; set; }

    /// <summary>
    /// NOTE: This means it came from Stage 2 ONLY!! (Revit File).
    /// </summary>
    public bool IsSharedParameter_fromFile { get; set; }

    /// <summary>
    /// NOTE: This means this means it came from a pre-saved Mapping Configuration (The basis must be confirmed in order to import the param)
    /// </summary>
    public bool IsSharedParameter_fromMappingConfig { get; set; }

    /// <summary>
    /// True only when both source flags are false, so a new wrapper counts as coming from the
    /// project until a flag is set.
    /// </summary>
    public bool IsSharedParameter_fromProject => !IsSharedParameter_fromFile && !IsSharedParameter_fromMappingConfig;


    public PropertyType PropertyType { get; set; }

    public string CaptionSuffix
    {
        get
        {
            // The family suffix is added only for external-family UPIs without a parent name;
            // every other case adds nothing.
            if (UPI != null && PropertyType == PropertyType.ExternalFamily && string.IsNullOrEmpty(UPI.ParentName))
            {
                return Resources.Common_FamilySuffix;
            }

            return string.Empty;
        }
    }

    public bool IsCategory => UPI?.IsCategoryType ?? false;
    public bool IsElement => UPI?.IsElementClassType ?? false;
    public bool IsCloudProperty => UPI?.IsCloudPropertyType ?? false;



    public bool IsLabel { get; set; }
    public bool IsSeparator { get; set; }
    public bool IsRemovalMappingDest { get; set; }


    /// <summary>
    /// Returns the cloud GUID string when it is non-empty, otherwise the boxed long Revit id. That
    /// id is -1 when there is no UPI or id wrapper.
    /// </summary>
    public object GetConcreteId_ElementIdIntORCloudGuid()
    {
        if (!string.IsNullOrEmpty(CloudGuidValue))
        {
            return CloudGuidValue;
        }

        return RevitIdIntegerValue;
    }


    public long RevitIdIntegerValue => UPI?.ElementIdWrapper?.ElementIdInt ?? -1;
    public string CloudGuidValue => UPI?.ElementIdWrapper?.CloudPropertyGuid;
    
    public bool IsDuplicateToSelectedEntities { get; set; }
    public bool IsSuggestionCopy { get; set; }


    /// <summary>
    /// Removal rows are valid destinations even with no UPI or shared-parameter info.
    /// </summary>
    public bool IsValidDestinationItem => IsRemovalMappingDest || UPI != null || SharedParmeterElementInfo != null;
    /// <summary>
    /// The one-character rank comes first, then a fixed separator, then the caption. For example, a
    /// separator captioned "Walls" yields "2        ~        Walls" and sorts after labels ("0")
    /// and suggestion copies ("1") but before ordinary rows ("9"). The flags are checked in that
    /// order, so a row that is both a label and a separator ranks "0".
    /// </summary>
    public string CompositeOrderByString => (IsLabel ? "0" : (IsSuggestionCopy ? "1" : (IsSeparator ? "2" : (IsRemovalMappingDest ? "3" : "9")))) + "        ~        " + CaptionSortValue;

    /// <summary>
    /// Element info yields its GUID. Otherwise a shared-parameter type uses the UPI's shared
    /// parameter GUID and any other type uses the UPI name. Each of these is null when the UPI is
    /// missing.
    /// </summary>
    public string SmallestIdentifyingPropertyValue
    {
        get
        {
            if (SharedParmeterElementInfo != null)
            {
               return SharedParmeterElementInfo.Guid; 
            }
            else 
            {
                if (PropertyType == PropertyType.SharedParameter)
                {
                    return UPI?.SharedParameterGuid;
                }
                else
                {
                    return UPI?.Name;
                }
            }
        }
    }

    public string Name => UPI?.Name ?? SharedParmeterElementInfo?.Name;

    public string Label { get; set; }

    /// <summary>
    /// Unlike Name, the sort caption prefers the shared-parameter element info over the property
    /// item.
    /// </summary>
    public string CaptionSortValue => SharedParmeterElementInfo != null ? SharedParmeterElementInfo.Name : ElementOrCategoryPropertyItem?.CaptionSortValue;

    public string CaptionWithSuffix => Caption;

    /// <summary>
    /// ToolTip
    /// </summary>
    public string Caption
    {
        get
        {
            // Label and separator rows show the Label text and skip the name and suffix logic.
            if (IsLabel || IsSeparator)
            {
                return Label;
            }

            // A blank name shows a cleanup hint chosen by property type, instead of an empty
            // caption.
            if (string.IsNullOrWhiteSpace(Name))
            {
                if (PropertyType == PropertyType.SharedParameter)
                {
                    return Resources.ContentLoader_View_CleanupMappingClueForSharedParam;
                }
                else
                {
                    return Resources.ContentLoader_View_CleanupMappingClue;
                }
            }

            return Name + CaptionSuffix;
        }
    }
    

    public string SearchCaption
    {
        get
        {
            return Caption;
        }
    }


    /// <summary>
    /// Builds the identifier from the element info as a shared parameter when it is set, otherwise
    /// from the UPI. It returns null when neither is available.
    /// </summary>
    public PropertyIdentifierWithItemElementId GetPIwID()
    {
        if (SharedParmeterElementInfo != null)
        {
            return PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(
                SharedParmeterElementInfo,
                PropertyType.SharedParameter);
        }
        else
        {
            return UPI?.AsPropertyIdentifierWithItemElementId();
        }
    }


    public static ElementOrCategoryWrapper Copy(ElementOrCategoryWrapper original)
    {
        // Shares the same property item and element info references rather than cloning them, and
        // copies the display flags and label onto the new wrapper.
        var result = new ElementOrCategoryWrapper(original.ElementOrCategoryPropertyItem, original.IsNewItem, original.PropertyType, original.SharedParmeterElementInfo)
        {
            IsDuplicateToSelectedEntities = original.IsDuplicateToSelectedEntities,
            IsLabel = original.IsLabel,
            IsRemovalMappingDest = original.IsRemovalMappingDest,
            IsSeparator = original.IsSeparator,
            Label = original.Label,
            IsSuggestionCopy = original.IsSuggestionCopy
        };
        return result;
    }
}
