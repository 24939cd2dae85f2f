/*
 * Collects old-to-new mapping pairs for preview, grouped by the working set they belong to, and
 * holds the fixed restrictions that decide which property identifiers may be mapped. Callers add
 * pairs through WorkingSetMappingPreviewCollection, which finds or creates the group for a working
 * set and hands each pair to WorkingSetMappingPreview. That group drops pairs whose old and new
 * sides are conceptually equal, and pairs already present. MappingRestrictionConfig lazily builds
 * a per-property-type list of restriction specifiers and a list of built-in line styles on first
 * use. IsValidForMapping then checks an identifier against those lists and a few coded rules.
 */
#region Namespaces
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Mappings;
using Soap.Messaging;
using Soap.Models;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
#endregion

namespace Soap.Mapping
{
    /// <summary>
    /// Holds one preview group per working set. Groups are created on demand, and their order in
    /// the list is the order in which each working set was first seen.
    /// </summary>
    public class WorkingSetMappingPreviewCollection
    {
        public List<WorkingSetMappingPreview> WorkingSetMappingPreviewList { get; set; } = new List<WorkingSetMappingPreview>();

        /// <summary>
        /// Merges another collection pair by pair rather than appending its groups, so groups for
        /// the same working set combine and duplicate pairs are filtered again here.
        /// </summary>
        public void Add(WorkingSetMappingPreviewCollection anotherCollection)
        {
            if (anotherCollection?.WorkingSetMappingPreviewList?.Any() == true)
            {
                foreach (var preview in anotherCollection.WorkingSetMappingPreviewList)
                {
                    Add(preview.MappingWorkingSet, preview.MappingPreviews);
                }
            }
        }

        /// <summary>
        /// mappingPreviews must not be null, since foreach over a null list throws.
        /// </summary>
        public void Add(EntityMappingWorkingSet mappingWorkingset, List<MappingPreview> mappingPreviews)
        {
            foreach (var mappingPreview in mappingPreviews)
            {
                Add(mappingWorkingset, mappingPreview);
            }
        }

        public void Add(EntityMappingWorkingSet mappingWorkingset, MappingPreview mappingPreview)
        {
            var previewset = GetPreviewset(mappingWorkingset);
            previewset.AddMappingPair(mappingPreview);
        }

        public void Add(EntityMappingWorkingSet mappingWorkingset, MappingInfo oldMapping, MappingInfo newMapping)
        {
            var previewset = GetPreviewset(mappingWorkingset);
            previewset.AddMappingPair(oldMapping, newMapping);
        }

        /// <summary>
        /// Matches groups by reference identity, so two distinct working-set objects with equal
        /// contents get separate groups. A group is created and stored the first time its working
        /// set is seen.
        /// </summary>
        private WorkingSetMappingPreview GetPreviewset(EntityMappingWorkingSet mappingWorkingset)
        {
            var existingPreviewset = WorkingSetMappingPreviewList.FirstOrDefault(x => ReferenceEquals(x.MappingWorkingSet, mappingWorkingset));
            if (existingPreviewset is null)
            {
                var newPreviewset = new WorkingSetMappingPreview(mappingWorkingset);
                WorkingSetMappingPreviewList.Add(newPreviewset);

                return newPreviewset;
            }
            else
            {
                return existingPreviewset;
            }
        }
    }

    public class WorkingSetMappingPreview
    {
        public EntityMappingWorkingSet MappingWorkingSet { get; set; }
        public List<MappingPreview> MappingPreviews { get; set; }

        public bool HasPreviews
        {
            get
            {
                var mappingPreviews = this.MappingPreviews;
                if (mappingPreviews == null)
                {
                    return false;
                }

                return mappingPreviews.Any();
            }
        }

        public WorkingSetMappingPreview(EntityMappingWorkingSet mappingWorkingSet)
        {
            MappingWorkingSet = mappingWorkingSet;
            MappingPreviews = new List<MappingPreview>();
        }

