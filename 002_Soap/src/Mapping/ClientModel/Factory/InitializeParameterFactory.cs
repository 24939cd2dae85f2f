/*
 * Builds the pick-lists that parameter editors offer: arrowheads, dimension styles, line and fill
 * patterns, centerlines, raster images, symbols, and shared and project parameters. It also builds
 * the starting parameter set for a cloud property. Each list getter reads the tuple from
 * GetDocuments and takes one of two paths: a live Revit Document queried through ElementStore, or
 * a CloudDocument read through its own getters. Entry IDs are Revit element ids on the first path
 * and cloud GUIDs or plain strings on the second. Revit-path results are kept in static lists
 * shared by every caller until ClearAssociatedPropertiesCache runs. InitializeGuardianParameter
 * picks a parameter list by kind, wraps each entry as a GuardianParameter, stores the set on the
 * cloud property and, given an element type, fills values from Revit.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.CloudProperties.DynamicParameters;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Soap.Mapping.ClientModel.Factory.GuardianParameterFactory;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;

using tools = Soap.Extensions.Elements;
using Soap.Properties;
using System.ComponentModel;
namespace Soap.Mapping.ClientModel.Factory
{
    /// <summary>
    /// Every member is static and the class holds no instance state, so every caller shares the
    /// caches below and the CacheAssociatedProperties flag.
    /// </summary>
    public class InitializeParameterFactory
    {
        /// <summary>
        /// These ids are compared with paramId in GetSymbols after paramId is cast to
        /// BuiltInParameter and back to long. Each id picks which symbol query runs and which cache
        /// field is read and written. The two section tag ids share one query and one cache.
        /// </summary>
        private const long SpotElevationSymbolParameterId = -1006436;
        private const long GridHeadSymbolParameterId = -1006700;
        private const long LevelHeadSymbolParameterId = -1007100;
        private const long SectionTagParameterId = -1006600;
        private const long SectionTagAlternateParameterId = -1006608;
        private const long ElevationTagParameterId = -1007610;
        private const long CalloutTagParameterId = -1008200;
        private const long ReferenceViewerSymbolParameterId = -1140756;
        private const long RebarTagParameterId = -1007051;
        private const long ReferenceLabelParameterId = -1007050;
        private const long ViewportLabelParameterId = -1005250;
        /// <summary>
        /// Cast to BuiltInCategory to get the label for the single reference label entry. On the
        /// Revit path this value, as a string, also becomes that entry's ID.
        /// </summary>
        private const int ReferenceLabelCategoryId = -2009000;
        /// <summary>
        /// ID of the Solid entry put first in non-empty line and fill pattern lists. It is kept as
        /// a string because list IDs hold either Revit id values or cloud GUIDs.
        /// </summary>
        private const string SolidPatternId = "-3000010";

        /// <summary>
        /// Static caches, one per list, holding Revit-path results only. A null field means the
        /// list has not been built yet. They are keyed by nothing but the list type, so a list
        /// built from one document is returned for any later document until
        /// ClearAssociatedPropertiesCache runs.
        /// </summary>
        static List<ElementParameterWrapper> arrowHeads;
        static List<ElementParameterWrapper> linearDimensionStyles;
        static List<ElementParameterWrapper> linePatterns;
        static List<ElementParameterWrapper> centerLines;
        static List<ElementParameterWrapper> fillPatterns;
        static List<ElementParameterWrapper> fillPatternsWithTargetType;
        static List<ElementParameterWrapper> rasterImages;
        static List<ElementParameterWrapper> spotElevationSymbols;
        static List<ElementParameterWrapper> gridHeadSymbols;
        static List<ElementParameterWrapper> levelHeadSymbols;
        static List<ElementParameterWrapper> sharedParameters;
        static List<ElementParameterWrapper> projectParameters;
        static List<ElementParameterWrapper> sectionTags;
        static List<ElementParameterWrapper> elevationTags;
        static List<ElementParameterWrapper> calloutTags;
        static List<ElementParameterWrapper> referenceViewerSymbols;
        static List<ElementParameterWrapper> rebarTags;
        static List<ElementParameterWrapper> viewportLabels;
        /// <summary>
        /// Governs only the arrowhead, linear dimension, line pattern, fill pattern, shared
        /// parameter and project parameter caches. The centerline, raster image and symbol caches
        /// are read and written whatever its value.
        /// </summary>
        public static bool CacheAssociatedProperties { get; set; } = false;
        /// <summary>
        /// True once GetArrowheads has stored a list, which happens only while
        /// CacheAssociatedProperties is true. It turns false again after
        /// ClearAssociatedPropertiesCache.
        /// </summary>
        public static bool IsArrowHeadLoaded => arrowHeads != null;
        /// <summary>
        /// Clears all cached associated properties.
        /// </summary>
        public static void ClearAssociatedPropertiesCache()
        {
            // Nulling every field makes the next Revit-path call of each getter query the document
            // again. Because the fields are private, this is the only way the symbol, centerline
            // and raster image caches get reset.
            arrowHeads = null;
            linearDimensionStyles = null;
            linePatterns = null;
            centerLines = null;
            fillPatterns = null;
            fillPatternsWithTargetType = null;
            rasterImages = null;
            spotElevationSymbols = null;
            gridHeadSymbols = null;
            levelHeadSymbols = null;
            sharedParameters = null;
            projectParameters = null;
            sectionTags = null;
            elevationTags = null;
            calloutTags = null;
            referenceViewerSymbols = null;
            rebarTags = null;
            viewportLabels = null;
            // Caching is also switched off, so after a clear the flag-governed getters rebuild on
            // every call until a caller sets the flag to true again.
            CacheAssociatedProperties = false;
        }
        /// <summary>
        /// Dispatches to one getter by kind and returns that getter's list unchanged; kinds not
        /// handled in the switch return null. documentEntityManager is passed on only if it is a
        /// DocumentEntityManagerBase, and null is passed otherwise. paramId matters only for
        /// FillPattern and Symbol, and isAnnotationFamily only for FillPattern.
        /// </summary>
        public static List<ElementParameterWrapper> GetAssociatedPropertiesBasedOnKind(GuardianPropertyKinds kind, object documentWrapper, long? paramId, bool isAnnotationFamily = false, object documentEntityManager = null)
        {
            List<ElementParameterWrapper> properties = null;
            // A null documentWrapper gives a tuple of two nulls. Each getter then skips both
            // branches and returns, depending on the getter, an empty list, a list holding only
            // its placeholder entry, or null.
            var documentTuple = GetDocuments(documentWrapper);
            var dem = documentEntityManager as DocumentEntityManagerBase;
            switch (kind)
            {
                case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                    properties = GetArrowheads(documentTuple, dem);
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    properties = GetLinearDimensionStyles(documentTuple, dem);
                    break;
                case GuardianPropertyKinds.LinePattern:
                    properties = GetLinePatterns(documentTuple, dem);
                    break;
                case GuardianPropertyKinds.Centerline:
                    properties = GetCenterlines(documentTuple, dem);
                    break;
                case GuardianPropertyKinds.FillPattern:
                    properties = GetFillPatterns(documentTuple, isAnnotationFamily, paramId, dem);
                    break;
                case GuardianPropertyKinds.RasterImage:
                    properties = GetRasterImages(documentTuple);
                    break;
                // Symbol needs paramId to have a value, because GetSymbols reads paramId.Value
                // before doing anything else.
                case GuardianPropertyKinds.Symbol:
                    properties = GetSymbols(documentTuple, paramId);
                    break;
                case GuardianPropertyKinds.SharedParameter:
                    properties = GetSharedParameters(documentTuple, dem);
                    break;
                case GuardianPropertyKinds.ProjectParameter:
                    properties = GetProjectParameters(documentTuple, dem);
                    break;
            }
            return properties;
        }
        /// <summary>
        /// Returns arrowhead types sorted by name, as (element id, type name) pairs on the Revit
        /// path or (cloud GUID, property name) pairs on the cloud path. Every path returns a list
        /// object, never null.
        /// </summary>
        private static List<ElementParameterWrapper> GetArrowheads(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            var properties = new List<ElementParameterWrapper>();
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                // The cached list is reused only while caching is on. With the flag off, the
                // document is queried on every call and nothing is stored.
                if (arrowHeads != null && CacheAssociatedProperties)
                {
                    return arrowHeads;
                }
                // Types are taken from the arrowhead system family, named by a localized resource
                // string. They are ordered by Name before filtering, so the kept entries stay
                // alphabetical.
                var arrowheadTypes = ElementStore
                    .GetAllSystemFamilyTypesByFamilyName(document, true, documentEntityManager, false, Soap.Properties.Resources.Arrowhead)
                    .OrderBy(x => x.Name);
                foreach (var item in arrowheadTypes)
                {
                    // Types whose organizational parent is marked Skip are left out of the list.
                    var orgParent = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(item, document);
                    if (!orgParent.Skip)
                    {
                        // ID is the element id value as a decimal string, for example id 12345
                        // becomes "12345"; the display name is the bare type name.
                        properties.Add(new ElementParameterWrapper() { ID = item.Id.GetIdValue().ToString(), ElementName = item.Name }); ;
                    }
                }
                // The list is stored even when it is empty, so an empty result is also served from
                // the cache on later calls.
                if (CacheAssociatedProperties)
                {
                    arrowHeads = properties;
                }
            }
            else if (cloudDocument != null)
            {
                // Cloud types are matched by their recorded property kind rather than by family
                // name. Their IDs are GUID strings, not numeric element ids.
                var cloudAnnotationTypes = cloudDocument
                    .GetAllSystemFamilyTypes()
                    .Where(x => Equals(x.SystemFamilyTypeDetails.GuardianPropertyKind, GuardianPropertyKinds.SystemFamilyType_Arrowhead));
                // When nothing matches, the empty list created at the top is returned.
                if (cloudAnnotationTypes != null && cloudAnnotationTypes.Any())
                {
                    properties = cloudAnnotationTypes
                        .Select(x => new ElementParameterWrapper() { ID = x.CloudPropertyGuid, ElementName = x.PropertyBasicInfo.PropertyName })
                        .OrderBy(x => x.ElementName).ToList();
                }
            }
            return properties;
        }
        /// <summary>
        /// Follows the same flow and caching rules as GetArrowheads, for linear dimension types.
        /// Display names have the form "Family : Type": family " Linear " with type "3mm" gives
        /// "Linear : 3mm" once the family name is trimmed.
        /// </summary>
        private static List<ElementParameterWrapper> GetLinearDimensionStyles(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            var properties = new List<ElementParameterWrapper>();
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (linearDimensionStyles != null && CacheAssociatedProperties)
                {
                    return linearDimensionStyles;
                }
                var dimensionStyleTypes = ElementStore
                     .GetAllSystemFamilyTypesByFamilyName(document, true,
                     documentEntityManager,
                     false, Resources.LinearDimensionStyle)
                    .OrderBy(x => x.Name);
                foreach (var item in dimensionStyleTypes)
                {
                    var orgParent = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(item, document);
                    if (!orgParent.Skip)
                    {
                        properties.Add(new ElementParameterWrapper() { ID = item.Id.GetIdValue().ToString(), ElementName = item.FamilyName.Trim() + " : " + item.Name }); ;
                    }
                }
                if (CacheAssociatedProperties)
                {
                    linearDimensionStyles = properties;
                }
            }
            else if (cloudDocument != null)
            {
                var cloudLinearDimensionStyles = cloudDocument
                    .GetAllSystemFamilyTypes()
                    .Where(x => Equals(x.SystemFamilyTypeDetails.GuardianPropertyKind, GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear));
                if (cloudLinearDimensionStyles != null && cloudLinearDimensionStyles.Any())
                {
                    // Cloud entries carry no family name, so the prefix comes from
                    // RevitUtils.GetSystemFamilyName. This keeps names in the same "Family : Type"
                    // shape as on the Revit path, so sorting and matching by name behave alike.
                    properties = cloudLinearDimensionStyles
                        .Select(x => new ElementParameterWrapper() { ID = x.CloudPropertyGuid, ElementName = RevitUtils.GetSystemFamilyName(4) + " : " + x.PropertyBasicInfo.PropertyName })
                        .OrderBy(x => x.ElementName).ToList();
                }
            }
            return properties;
        }
        /// <summary>
        /// Unlike the two getters above, this returns null when neither document is present,
        /// because properties starts out as null.
        /// </summary>
        private static List<ElementParameterWrapper> GetLinePatterns(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            List<ElementParameterWrapper> properties = null;
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (linePatterns != null && CacheAssociatedProperties)
                {
                    return linePatterns;
                }
                // Sorting happens before the Solid entry is inserted, so Solid always sits first
                // whatever its name would sort to.
                properties = ElementStore
                    .GetAllLinePatterns(document, true, documentEntityManager, false)
                    .Select(x => new ElementParameterWrapper() { ID = x.Id.GetIdValue().ToString(), ElementName = x.Name })
                    .OrderBy(x => x.ElementName).ToList();
            }
            else if (cloudDocument != null)
            {
                // Cloud line patterns use the cloud GUID as ID and are sorted by property name
                // before Solid is inserted.
                properties = cloudDocument.GetAllLinePatterns().Select(x => new ElementParameterWrapper() { ID = x.CloudPropertyGuid, ElementName = x.PropertyBasicInfo.PropertyName }).OrderBy(x => x.ElementName).ToList();
            }
            // Solid is added only to a non-empty list, so an empty result stays empty and a null
            // result stays null.
            if (properties != null && properties.Any())
            {
                properties.Insert(0, new ElementParameterWrapper() { ID = SolidPatternId, ElementName = GuardianParameterAdapator.SolidString });
            }
            // The cache is written after the Solid insert, so the cached list already holds Solid.
            // A cache hit returns before the insert, so Solid is never added twice.
            if (document != null && CacheAssociatedProperties)
            {
                linePatterns = properties;
            }
            return properties;
        }
        /// <summary>
        /// Returns shared parameters sorted by name, as (element id, name) or (cloud GUID, name)
        /// pairs, with no Solid or None entry. Returns null when neither document is present. Cache
        /// use follows CacheAssociatedProperties, as in GetArrowheads.
        /// </summary>
        private static List<ElementParameterWrapper> GetSharedParameters(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            List<ElementParameterWrapper> properties = null;
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (sharedParameters != null && CacheAssociatedProperties)
                {
                    return sharedParameters;
                }
                // A document with no shared parameters yields an empty list, which is cached like
                // any other result while caching is on.
                properties = ElementStore.GetAllSharedParameters(document, true, documentEntityManager, false).Select(x => new ElementParameterWrapper() { ID = x.Id.GetIdValue().ToString(), ElementName = x.Name }).OrderBy(x => x.ElementName).ToList();
                if (CacheAssociatedProperties)
                {
                    sharedParameters = properties;
                }
            }
            else if (cloudDocument != null)
            {
                properties = cloudDocument.GetAllSharedParameters().Select(x => new ElementParameterWrapper()
                {
                    ID = x.CloudPropertyGuid,
                    ElementName = x.PropertyBasicInfo.PropertyName
                }).OrderBy(x => x.ElementName).ToList();
            }
            return properties;
        }
        /// <summary>
        /// Works the same way as GetSharedParameters, but for project parameters: same pair shapes,
        /// same null result without a document, and the same flag-governed cache.
        /// </summary>
        private static List<ElementParameterWrapper> GetProjectParameters(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            List<ElementParameterWrapper> properties = null;
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (projectParameters != null && CacheAssociatedProperties)
                {
                    return projectParameters;
                }
                properties = ElementStore.GetAllProjectParameters(document, true, documentEntityManager, false).Select(x => new ElementParameterWrapper() { ID = x.Id.GetIdValue().ToString(), ElementName = x.Name }).OrderBy(x => x.ElementName).ToList();
                if (CacheAssociatedProperties)
                {
                    projectParameters = properties;
                }
            }
            else if (cloudDocument != null)
            {
                properties = cloudDocument.GetAllProjectParameters().Select(x => new ElementParameterWrapper() { ID = x.CloudPropertyGuid, ElementName = x.PropertyBasicInfo.PropertyName }).OrderBy(x => x.ElementName).ToList();
            }
            return properties;
        }
        /// <summary>
        /// Populates the centerlines list.
        /// </summary>
        public static List<ElementParameterWrapper> GetCenterlines(Tuple<Document, CloudDocument> documentTuple, DocumentEntityManagerBase documentEntityManager)
        {
            // The centerline cache ignores CacheAssociatedProperties. Once filled from a Revit
            // document, it is returned on every later Revit-path call until
            // ClearAssociatedPropertiesCache runs.
            var centerlines = new List<ElementParameterWrapper>();
            var document = documentTuple.Item1;
            CloudDocument cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (centerLines != null)
                {
                    return centerLines;
                }
                // Display names use "Family: Type", with a colon and a single space. This differs
                // from the " : " form used for dimension styles.
                centerlines = ElementStore
                    .GetSystemFamiliesBaseOnType(document, GuardianPropertyKinds.Centerline)
                    .Select(x => new ElementParameterWrapper() { ID = x.Id.GetIdValue().ToString(), ElementName = String.Format("{0}: {1}", x.FamilyName, x.Name) })
                    .OrderBy(x => x.ElementName).ToList();
                // The same list object is cached and then receives the None entry below. Later
                // cache hits return it with None already first, because they return before
                // reaching the insert.
                centerLines = centerlines;
            }
            else if (cloudDocument != null)
            {
                // A null cloud result becomes an empty list, so the insert below never runs on
                // null. Cloud centerlines are plain strings, used as both ID and display name.
                centerlines = cloudDocument.GetAllCenterlines()?
                    .Select(c => new ElementParameterWrapper() { ID = c, ElementName = c }).OrderBy(o => o.ElementName).ToList() ?? new List<ElementParameterWrapper>();
            }
            // None, with ID "-1", is added even to an empty list, so the result always has at
            // least one entry, including when neither document is present.
            centerlines.Insert(0, new ElementParameterWrapper() { ID = "-1", ElementName = GuardianParameterAdapator.NoneString });
            return centerlines;
        }
        /// <summary>
        /// Populates the symbols list based on the given symbol type.
        /// </summary>
        public static List<ElementParameterWrapper> GetSymbols(Tuple<Document, CloudDocument> documentTuple, long? paramId)
        {
            // The first switch chooses both the query and the cache field for the given parameter
            // id. The second switch, after the list is built, writes that same field. Symbol
            // caches are read and written regardless of CacheAssociatedProperties.
            var symbols = new List<ElementParameterWrapper>();
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            // paramId must have a value: reading Value on an empty nullable throws
            // InvalidOperationException. Casting to BuiltInParameter and back to long leaves the
            // number unchanged, so it can be matched against the long constants.
            var builtInParameter = (BuiltInParameter)paramId.Value;
            IEnumerable<FamilySymbol> familySymbols = null;
            IEnumerable<string> cloudSymbols = null;
            switch ((long)builtInParameter)
            {
                case SpotElevationSymbolParameterId:
                    if (document != null)
                    {
                        if (spotElevationSymbols != null)
                        {
                            return spotElevationSymbols;
                        }
                        familySymbols = ElementStore.GetSpotSymbols(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetSpotSymbols();
                    }
                    break;
                case GridHeadSymbolParameterId:
                    if (document != null)
                    {
                        if (gridHeadSymbols != null)
                        {
                            return gridHeadSymbols;
                        }
                        familySymbols = ElementStore.GetGridSymbols(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetGridSymbols();
                    }
                    break;
                case LevelHeadSymbolParameterId:
                    if (document != null)
                    {
                        if (levelHeadSymbols != null)
                        {
                            return levelHeadSymbols;
                        }
                        familySymbols = ElementStore.GetLevelSymbols(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetLevelSymbols();
                    }
                    break;
                // Both section tag ids read the same section heads and share the sectionTags
                // cache, so whichever id is seen first fills the cache for both.
                case SectionTagParameterId:
                case SectionTagAlternateParameterId:
                    if (document != null)
                    {
                        if (sectionTags != null)
                        {
                            return sectionTags;
                        }
                        familySymbols = ElementStore.GetSectionHeads(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetSectionTags();
                    }
                    break;
                case ElevationTagParameterId:
                    if (document != null)
                    {
                        if (elevationTags != null)
                        {
                            return elevationTags;
                        }
                        familySymbols = ElementStore.GetElevationMarks(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetElevationTags();
                    }
                    break;
                case CalloutTagParameterId:
                    if (document != null)
                    {
                        if (calloutTags != null)
                        {
                            return calloutTags;
                        }
                        familySymbols = ElementStore.GetCalloutHeads(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetCalloutTags();
                    }
                    break;
                case ReferenceViewerSymbolParameterId:
                    if (document != null)
                    {
                        if (referenceViewerSymbols != null)
                        {
                            return referenceViewerSymbols;
                        }
                        familySymbols = ElementStore.GetReferenceViewerSymbols(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetReferenceViewerSymbols();
                    }
                    break;
                case RebarTagParameterId:
                    if (document != null)
                    {
                        if (rebarTags != null)
                        {
                            return rebarTags;
                        }
                        familySymbols = ElementStore.GetRebarTags(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetRebarTags();
                    }
                    break;
                // Reference labels run no query. A single entry labelled with the category's Revit
                // label is returned at once, never cached and without the None entry. The Revit
                // path uses the category id as ID, the cloud path uses the label text itself, and
                // with neither document the list is empty.
                case ReferenceLabelParameterId:
                    List<ElementParameterWrapper> wraps = new List<ElementParameterWrapper>();
                    string prefix = LabelUtils.GetLabelFor((BuiltInCategory)ReferenceLabelCategoryId);
                    if (document != null)
                    {
                        wraps.Add(new ElementParameterWrapper() { ID = ReferenceLabelCategoryId.ToString(), ElementName = prefix });
                    }
                    else if (cloudDocument != null)
                    {
                        wraps.Add(new ElementParameterWrapper() { ID = prefix, ElementName = prefix });
                    }
                    return wraps;
                case ViewportLabelParameterId:
                    if (document != null)
                    {
                        if (viewportLabels != null)
                        {
                            return viewportLabels;
                        }
                        familySymbols = ElementStore.GetViewportLabels(document);
                    }
                    else if (cloudDocument != null)
                    {
                        cloudSymbols = cloudDocument.GetViewportLabels();
                    }
                    break;
                // An unknown id runs no query, so the result is just the None entry and nothing is
                // cached for it.
                default:
                    break;
            }
            // Only one of the two sequences can be set, because each case queries either the
            // document or the cloud document. Revit names are "Family: Type" and sorted, for
            // example family "Head" with type "Circle" gives "Head: Circle".
            if (familySymbols != null && familySymbols.Any())
            {
                symbols = familySymbols.Select(x => new ElementParameterWrapper()
                {
                    ID = x.Id.GetIdValue().ToString(),
                    ElementName = string.Format("{0}: {1}", x.FamilyName, x.Name)
                }).OrderBy(x => x.ElementName).ToList();
            }
            else if (cloudSymbols != null && cloudSymbols.Any())
            {
                // Cloud symbols are plain strings, used as both ID and display name.
                symbols = cloudSymbols?.Select(c =>
                new ElementParameterWrapper()
                {
                    ID = c,
                    ElementName = c
                }).OrderBy(o => o.ElementName).ToList();
            }
            // The bracketed None entry, with ID "-1", goes first even when no symbols were found,
            // so every list built here has at least one entry.
            symbols.Insert(0, new ElementParameterWrapper() { ID = "-1", ElementName = GuardianParameterAdapator.noneStringWithBracket });
            // Only Revit-path results are cached, and the stored list already holds None. Cache
            // hits return before the insert above, so None is never added twice.
            if (document != null)
            {
                switch ((long)builtInParameter)
                {
                    case SpotElevationSymbolParameterId:
                        spotElevationSymbols = symbols;
                        break;
                    case GridHeadSymbolParameterId:
                        gridHeadSymbols = symbols;
                        break;
                    case LevelHeadSymbolParameterId:
                        levelHeadSymbols = symbols;
                        break;
                    case SectionTagParameterId:
                    case SectionTagAlternateParameterId:
                        sectionTags = symbols;
                        break;
                    case ElevationTagParameterId:
                        elevationTags = symbols;
                        break;
                    case CalloutTagParameterId:
                        calloutTags = symbols;
                        break;
                    case ReferenceViewerSymbolParameterId:
                        referenceViewerSymbols = symbols;
                        break;
                    case RebarTagParameterId:
                        rebarTags = symbols;
                        break;
                    case ViewportLabelParameterId:
                        viewportLabels = symbols;
                        break;
                    default:
                        break;
                }
            }
            return symbols;
        }

        /// <summary>
        /// Returns fill patterns with Solid first. Two Revit caches are kept because names differ:
        /// for annotation families or the background fill pattern parameter names are bare,
        /// otherwise they carry a drafting or model suffix. The Revit path runs only when the cloud
        /// document is null, so a wrapper holding both uses the cloud path. Returns null when
        /// neither document is present.
        /// </summary>
        public static List<ElementParameterWrapper> GetFillPatterns(Tuple<Document, CloudDocument> documentTuple, bool isAnnotationFamily, long? parameterId, DocumentEntityManagerBase documentEntityManager)
        {
            List<ElementParameterWrapper> fillPatterns = null;
            Document document = documentTuple.Item1;
            CloudDocument cloudDocument = documentTuple.Item2;
            if (document != null && cloudDocument == null)
            {
                // A cache hit needs caching on and a cache that matches the naming mode. A null
                // parameterId compares unequal to the key, so it selects the suffixed list unless
                // isAnnotationFamily is set.
                if (InitializeParameterFactory.fillPatterns != null && CacheAssociatedProperties && !isAnnotationFamily && parameterId != GuardianParameterFactory.BackgroundFillPattern.Key)
                {
                    return InitializeParameterFactory.fillPatterns;
                }
                if (InitializeParameterFactory.fillPatternsWithTargetType != null && CacheAssociatedProperties && (isAnnotationFamily || parameterId == GuardianParameterFactory.BackgroundFillPattern.Key))
                {
                    return InitializeParameterFactory.fillPatternsWithTargetType;
                }
                // Names come from GetFillPatternPropertyName. For example, a model pattern "Brick"
                // outside bare-name mode becomes "Brick [" + the localized model text + "]".
                fillPatterns = ElementStore.GetAllFillPatterns(document, true, documentEntityManager, false).Select(x => new ElementParameterWrapper()
                {
                    ID = x.Id.GetIdValue().ToString(),
                    ElementName = GetFillPatternPropertyName(x, isAnnotationFamily, parameterId)
                }).OrderBy(x => x.ElementName).ToList();

            }
            else if (cloudDocument != null)
            {
                fillPatterns = cloudDocument.GetAllFillPatterns().Select(x => new ElementParameterWrapper()
                {
                    ID = x.CloudPropertyGuid,
                    ElementName = GetFillPatternPropertyName(x, isAnnotationFamily, parameterId)
                }).OrderBy(x => x.ElementName).ToList();
            }
            // Solid is inserted after sorting and only into a non-empty list, so it stays first
            // and the cached list already contains it.
            if (fillPatterns != null && fillPatterns.Any())
            {
                fillPatterns.Insert(0, new ElementParameterWrapper() { ID = SolidPatternId, ElementName = GuardianParameterAdapator.SolidString });
            }
            // The list goes into the cache that matches the naming mode used to build it, using
            // the same test as the lookups above. This way a later lookup in either mode never
            // gets names in the wrong form.
            if (document != null && cloudDocument == null && CacheAssociatedProperties)
            {
                if (isAnnotationFamily || parameterId == GuardianParameterFactory.BackgroundFillPattern.Key)
                {
                    fillPatternsWithTargetType = fillPatterns;
                }
                else
                {
                    InitializeParameterFactory.fillPatterns = fillPatterns;
                }
            }
            return fillPatterns;
        }
        /// <summary>
        /// Populates the names of the fill pattern element.
        /// </summary>
        /// <param name = "fillPatternElement" > The Fill Pattern element in Revit.</param>
        /// <param name="isAnnotationCategory">Whether the element is under the Annotation Category.</param>
        private static string GetFillPatternPropertyName(FillPatternElement fillPatternElement, bool isAnnotationCategory, long? parameterId)
        {
            // Returns null for a null element. Otherwise it returns the element name, plus a
            // target suffix when the pattern graphic exists and bare-name mode does not apply.
            if (fillPatternElement == null)
            {
                return null;
            }
            StringBuilder elementName = new StringBuilder();
            elementName.Append(fillPatternElement.Name);
            FillPattern fillPatternGraphic = fillPatternElement.GetFillPattern();
            if (fillPatternGraphic != null)
            {
                if (!isAnnotationCategory && parameterId != GuardianParameterFactory.BackgroundFillPattern.Key)
                {
                    AppendFillPatternTargetTypeName(elementName, fillPatternGraphic.Target);
                }
            }
            return elementName.ToString();
        }

        /// <summary>
        /// Cloud counterpart of the name builder. It returns the bare property name when
        /// FillPatternDetails or its type is null. The stored FillPatternType is cast to
        /// FillPatternTarget, so its numeric value is read as that enum.
        /// </summary>
        public static string GetFillPatternPropertyName(CloudProperty cloudProperty, bool isAnnotationCategory, long? parameterId)
        {
            if (cloudProperty == null)
            {
                return null;
            }
            StringBuilder elementName = new StringBuilder();
            elementName.Append(cloudProperty.PropertyBasicInfo.PropertyName);
            if (cloudProperty.FillPatternDetails != null && cloudProperty.FillPatternDetails.FillPatternType != null)
            {
                if (!isAnnotationCategory && parameterId != GuardianParameterFactory.BackgroundFillPattern.Key)
                {
                    FillPatternTarget fillPatternTarget = (FillPatternTarget)cloudProperty.FillPatternDetails?.FillPatternType;
                    AppendFillPatternTargetTypeName(elementName, fillPatternTarget);
                }
            }
            return elementName.ToString();
        }
        private static void AppendFillPatternTargetTypeName(StringBuilder elementName, FillPatternTarget fillPatternTarget)
        {
            // Only the Drafting and Model targets get a suffix, of the form " [" + localized text
            // + "]". Any other target value leaves the name unchanged.
            if (fillPatternTarget == FillPatternTarget.Drafting || fillPatternTarget == FillPatternTarget.Model)
            {
                elementName.Append(" [");
                if (fillPatternTarget == FillPatternTarget.Drafting)
                {
                    elementName.Append(Resources.ContentLoader_View_FillPatternType_Drafting);
                }
                else
                {
                    elementName.Append(Resources.ContentLoader_View_FillPatternType_Model);
                }
                elementName.Append("]");
            }
        }

        public static List<ElementParameterWrapper> GetRasterImages(Tuple<Document, CloudDocument> documentTuple)
        {
            // The raster cache ignores CacheAssociatedProperties and is written after every
            // Revit-path call, even when the list is empty. The lookup only tests for null, so an
            // empty cached list is returned as it is.
            List<ElementParameterWrapper> rasterImages = null;
            var document = documentTuple.Item1;
            var cloudDocument = documentTuple.Item2;
            if (document != null)
            {
                if (InitializeParameterFactory.rasterImages!=null)
                {
                    return InitializeParameterFactory.rasterImages;
                }
                rasterImages = ElementStore.GetSystemFamiliesBaseOnType(document, GuardianPropertyKinds.RasterImage).
                    Select(x => new ElementParameterWrapper() { ID = x.Id.GetIdValue().ToString(), ElementName = x.Name })
                    .OrderBy(x => x.ElementName).ToList();
            }
            else if (cloudDocument != null)
            {
                // The null-conditional lets a null cloud result pass through. The method can
                // therefore return null on the cloud path, as well as when neither document is
                // present.
                rasterImages = cloudDocument.GetAllRasterImages()?
                    .Select(c => new ElementParameterWrapper() { ID = c, ElementName = c }).OrderBy(o => o.ElementName).ToList();
            }
            if (rasterImages != null && rasterImages.Any())
            {
                // The bracketed None entry is added only to a non-empty list. GetCenterlines and
                // GetSymbols, by contrast, add their None entry unconditionally.
                rasterImages.Insert(0, new ElementParameterWrapper() { ID = "-1", ElementName = GuardianParameterAdapator.NoneStringWithBrackets });
            }
            if (document != null)
            {
                InitializeParameterFactory.rasterImages = rasterImages;
            }
            return rasterImages;
        }

        /// <summary>
        /// When no element type is given and the cloud property already has parameters, they are
        /// refreshed through PopulateGuardianParameterForCloudOrProject and null is returned,
        /// leaving the existing collection on cloudProperty. Otherwise a fresh set is built from
        /// the kind in the tuple's first item. The tuple's other items are used only on the refresh
        /// path.
        /// </summary>
        public static List<GuardianParameter> InitializeGuardianParameter(Tuple<GuardianPropertyKinds, string, string> guardianParamTuple, CloudProperty cloudProperty, ElementType elementType,
            object documentEntityManager)
        {
            // cloudProperty may be null here, which sends the call to the build path. That path
            // assigns cloudProperty.ParameterCollection whenever the kind maps to a non-empty
            // list, so a non-null property is needed in that case.
            var prevParams = cloudProperty?.ParameterCollection;
            if (elementType == null && prevParams != null && prevParams.Any())
            {
                //Parameters already created for cloud type.
                GuardianParameterAdapator.PopulateGuardianParameterForCloudOrProject(guardianParamTuple, cloudProperty,
                    documentEntityManager, true, false);
            }
            else
            {
                return GetGuardianParameterStructureBasedOnKind(guardianParamTuple.Item1, cloudProperty, documentEntityManager, elementType);
            }
            return null;
        }

        #region GuardianParameterStructure
        /// <summary>
        /// Maps each supported system family kind to its static parameter list from
        /// GuardianParameterFactory. Any other kind leaves the list null, which
        /// PrepareParameterStructure turns into an empty result without touching cloudProperty.
        /// </summary>
        private static List<GuardianParameter> GetGuardianParameterStructureBasedOnKind(GuardianPropertyKinds kind, CloudProperty cloudProperty,
            object documentEntityManager, ElementType elementType = null)
        {
            List<KeyValuePair<long, string>> parameters = null;
            switch (kind)
            {
                case GuardianPropertyKinds.SystemFamilyType_FilledRegion:
                    parameters = FilledRegionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                    parameters = ArrowheadParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                    parameters = AngularDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    parameters = LinearDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                    parameters = DiameterDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                    parameters = RadialDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                    parameters = SpotElevationDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                    parameters = SpotCoordinateDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes:
                    parameters = SpotSlopeDimensionParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Text:
                    parameters = TextParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Grid:
                    parameters = GridParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Level:
                    parameters = LevelParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_SectionTag:
                    parameters = SectionTagParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_ElevationTag:
                    parameters = ElevationTagParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_CalloutTag:
                    parameters = CalloutTagParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_ViewReference:
                    parameters = ViewReferenceParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations:
                    parameters = MultiRebarAnnotationParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_TagLabel:
                    parameters = TagLabelParameterList;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Viewport:
                    parameters = ViewportParameterList;
                    break;
            }
            return PrepareParameterStructure(kind, cloudProperty, parameters, documentEntityManager, elementType);
        }
        /// <summary>
        /// Turns each (id, fallback name) pair into a GuardianParameter, keeping the order of the
        /// source list.
        /// </summary>
        private static List<GuardianParameter> PrepareParameterStructure(GuardianPropertyKinds kind, CloudProperty cloudProperty, List<KeyValuePair<long, string>> parameters,
            object documentEntityManager, ElementType elementType = null)
        {
            var guardianParameters = new List<GuardianParameter>();
            var dem = documentEntityManager as DocumentEntityManagerBase;
            parameters?.ForEach(paramKeyValue =>
            {
                string name = paramKeyValue.Value;
                // The fallback name is replaced by Revit's localized label whenever the id is a
                // defined BuiltInParameter value. Ids outside that enum keep the name given in the
                // list.
                if (long.TryParse(paramKeyValue.Key.ToString(), out long bip) && Enum.IsDefined(typeof(BuiltInParameter), (BuiltInParameter)paramKeyValue.Key))
                {
                    name = LabelUtils.GetLabelFor((BuiltInParameter)paramKeyValue.Key);
                }
                // Parameters built without an element type are marked as cloud property
                // parameters. Every parameter starts visible, with its control visible and an
                // empty list of dimension equality formulas.
                var guardianParameter = new GuardianParameter()
                {
                    DocumentWrapper = dem?.DocumentWrapper,
                    PropertyName = elementType?.Name,
                    ID = paramKeyValue.Key,
                    Name = name,
                    IsCloudPropertyParameter = (elementType == null),
                    ParameterVisible = true,
                    ControlVisible = true,
                    DimensionEqualityFormulaDetails = new List<DimensionEqualityFormula>()
                };
                // The Revit document is attached only when the entity manager supplied a document
                // wrapper; otherwise RevitDocument stays unset.
                if (guardianParameter?.DocumentWrapper is not null)
                {
                    guardianParameter.RevitDocument = dem.DocumentWrapper.GetRevitDocument();
                }
                guardianParameter.SetPropertyKind((int)kind);
                guardianParameters.Add(guardianParameter);
            });
            // An empty result leaves any existing collection on cloudProperty in place. A
            // non-empty result replaces it, so cloudProperty must be non-null whenever the kind
            // has parameters.
            if (guardianParameters?.Any() == true)
            {
                cloudProperty.ParameterCollection = guardianParameters;
            }
            // With an element type, the adapter reads values from Revit, and the list it returns
            // is what the caller receives. The list stored on cloudProperty above is the one built
            // here, before that call.
            if (elementType != null)
            {
                guardianParameters = GuardianParameterAdapator.PopulateGuardianParameterFromRevit(elementType, cloudProperty, guardianParameters, documentEntityManager);
            }
            return guardianParameters;
        }
        #endregion
        /// <summary>
        /// documentWrapper must be an IDocumentWrapper or null: the explicit cast throws
        /// InvalidCastException for any other type, while null gives a tuple of two nulls. Either
        /// item may be null. Most getters check the Revit document first, but GetFillPatterns takes
        /// the cloud path whenever a cloud document is present.
        /// </summary>
        public static Tuple<Document, CloudDocument> GetDocuments(object documentWrapper)
        {
            var document = ((IDocumentWrapper)documentWrapper)?.GetRevitDocument();
            var cloudDocument = ((IDocumentWrapper)documentWrapper)?.GetCloudDocument();
            return new Tuple<Document, CloudDocument>(document, cloudDocument);
        }
    }
}
