/*
 * Classifies which property types, property kinds and individual property items can be synced, and
 * which types have a compare dialog. IsSyncablePropertyItem is the per-item check. It switches on
 * the item's type, and for system families it falls through to the kind list. For shared
 * parameters it asks ParameterAdapter about the item's document and id. The syncable types appear
 * twice, once as a method and once as a property, and both hold the same seven types, so editing
 * one means editing the other.
 */
using MelreNix.Model;
using System.Collections.Generic;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.Utils;
using Soap.Models;
using Soap.GuardianPropertyContract;
using System.Linq;
using p = Soap.Properties;

namespace Soap
{
    public static class GlobalSync
    {
        #region  Public Properties

        /// <summary>
        /// A null type compares unequal to every value here, so it returns false.
        /// </summary>
        public static bool IsSyncablePropertyType(PropertyType? propertyType)
        {
            return propertyType == PropertyType.FillPattern ||
                 propertyType == PropertyType.LineStyle ||
                 propertyType == PropertyType.LinePattern ||
                 propertyType == PropertyType.ViewFilter ||
                 propertyType == PropertyType.ProjectParameter ||
                 propertyType == PropertyType.SharedParameter ||
                 propertyType == PropertyType.SystemFamily;
        }

        /// <summary>
        /// Four of the seven syncable types, leaving out FillPattern, LinePattern and
        /// ProjectParameter.
        /// </summary>
        public static bool DoesPropertyTypeHaveCompareDialog(PropertyType? propertyType)
        {
            return propertyType == PropertyType.LineStyle ||
                    propertyType == PropertyType.SystemFamily ||
                    propertyType == PropertyType.ViewFilter ||
                    propertyType == PropertyType.SharedParameter;
        }

        /// <summary>
        /// Goes through the property below, which builds a fresh list on each call, then checks
        /// membership.
        /// </summary>
        public static bool IsSyncablePropertyKind(GuardianPropertyKinds propertyKind)
        {
            if (SyncableGuardianPropertyKinds.Contains(propertyKind))
                return true;
            return false;
        }

        /// <summary>
        /// Stricter than the type check. ProjectParameter has no case here, so it falls to the
        /// default false even though its type is syncable. Material, Subcategory and ViewTemplate
        /// are listed explicitly as not syncable.
        /// </summary>
        public static bool IsSyncablePropertyItem(IPropertyItem propertyItem)
        {
            // A null item is reported as not syncable instead of throwing.
            if (propertyItem == null) return false;

            var result = false;
            switch (propertyItem.PropertyType)
            {
                case PropertyType.Material:
                case PropertyType.Subcategory:
                case PropertyType.ViewTemplate:
                    break;

                case PropertyType.FillPattern:
                    // Excludes solid fill patterns and the one whose name equals the localized
                    // NoPattern resource. A pattern that is not solid and has any other name
                    // returns true.
                    result = !propertyItem.UPI.FillPatternIsSolid && propertyItem.Name != p.Resources.NoPattern;
                    break;

                case PropertyType.LineStyle:
                    // Line styles without a parent category id are not syncable, which matches the
                    // rule in duplicate detection.
                    result = propertyItem.UPI.ParentCategoryId != null;
                    break;

                case PropertyType.LinePattern:
                case PropertyType.ViewFilter:
                    result = true;
                    break;

                case PropertyType.SystemFamily:
                    // The parent name is converted to a kind enum, and the result depends on
                    // whether that kind is in SyncableGuardianPropertyKinds.
                    result = IsSyncablePropertyKind(propertyItem.UniversalPropertyInfo.ParentName.GetGuardianPropertyKindEnum());
                    break;

                case PropertyType.SharedParameter:
                    // The item's document object is cast to a Revit Document with as, which gives
                    // null when the object is something else.
                    result = ParameterAdapter.IsProjectSharedParameter(propertyItem.DocumentEntityManager.DocumentObject as Autodesk.Revit.DB.Document, propertyItem.GetElementOrCategoryId().GetIdValue());
                    break;
            }
            return result;
        }

        /// <summary>
        /// A new list is allocated on every get, so changing a returned list has no effect on later
        /// calls. It lists the 19 system family kinds whose items sync.
        /// </summary>
        public static List<GuardianPropertyKinds> SyncableGuardianPropertyKinds
        {
            get
            {
                return new List<GuardianPropertyKinds>
                {
                    GuardianPropertyKinds.SystemFamilyType_Arrowhead,
                    GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular,
                    GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter,
                    GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear,
                    GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial,
                    GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates,
                    GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations,
                    GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes,

                    GuardianPropertyKinds.SystemFamilyType_Text,

                    GuardianPropertyKinds.SystemFamilyType_Grid,

                    GuardianPropertyKinds.SystemFamilyType_Level,

                    GuardianPropertyKinds.SystemFamilyType_FilledRegion,

                    GuardianPropertyKinds.SystemFamilyType_SectionTag,
                    GuardianPropertyKinds.SystemFamilyType_ElevationTag,
                    GuardianPropertyKinds.SystemFamilyType_CalloutTag,
                    GuardianPropertyKinds.SystemFamilyType_ViewReference,
                    GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations,
                    GuardianPropertyKinds.SystemFamilyType_TagLabel,

                    GuardianPropertyKinds.SystemFamilyType_Viewport,
                };
            }
        }

        /// <summary>
        /// Unlike the kind list, this one is created once and shared, so changes to it are seen by
        /// all callers. It must stay in step with IsSyncablePropertyType.
        /// </summary>
        public static List<PropertyType> SyncablePropertyTypes { get; } = new List<PropertyType>
        {
            PropertyType.FillPattern ,
            PropertyType.LineStyle   ,
            PropertyType.LinePattern ,
            PropertyType.ViewFilter  ,
            PropertyType.SharedParameter,
            PropertyType.ProjectParameter,
            PropertyType.SystemFamily,
        };

        #endregion

    }
}