        /// <summary>
        /// Keeps the passed list as is. A null list makes HasPreviews false, but AddMappingPair
        /// would then throw.
        /// </summary>
        public WorkingSetMappingPreview(EntityMappingWorkingSet mappingWorkingSet, List<MappingPreview> mappingPreviews)
        {
            MappingWorkingSet = mappingWorkingSet;
            MappingPreviews = mappingPreviews;
        }

        public void AddMappingPair(MappingInfo oldMappingInfo, MappingInfo newMappingInfo)
        {
            var mappingPreview = new MappingPreview(oldMappingInfo, newMappingInfo);
            AddMappingPair(mappingPreview);
        }

        /// <summary>
        /// A pair is skipped when its old and new sides are conceptually equal, meaning nothing
        /// changes. It is also skipped when an existing entry matches it on both the old and the
        /// new side. A pair that matches on only one side is still added.
        /// </summary>
        public void AddMappingPair(MappingPreview mappingPreview)
        {
            if (!mappingPreview.AreOldNewSame())
            {
                var duplicateFound = MappingPreviews.Any(x => MappingInfo.AreConceptuallyEqual(x.OldMappingInfo, mappingPreview.OldMappingInfo, true)
                && MappingInfo.AreConceptuallyEqual(x.NewMappingInfo, mappingPreview.NewMappingInfo, true));

                if (!duplicateFound)
                {
                    MappingPreviews.Add(mappingPreview);
                }
            }
        }
    }

    public class MappingPreview
    {
        public MappingInfo OldMappingInfo { get; set; }
        public MappingInfo NewMappingInfo { get; set; }

        public MappingPreview(MappingInfo oldMappingInfo, MappingInfo newMappingInfo)
        {
            OldMappingInfo = oldMappingInfo;
            NewMappingInfo = newMappingInfo;
        }

        /// <summary>
        /// Compares with the same conceptual equality and flag that the duplicate check uses.
        /// </summary>
        public bool AreOldNewSame()
        {
            return MappingInfo.AreConceptuallyEqual(OldMappingInfo, NewMappingInfo, true);
        }
    }

