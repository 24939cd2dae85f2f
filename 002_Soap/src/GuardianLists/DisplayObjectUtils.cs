/*
 * Turns Revit elements, load cases, electrical materials, temperature ratings, rebar cover types,
 * element types, enums, id/text pairs, strings and worksets into lists of IDisplayObject for
 * picker lists. Each method maps its input items one to one into a display object and makes no
 * Revit calls except reading the items' properties. Enum entries may be left out through a skip
 * list, and their labels come from the split enum name, a caller's function, or a resource lookup.
 * No state is shared, so the methods can be called in any order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using static Soap.CustomControls.EditableComboBox;
using Soap.GuardianLists.DisplayObject;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianLists
{
    public class DisplayObjectUtils
    {
        /// <summary>
        /// In name-as-value mode each item becomes a key/value pair whose key is the bare Name and
        /// whose value is the prefixed Name, for example prefix "A-" and Name "Wall" give "A-Wall";
        /// otherwise the element itself is wrapped, with the prefix passed along.
        /// </summary>
        public static List<IDisplayObject> GetGuardianListFromElements(IEnumerable<Element> elementList, string prefix = null, bool useElementNameAsValue = false)
        {
            return useElementNameAsValue ?
                elementList.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, $"{prefix ?? String.Empty}{x.Name}"))).ToList<IDisplayObject>()
            :
                elementList.Select(x => ElementBasedDisplayObject.Create(x, prefix)).ToList<IDisplayObject>();

        }

        public static List<IDisplayObject> GetGuardianListFromLoadCases(IEnumerable<LoadCase> loadCases)
        {
            // The value adds the case number in brackets, for example Name "Dead" with Number 1
            // gives "Dead (1)", while the key stays the bare name.
            return loadCases.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, $"{x.Name} ({x.Number})"))).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromInsulationMaterials(IEnumerable<InsulationMaterial> insulationMaterials)
        {
            // Key and value are both the material name.
            return insulationMaterials.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, x.Name))).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromConductorMaterials(IEnumerable<ConductorMaterial> conductorMaterials)
        {
            return conductorMaterials.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, x.Name))).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromTemperatureRatings(IEnumerable<TemperatureRating> temperatureRatings)
        {
            return temperatureRatings.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, x.Name))).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromRebarCoverType(IEnumerable<RebarCoverType> elementList, Units units, ForgeTypeId specTypeId, bool isCalculatedParameter, string prefix = null, bool useElementNameAsValue = false)
        {
            // In name-as-value mode the value is the prefixed name followed by the cover distance,
            // which is converted to text with the document units and the given spec and placed in
            // angle brackets; the key stays the bare name.
            return useElementNameAsValue ?
                elementList.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, $"{prefix ?? String.Empty}{x.Name} <{SoapCommonUtils.RevitConvertUnitToString(units, specTypeId, x.CoverDistance, false, isCalculatedParameter, false)}>"))).ToList<IDisplayObject>()
            :
                elementList.Select(x => ElementBasedDisplayObject.Create(x, prefix)).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromElementTypes(IEnumerable<ElementType> elementTypeList, string separatorStart, string separatorEnd)
        {
            // The type name is added to the family name part, inside the given separators, only
            // when it differs from the family name; a null separator counts as empty text.
            return elementTypeList.Select(x => KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(x.Name, $"{x.FamilyName}s{(x.FamilyName == x.Name ? String.Empty : $"{separatorStart ?? String.Empty}{x.Name}{separatorEnd ?? String.Empty}")}"))).ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromEnum(Type enumType, params int[] skipEnums)
        {
            List<IDisplayObject> displayObjects = new List<IDisplayObject>();
            // A null enum type yields an empty list rather than null.
            if (enumType != null)
            {
                foreach (var enumValue in Enum.GetValues(enumType))
                {
                    // Skipped values are matched by comparing each skip number with the enum value
                    // cast to int; a null skip array skips nothing.
                    if ((skipEnums == null || !skipEnums.Any(x => x == (int)enumValue)))
                    {
                        // The label is the enum member name split at its camel-case boundaries.
                        string enumString = StringUtils.SplitCamelCase(Enum.GetName(enumType, enumValue));

                        displayObjects.Add(EnumBaseDisplayObject.Create(enumType, enumString, enumValue));
                    }
                }
            }
            return displayObjects;
        }

        public static List<IDisplayObject> GetGuardianListFromEnum<T>(Func<T, string> labelProviderFunc, params T[] skipEnums)
            where T : struct, IConvertible
        {
            var guardianListItems = new List<IDisplayObject>();
            var resultEnumType = typeof(T);
            if (resultEnumType != null)
            {
                var enumValues = Enum.GetValues(resultEnumType);
                foreach (var enumValue in enumValues)
                {
                    var enumMember = (T)enumValue;
                    // Skipped members are matched with Equals on the enum value itself, so the
                    // skip list needs no numeric cast.
                    if (skipEnums is null || !skipEnums.Any(x => x.Equals(enumMember)))
                    {
                        // The caller's function supplies the whole label, so no camel-case
                        // splitting happens here.
                        var enumStringProcessed = labelProviderFunc.Invoke(enumMember);
                        guardianListItems.Add(EnumBaseDisplayObject.Create(resultEnumType, enumStringProcessed, enumValue));
                    }
                }
            }
            return guardianListItems;
        }

        public static List<IDisplayObject> GetGuardianListFromEnum<T>(params T[] skipEnums)
            where T : struct, IConvertible
        {
            var guardianListItems = new List<IDisplayObject>();
            var resultEnumType = typeof(T);
            if (resultEnumType != null)
            {
                foreach (var enumValue in Enum.GetValues(resultEnumType))
                {
                    var enumMember = (T)enumValue;
                    if (skipEnums is null || !skipEnums.Any(x => x.Equals(enumMember)))
                    {
                        var enumString = StringUtils.SplitCamelCase(Enum.GetName(resultEnumType, enumValue));

                        guardianListItems.Add(EnumBaseDisplayObject.Create(resultEnumType, enumString, enumValue));
                    }
                }
            }
            return guardianListItems;
        }

        public static List<IDisplayObject> GetLocalizedGuardianListFromEnum<T>(params T[] skipEnums)
            where T : struct, IConvertible
        {
            var guardianListItems = new List<IDisplayObject>();
            var resultEnumType = typeof(T);
            if (resultEnumType != null)
            {
                foreach (var enumValue in Enum.GetValues(resultEnumType))
                {
                    var enumMember = (T)enumValue;
                    if (skipEnums is null || !skipEnums.Any(x => x.Equals(enumMember)))
                    {
                        var enumString = StringUtils.SplitCamelCase(Enum.GetName(resultEnumType, enumValue));

                        // The resource key is the enum type name, an underscore and the split name
                        // with its spaces removed, for example type "Side" and member "TopFace"
                        // give "Side_TopFace".
                        string localizedEnumString = Resources.ResourceManager.GetString($"{resultEnumType.Name}_{enumString.Replace(" ", "")}");
                        // A missing or empty resource falls back to the split, unlocalized name.
                        if (string.IsNullOrEmpty(localizedEnumString))
                            localizedEnumString = enumString;

                        guardianListItems.Add(EnumBaseDisplayObject.Create(resultEnumType, localizedEnumString, enumValue));
                    }
                }
            }
            return guardianListItems;
        }

        internal static List<IDisplayObject> GetGuardianListFromIdTextPairs(List<KeyValuePair<int, string>> idTextPairs)
        {
            // Null input gives null rather than an empty list.
            if (idTextPairs is null)
                return null;

            // Each pair keeps its integer id as the key and its text as the display value.
            var pairs = idTextPairs.Select(x => KeyValueBasedDisplayObject.Create(x));

            return pairs is null ? null : pairs.ToList<IDisplayObject>();
        }

        internal static List<IDisplayObject> GetGuardianListFromStringList(List<string> stringList)
        {
            // Null input gives null rather than an empty list.
            if (stringList is null)
                return null;

            var pairs = stringList.Select(x => StringDisplayObject.Create(x));

            return pairs is null ? null : pairs.ToList<IDisplayObject>();
        }

        public static List<IDisplayObject> GetGuardianListFromWorksets(IEnumerable<Workset> elementList, string prefix = null)
        {
            // The key is the workset's integer id and the text is its name; the prefix is not
            // applied here.
            return elementList.Select(x => KeyValueBasedDisplayObject.Create(new KeyValuePair<int, string>(x.Id.IntegerValue, x.Name))).ToList<IDisplayObject>();
        }
    }
}
