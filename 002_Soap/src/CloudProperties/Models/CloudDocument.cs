/*
 * Holds a document's loaded cloud properties together with the sets of GUIDs that mark properties
 * as duplicates of one another, and answers lookups over them. Callers search the flat list by
 * name, GUID or property type, or gather the associated GUID strings that system family type
 * parameters point at, such as centerlines, symbols, tags and raster images. Most symbol and tag
 * queries share one helper that drops blank values and a placeholder, normalises the separator and
 * removes repeats. The add and remove methods change the shared list in place and then call
 * PopulatePropertySpecificList once per change.
 */
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using Soap.Properties;
using MelreNix.Model;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    /// <summary>
    /// CloudDocument
    /// </summary>
    public class CloudDocument
    {
        /// <summary>
        /// All AllCloudProperties.
        /// </summary>
        private List<CloudProperty> _allCloudProperties;
        public List<CloudProperty> AllCloudProperties
        {
            get
            {
                return _allCloudProperties;
            }
            set
            {
                _allCloudProperties = value;
            }
        }

        /// <summary>
        /// All Duplicate AllCloudProperties.
        /// </summary>
        public List<CloudPropertyDuplicateSet> DuplicateSets { get; set; }

        /// <summary>
        /// CloudDocument
        /// </summary>
        /// <param name="cloudProperties"></param>
        /// <param name="duplicateSets"></param>
        public CloudDocument(List<CloudProperty> cloudProperties, List<CloudPropertyDuplicateSet> duplicateSets)
        {
            // Null arguments become empty lists, so the list members that are used without a null
            // check work on a freshly built document. The public setter does not repeat this
            // check.
            AllCloudProperties = cloudProperties ?? new List<CloudProperty>();
            DuplicateSets = duplicateSets ?? new List<CloudPropertyDuplicateSet>();
        }

        /// <summary>
        /// Init
        /// </summary>
        public virtual void Init()
        {
            PopulatePropertySpecificList();
        }

        /// <summary>
        /// PopulatePropertySpecificList
        /// </summary>
        private void PopulatePropertySpecificList()
        {
        }

        /// <summary>
        /// GetDuplicateIds
        /// </summary>
        /// <param name="cloudProperty"></param>
        /// <returns></returns>
        private List<IPropertyIdWrapper> GetDuplicateIds(CloudProperty cloudProperty)
        {
            // Only the first set whose GUID list contains this property is used. Sets with a null
            // GUID list are skipped through the null-to-false fallback rather than throwing.
            var duplicateSet = DuplicateSets.FirstOrDefault(x => x.DuplicateCloudPropertyGuids?.Contains(cloudProperty.CloudPropertyGuid) ?? false);

            // Returns the other members of the set as wrapped ids, or null when no set holds the
            // property. For example, with the set {A, B, C} and property B, the result is [A, C].
            // The comparison is ordinal and case-sensitive.
            return duplicateSet?.DuplicateCloudPropertyGuids
                ?.Where(x => !string.Equals(x, cloudProperty.CloudPropertyGuid))
                ?.Select(x => (IPropertyIdWrapper)new ElementIdWrapper(x))?.ToList();
        }

        /// <summary>
        /// GetMatchingElementFromDocument_ensure
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="ignoreCase"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public virtual CloudProperty GetMatchingElementFromDocument_ensure(string itemName, bool ignoreCase, int propertyType)
        {
            // The integer is cast to the enum without validation, so a value outside the enum
            // simply matches no property.
            var matchingProperties = this.GetCloudPropertiesByPropertyType((PropertyType)propertyType);

            // Only properties of the requested type are searched, and the first name match wins.
            // Other properties with the same name later in the list are never returned.
            if (ignoreCase)
            {
                return matchingProperties?.FirstOrDefault(x => string.Equals(x.PropertyBasicInfo.PropertyName, itemName, System.StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                return matchingProperties?.FirstOrDefault(x => string.Equals(x.PropertyBasicInfo.PropertyName, itemName));
            }
        }

        /// <summary>
        /// Unlike GetMatchingElementFromDocument_ensure, this search covers every property type, so
        /// a name shared across types returns whichever property comes first in the list.
        /// </summary>
        public virtual CloudProperty GetCloudPropertyByName(string itemName, bool ignoreCase)
        {
            if (ignoreCase)
            {
                return AllCloudProperties.FirstOrDefault(x => string.Equals(itemName, x.PropertyBasicInfo.PropertyName, System.StringComparison.OrdinalIgnoreCase));
            }
            return AllCloudProperties.FirstOrDefault(x => string.Equals(itemName, x.PropertyBasicInfo.PropertyName));
        }

        /// <summary>
        /// ExistsInLoadedProperties
        /// </summary>
        /// <param name="cloudPropertyGuid"></param>
        /// <returns></returns>
        public bool ExistsInLoadedProperties(string cloudPropertyGuid)
        {
            // Called with no argument, this returns the whole list. The null test guards against
            // the list property having been set to null.
            var properties = GetAllCloudProperties();
            if (properties == null) return false;

            return properties.Any(x => string.Equals(x.CloudPropertyGuid, cloudPropertyGuid));
        }

        /// <summary>
        /// GetAllCloudProperties
        /// </summary>
        /// <param name="cloudPropertyGuids"></param>
        /// <returns></returns>
        public virtual IEnumerable<CloudProperty> GetAllCloudProperties(List<string> cloudPropertyGuids = null)
        {
            // A null filter means no filtering, while an empty filter list yields no properties.
            // The filtered result is evaluated lazily, so it reflects the list at enumeration
            // time. Changing the list during enumeration throws InvalidOperationException.
            if (cloudPropertyGuids == null)
            {
                return AllCloudProperties;
            }
            return AllCloudProperties.Where((x) => (cloudPropertyGuids.Contains(x.CloudPropertyGuid)));
        }

        public virtual IEnumerable<CloudProperty> GetAllFillPatterns()
        {
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)(PropertyType.FillPattern));
        }

        public virtual IEnumerable<CloudProperty> GetAllSharedParameters()
        {
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)(PropertyType.SharedParameter));
        }

        public virtual IEnumerable<CloudProperty> GetAllProjectParameters()
        {
            return AllCloudProperties?.Where((x) => (x.PropertyType == (int)(PropertyType.ProjectParameter)));
        }

        public virtual IEnumerable<CloudProperty> GetAllLinePatterns()
        {
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)(PropertyType.LinePattern));
        }

        public virtual IEnumerable<CloudProperty> GetAllSystemFamilyTypes()
        {
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)(PropertyType.SystemFamilyType));
        }

        public virtual IEnumerable<CloudProperty> GetCloudPropertiesByPropertyType(PropertyType propertyType)
        {
            // The same filter as the type-specific getters above, with the type passed in. The
            // result is null only when the list itself is null.
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)propertyType);
        }

        public virtual IEnumerable<string> GetAllCenterlines()
        {
            // Collects the GUIDs of centerlines referenced by angular or linear dimension type
            // parameters of system family types. Blank GUIDs and the value equal to Resources.None
            // are dropped, and repeats collapse through Distinct. For example, two dimension types
            // that both point at the same centerline GUID produce it once.
            return AllCloudProperties
                ?.Where((x) => (x.PropertyType == (int)PropertyType.SystemFamilyType))
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => (x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular ||
                                x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear))
                ?.Where((x) => x.AssociatedPropertyTypeEnum == GuardianPropertyKinds.Centerline && !string.IsNullOrWhiteSpace(x.AssociatedPropertyGuid))
                ?.Select((x) => x.AssociatedPropertyGuid)
                ?.Where((x) => !object.Equals(x, Resources.None))
                ?.Distinct();
        }

        public virtual IEnumerable<string> GetSpotSymbols()
        {
            // This query already demands the Symbol association type. The shared helper filters on
            // it again, so the result matches the other symbol queries.
            var spotGuardianParameters = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => (x.AssociatedPropertyTypeEnum == GuardianPropertyKinds.Symbol &&
                                (x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations ||
                                x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates)));

            // Each symbol and tag query below passes Resources.noneWithBracket as the placeholder
            // to exclude. Here it is compared after the separator has been normalised.
            return GetNonSynablePropertyNames(spotGuardianParameters, Resources.noneWithBracket);
        }

        public virtual IEnumerable<string> GetLevelSymbols()
        {
            var levelGuardianParameter = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_Level);

            return GetNonSynablePropertyNames(levelGuardianParameter, Resources.noneWithBracket);
        }

        public virtual IEnumerable<string> GetGridSymbols()
        {
            var gridGuardianParameter = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_Grid);

            return GetNonSynablePropertyNames(gridGuardianParameter, Resources.noneWithBracket);
        }

        public virtual IEnumerable<string> GetSectionTags()
        {
            var sectionTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_SectionTag);

            return GetNonSynablePropertyNames(sectionTags, Resources.noneWithBracket);
        }

        public virtual IEnumerable<string> GetElevationTags()
        {
            var elevationTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_ElevationTag);

            return GetNonSynablePropertyNames(elevationTags, Resources.noneWithBracket);
        }
        
        public virtual IEnumerable<string> GetCalloutTags()
        {
            var calloutTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_CalloutTag);

            return GetNonSynablePropertyNames(calloutTags, Resources.noneWithBracket);
        }

        public virtual IEnumerable<string> GetReferenceViewerSymbols()
        {
            var calloutTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_ViewReference);

            return GetNonSynablePropertyNames(calloutTags, Resources.noneWithBracket);
        }
        /// <summary>
        /// Besides the multi-rebar annotation kind, only the parameter whose ID equals the tag
        /// family key is taken. Other parameters of the same kind are ignored.
        /// </summary>
        public virtual IEnumerable<string> GetRebarTags()
        {
            var rebarTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => (x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations &&
                                x.ID == GuardianParameterFactory.TagFamily.Key));

            return GetNonSynablePropertyNames(rebarTags, Resources.noneWithBracket);
        }

        /// <summary>
        /// Only the viewport parameter whose ID matches the title key counts. The variable name is
        /// reused from the rebar query.
        /// </summary>
        public virtual IEnumerable<string> GetViewportLabels()
        {
            var rebarTags = AllCloudProperties
                ?.Where((x) => x.PropertyType == (int)PropertyType.SystemFamilyType)
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where(x => (x.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_Viewport &&
                            x.ID == GuardianParameterFactory.Title.Key));

            return GetNonSynablePropertyNames(rebarTags, Resources.noneWithBracket);
        }

        /// <summary>
        /// Keeps only parameters associated as Symbol with a non-blank GUID string and rewrites " :
        /// " as ": ". It then drops values equal to the given placeholder and removes repeats.
        /// Because normalisation runs before Distinct, "Tag : Round" and "Tag: Round" both become
        /// "Tag: Round" and appear once.
        /// </summary>
        private IEnumerable<string> GetNonSynablePropertyNames(IEnumerable<GuardianParameter> guardianParameters, string stringWhichNotMatch)
        {
            return guardianParameters
                ?.Where((x) => x.AssociatedPropertyTypeEnum == GuardianPropertyKinds.Symbol && !string.IsNullOrWhiteSpace(x.AssociatedPropertyGuid))
                ?.Select((x) => x.AssociatedPropertyGuid?.Replace(" : ", ": "))
                ?.Where((x) => !object.Equals(x, stringWhichNotMatch))
                ?.Distinct();
        }

        public virtual IEnumerable<string> GetAllRasterImages()
        {
            // Unlike the other queries, this one compares the integer kind fields with the
            // RasterImage value cast to int. It excludes two placeholder values,
            // Resources.NoneWithBrackets and Resources.None, before removing repeats.
            return AllCloudProperties
                ?.Where((x) => (x.PropertyType == (int)PropertyType.SystemFamilyType))
                ?.SelectMany((x) => x?.ParameterCollection)
                ?.Where((x) => (x.PropertyKind == (int)GuardianPropertyKinds.RasterImage))
                ?.Where((x) => (x.AssociatedPropertyType == (int)GuardianPropertyKinds.RasterImage) && !string.IsNullOrWhiteSpace(x.AssociatedPropertyGuid))
                ?.Select((x) => x.AssociatedPropertyGuid)
                ?.Where(x => !object.Equals(x, Resources.NoneWithBrackets) && !object.Equals(x, Resources.None))
                ?.Distinct();
        }
        
        public virtual IEnumerable<CloudProperty> GetAllLineStyles()
        {
            return AllCloudProperties?.Where((x) => x.PropertyType == (int)(PropertyType.LineStyle));
        }

        /// <summary>
        /// Returns the first property with this exact GUID, or null if none is found. If the same
        /// GUID were present twice, the later entry would never be returned.
        /// </summary>
        public virtual CloudProperty GetCloudPropertyById(string cloudPropertyGuid)
        {
            return AllCloudProperties?.FirstOrDefault((x) => string.Equals(x.CloudPropertyGuid, cloudPropertyGuid));
        }

        /// <summary>
        /// GetTakenCloudPropertyNames
        /// </summary>
        /// <param name="cloudPropertyGuid"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public List<string> GetTakenCloudPropertyNames(string cloudPropertyGuid, PropertyType? propertyType)
        {
            // A null propertyType matches only properties without a type. The property being
            // renamed is excluded by identifier, so its own current name never counts as taken.
            return AllCloudProperties.Where((x) => x.PropertyType == (int?)propertyType && !string.Equals((cloudPropertyGuid), (x.CloudPropertyGuid))).Select((x) => x.PropertyBasicInfo.PropertyName).ToList();
        }

        /// <summary>
        /// Delegates to GetCloudPropertyById, so both names give the same result.
        /// </summary>
        public virtual CloudProperty GetCloudPropertyByGuid(string guid)
        {
            return GetCloudPropertyById(guid);
        }

        public virtual void AddProperties(List<CloudProperty> cloudProperties)
        {
            // A null or empty list leaves the document unchanged. Unlike AddProperty, no GUID
            // check is made, so an incoming property whose GUID already exists is added as a
            // second entry, and GUID lookups keep returning the earlier one.
            if (cloudProperties != null && cloudProperties.Any())
            {
                AllCloudProperties.AddRange(cloudProperties);
                PopulatePropertySpecificList();
            }
        }

        public virtual void AddProperty(CloudProperty cloudProperty)
        {
            if (cloudProperty != null)
            {
                // A property whose GUID is already present is silently ignored, and the existing
                // entry is kept rather than replaced.
                if (!AllCloudProperties.Any(x => string.Equals(x.CloudPropertyGuid, cloudProperty.CloudPropertyGuid)))
                {
                    AllCloudProperties.Add(cloudProperty);
                    PopulatePropertySpecificList();
                }
            }
        }

        /// <summary>
        /// A null or empty list does nothing. Each GUID is removed in turn, and
        /// PopulatePropertySpecificList runs once after the loop rather than once per removal.
        /// </summary>
        public virtual void RemoveProperties(List<string> cloudPropertyGuids)
        {
            if (cloudPropertyGuids != null && cloudPropertyGuids.Any())
            {
                foreach (var guid in cloudPropertyGuids)
                {
                    RemoveMatch(guid);
                }
                PopulatePropertySpecificList();
            }
        }

        protected void RemoveMatch(string guid)
        {
            // Only the first entry with this GUID is removed, using an ordinal comparison. An
            // unknown GUID is ignored without error.
            var match = AllCloudProperties.FirstOrDefault(x => string.Equals(x.CloudPropertyGuid, guid));
            if (match != null)
            {
                AllCloudProperties.Remove(match);
            }
        }
    }
}