    public class OldNewMappingInfoEqualityComparer: IEqualityComparer<Tuple<MappingInfo, MappingInfo>>
    {
        /// <summary>
        /// Created lazily on first access and then reused.
        /// </summary>
        private static OldNewMappingInfoEqualityComparer _instance;
        public static OldNewMappingInfoEqualityComparer Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new OldNewMappingInfoEqualityComparer();
                }
                return _instance;
            }
        }

        public bool Equals(Tuple<MappingInfo, MappingInfo> x, Tuple<MappingInfo, MappingInfo> y)
        {
            // When both tuples are present, their items are compared position by position. When
            // either is null, they are equal only if both are null.
            if (x != null && y != null)
            {
                return MappingInfo.AreConceptuallyEqual(x.Item1, y.Item1, true) && MappingInfo.AreConceptuallyEqual(x.Item2, y.Item2, true);
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>
        /// Every tuple hashes to the same value, so hash-based collections place all entries in one
        /// bucket and decide membership entirely through Equals. This keeps hashing consistent with
        /// a conceptual equality that has no field-based hash.
        /// </summary>
        public int GetHashCode(Tuple<MappingInfo, MappingInfo> obj)
        {
            return 1;
        }
    }

    /// <summary>
    /// Restriction data is built once by PopulateRestrictedProperties. Both lazy getters trigger
    /// that build, and the build also fills the built-in line-style list as a side effect.
    /// </summary>
    public static class MappingRestrictionConfig
    {
        private static Dictionary<MelreNix.Model.PropertyType, List<MappingRestrictionSpecifierBase>> _restrictedProperties;
        private static Dictionary<MelreNix.Model.PropertyType, List<MappingRestrictionSpecifierBase>> RestrictedProperties
        {
            get
            {
                if (_restrictedProperties == null)
                {
                    _restrictedProperties = PopulateRestrictedProperties();
                }
                return _restrictedProperties;
            }
        }

        private static List<PropertyIdentifierWithItemElementId> _allBuitInLineStyles;
        public static List<PropertyIdentifierWithItemElementId> AllBuiltinLineStyles
        {
            get
            {
                // The call fills _allBuitInLineStyles as a side effect; its returned dictionary is
                // not stored here.
                if (_allBuitInLineStyles == null)
                {
                    PopulateRestrictedProperties();
                }
                return _allBuitInLineStyles;
            }
        }

        /// <summary>
        /// forDestination_bothNull selects the side being checked. Null checks both sides
        /// (forSource and forDest true), true checks only the destination (forSource false, forDest
        /// true), and false checks only the source (forSource true, forDest false). When
        /// isForCreationCheck is true, the side flags are ignored.
        /// </summary>
        public static bool IsValidForMapping(PropertyIdentifierWithItemElementId propertyIdentifierToCheck, bool? forDestination_bothNull, bool isForCreationCheck)
        {
            var forSource = !(forDestination_bothNull ?? false);
            var forDest = forDestination_bothNull ?? true;

            if (propertyIdentifierToCheck?.PropertyType != null)
            {
                MelreNix.Model.PropertyType propertyType = (MelreNix.Model.PropertyType)propertyIdentifierToCheck.PropertyType.Value;

                Func<MappingRestrictionSpecifierBase, bool> appliesToUsageExpectedPredicate;
                // For creation checks, only specifiers with PreventItemCreation set count.
                // Otherwise a specifier counts when its AppliesToMappingSource equals forSource,
                // or its AppliesToMappingDestination equals forDest. For example, with a null side
                // argument, any specifier that applies to either side counts.
                if(isForCreationCheck)
                {
                    appliesToUsageExpectedPredicate = (x) => isForCreationCheck == x.PreventItemCreation;
                }
                else
                {
                    appliesToUsageExpectedPredicate = (x) => x.AppliesToMappingSource == forSource || x.AppliesToMappingDestination == forDest;
                }

                switch (propertyType)
                {
                    // Line styles are checked against the Subcategory list, because no LineStyle
                    // key is populated. An identifier that passes the specifiers still goes
                    // through the coded source rules.
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:
                        if (RestrictedProperties[MelreNix.Model.PropertyType.Subcategory].Where(x => appliesToUsageExpectedPredicate(x)).Any(x => x.Matches(propertyIdentifierToCheck)))
                        {
                            return false;
                        }

                        return IsValidForMapping_ImperativeRules(propertyType, propertyIdentifierToCheck, forDestination_bothNull);
                    case MelreNix.Model.PropertyType.SystemFamily:
                        // System families have no coded rules, so only the specifier list decides.
                        return !RestrictedProperties[MelreNix.Model.PropertyType.SystemFamily].Where(x => appliesToUsageExpectedPredicate(x)).Any(x => x.Matches(propertyIdentifierToCheck));
                }
            }

            // Identifiers without a PropertyType, and property types with no case above, are
            // always valid.
            return true;
        }

        /// <summary>
        /// Only the source side of subcategories and line styles is checked here. A
        /// destination-only check (forDestination_bothNull true) always returns true.
        /// </summary>
        public static bool IsValidForMapping_ImperativeRules(MelreNix.Model.PropertyType propertyType, PropertyIdentifierWithItemElementId propertyIdentifierToCheck, bool? forDestination_bothNull)
        {
            var forSource = !(forDestination_bothNull ?? false);
            var forDest = forDestination_bothNull ?? true;

            if (propertyType == MelreNix.Model.PropertyType.Subcategory || propertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                if (forSource)
                {
                    if (propertyIdentifierToCheck.SubCategoryId != null)
                    {
                        // For example, a SubCategoryId of -5 is rejected for the source, while 0
                        // or any positive id falls through to true.
                        var subCatId = ((long)propertyIdentifierToCheck.SubCategoryId);
                        var isValid = !forSource || (subCatId >= 0);  //NOTE: Here, we only verify valid for source!
                        if (!isValid)
                        {
                            return isValid;
                        }
                    }
                    else
                    {
                        // Without a subcategory id, the identifier is rejected when it
                        // conceptually matches any entry of the built-in line-style list, whether
                        // or not that entry also sits in the restriction dictionary.
                        return !AllBuiltinLineStyles.Any(x => x.AreConceptuallyEqual(propertyIdentifierToCheck));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new dictionary and also replaces _allBuitInLineStyles, so calling it again
        /// rebuilds the line-style list with fresh objects. The dictionary holds exactly two keys,
        /// Subcategory and SystemFamily, which are the two the switch above indexes.
        /// </summary>
        public static Dictionary<MelreNix.Model.PropertyType, List<MappingRestrictionSpecifierBase>> PopulateRestrictedProperties()
        {
            var retVal = new Dictionary<MelreNix.Model.PropertyType, List<MappingRestrictionSpecifierBase>>();

            {
                var propType = MelreNix.Model.PropertyType.Subcategory;
                var subcats = new List<MappingRestrictionSpecifierBase>();

                // The field must be assigned before AllBuiltinLineStyles is read below. Reading
                // the getter with the field still null would call this method again.
                _allBuitInLineStyles = new List<PropertyIdentifierWithItemElementId>();

                // Each entry in this block is added both as a restriction specifier and as a
                // built-in line style, so it is rejected by the specifier check as well as by the
                // coded source rule.
                var builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000079L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Area Boundary>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2009018L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Fabric Envelope>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2009019L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Fabric Sheets>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000066L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Room Separation>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000045L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Sketch>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000831L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Space Separation>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000065L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Axis of Rotation>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByPropertyIdentifier(true, true);
                builtInSubCat.PropertyIdentifier = new PropertyIdentifierWithItemElementId((int)propType, null, -2000077L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Insulation Batting Lines>");
                AllBuiltinLineStyles.Add(builtInSubCat.PropertyIdentifier);
                subcats.Add(builtInSubCat);

                retVal.Add(propType, subcats);
            }

            {
                // These entries go only into the built-in line-style list and never into the
                // dictionary, which already holds the Subcategory key. They are therefore rejected
                // only through the coded source rule, when the checked identifier has no
                // subcategory id.
                var propType = MelreNix.Model.PropertyType.Subcategory;

                var cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000287L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Beyond>");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000288L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Centerline>");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000285L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Demolished>");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000286L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Hidden>");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000284L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Overhead>");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2009504L, ((long)BuiltInCategory.OST_Lines), "Lines", "Hidden Lines");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000078L, ((long)BuiltInCategory.OST_Lines), "Lines", "Lines");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000043L, ((long)BuiltInCategory.OST_Lines), "Lines", "Medium Lines");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000042L, ((long)BuiltInCategory.OST_Lines), "Lines", "Thin Lines");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2000044L, ((long)BuiltInCategory.OST_Lines), "Lines", "Wide Lines");
                AllBuiltinLineStyles.Add(cat);

                cat = new PropertyIdentifierWithItemElementId((int)propType, null, -2001033L, ((long)BuiltInCategory.OST_Lines), "Lines", "<Area Based Load Boundary>");
                AllBuiltinLineStyles.Add(cat);
            }

            {
                var propType = MelreNix.Model.PropertyType.SystemFamily;
                var familyNames = new List<MappingRestrictionSpecifierBase>();

                var builtInSubCat = new MappingRestrictionSpecifierByCategory(true, true, propType, (BuiltInCategory)(-2000095));
                familyNames.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByCategory(true, true, propType, (BuiltInCategory)(-2000096));
                familyNames.Add(builtInSubCat);

                builtInSubCat = new MappingRestrictionSpecifierByCategory(true, true, propType, (BuiltInCategory)(-2000196));
                familyNames.Add(builtInSubCat);

                // Besides the three fixed categories, a custom-category specifier joins the
                // SystemFamily list.
                var customCat = new MappingRestrictionSpecifierByCustomCategory(true, true, propType);
                familyNames.Add(customCat);

                retVal.Add(propType, familyNames);
            }

            return retVal;
        }
    }
}
