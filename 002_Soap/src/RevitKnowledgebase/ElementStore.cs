using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Soap.NewDocLoader.DocumentLevel;
using Soap.RevitKnowledgebase.Tuples;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.LoadIntersepter.RevitKnowledgebase
{
    /// <summary>
    /// Lists a document's elements by kind. With incomingOnly and an entity manager, only the
    /// manager's in-scope elements of that kind are returned; otherwise the document is collected.
    /// </summary>
    public static class ElementStore
    {
        private static IEnumerable<T> Collect<T>(Document document, DocumentEntityManagerBase documentEntityManager, bool incomingOnly,
            PropertyType? propertyType, Func<FilteredElementCollector, IEnumerable<Element>> query) where T : class
        {
            if (incomingOnly && documentEntityManager != null && propertyType.HasValue)
                return documentEntityManager.GetElement_InscopeElementOrCategories<T>(propertyType.Value);
            if (document == null)
                return Enumerable.Empty<T>();
            return query(new FilteredElementCollector(document)).OfType<T>().ToList();
        }

        private static IEnumerable<T> OfClass<T>(Document document) where T : Element =>
            Collect<T>(document, null, false, null, c => c.OfClass(typeof(T)));

        public static IEnumerable<FillPatternElement> GetAllFillPatterns(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<FillPatternElement>(document, documentEntityManager, incomingOnly, PropertyType.FillPattern, c => c.OfClass(typeof(FillPatternElement)));

        public static IEnumerable<LinePatternElement> GetAllLinePatterns(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<LinePatternElement>(document, documentEntityManager, incomingOnly, PropertyType.LinePattern, c => c.OfClass(typeof(LinePatternElement)));

        public static IEnumerable<ParameterFilterElement> GetAllViewFilters(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<ParameterFilterElement>(document, documentEntityManager, incomingOnly, PropertyType.ViewFilter, c => c.OfClass(typeof(ParameterFilterElement)));

        /// <summary>Element types that are not loadable family symbols.</summary>
        public static IEnumerable<ElementType> GetAllSystemFamilyTypes(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<ElementType>(document, documentEntityManager, incomingOnly, PropertyType.SystemFamilyType, c => c.WhereElementIsElementType().Where(x => !(x is FamilySymbol)));

        public static IEnumerable<ElectricalLoadClassification> GetAllLoadClassifications(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<ElectricalLoadClassification>(document, documentEntityManager, incomingOnly, PropertyType.LoadClassification, c => c.OfClass(typeof(ElectricalLoadClassification)));

        public static IEnumerable<View> GetAllViewTemplates(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<View>(document, documentEntityManager, incomingOnly, PropertyType.ViewTemplate, c => c.OfClass(typeof(View)).Where(x => ((View)x).IsTemplate));

        /// <summary>Views that are not templates; includeAll is kept for the callers' signature.</summary>
        public static IEnumerable<View> GetAllViewInstances(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, bool includeAll = false) =>
            Collect<View>(document, null, false, null, c => c.OfClass(typeof(View)).Where(x => !((View)x).IsTemplate));

        public static IEnumerable<View> GetAllViewInstances_thatCanHaveVT(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            GetAllViewInstances(document, isMainDocument, documentEntityManager, incomingOnly).Where(x => x.AreGraphicsOverridesAllowed());

        public static IEnumerable<ViewFamilyType> GetViewFamilyTypes(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<ViewFamilyType>(document, null, false, null, c => c.OfClass(typeof(ViewFamilyType)));

        /// <summary>Subcategories of every category; the flags are kept for the callers' signature.</summary>
        public static IEnumerable<Category> GetAllSubcategories(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, bool includeLineStyles = true, bool includeImports = true)
        {
            if (incomingOnly && documentEntityManager != null)
                return documentEntityManager.GetElement_InscopeElementOrCategories<Category>(PropertyType.Subcategory);
            return document?.Settings.Categories.SelectMany(x => x.SubCategories).ToList() ?? new List<Category>();
        }

        /// <summary>The subcategories of the Lines category.</summary>
        public static IEnumerable<Category> GetAllLineStyles(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false)
        {
            if (incomingOnly && documentEntityManager != null)
                return documentEntityManager.GetElement_InscopeElementOrCategories<Category>(PropertyType.LineStyle);
            return Category.GetCategory(document, BuiltInCategory.OST_Lines)?.SubCategories.ToList() ?? new List<Category>();
        }

        /// <summary>Loaded, not in-place families.</summary>
        public static IEnumerable<Family> GetAllExternalFamily(this Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<Family>(document, documentEntityManager, incomingOnly, PropertyType.ExternalFamily, c => c.OfClass(typeof(Family)).Where(x => !((Family)x).IsInPlace));

        public static IEnumerable<FamilySymbol> GetAllFamilySymbols(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<FamilySymbol>(document, documentEntityManager, incomingOnly, PropertyType.ExternalFamily, c => c.OfClass(typeof(FamilySymbol)));

        public static IEnumerable<SharedParameterElement> GetAllSharedParameters(this Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<SharedParameterElement>(document, documentEntityManager, incomingOnly, PropertyType.SharedParameter, c => c.OfClass(typeof(SharedParameterElement)));

        /// <summary>Parameter elements that are not shared parameters.</summary>
        public static IEnumerable<ParameterElement> GetAllProjectParameters(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<ParameterElement>(document, documentEntityManager, incomingOnly, PropertyType.ProjectParameter, c => c.OfClass(typeof(ParameterElement)).Where(x => !(x is SharedParameterElement)));

        public static IEnumerable<Element> GetAllElements(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<Element>(document, null, false, null, c => c);

        public static IEnumerable<GroupType> GetGroupsInProjectBasedOnCategory(Document document, BuiltInCategory category) =>
            Collect<GroupType>(document, null, false, null, c => c.OfClass(typeof(GroupType)).OfCategory(category));

        public static IEnumerable<Family> GetAllFamilies(Document document) => OfClass<Family>(document);
        public static IEnumerable<FamilyInstance> GetAllFamilyInstances(Document document) => OfClass<FamilyInstance>(document);
        public static IEnumerable<RevitLinkType> GetRevitLinks(Document document) => OfClass<RevitLinkType>(document);
        public static IEnumerable<CADLinkType> GetAllCADLinkTypes(Document document) => OfClass<CADLinkType>(document);
        public static IEnumerable<Dimension> GetAllDimensionInstances(Document document) => OfClass<Dimension>(document);
        public static IEnumerable<ImportInstance> GetAllImportInstances(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            OfClass<ImportInstance>(document);
        public static IEnumerable<Autodesk.Revit.DB.Structure.RebarCoverType> GetAllRebarCovers(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            OfClass<Autodesk.Revit.DB.Structure.RebarCoverType>(document);

        /// <summary>The family parameters of a family document.</summary>
        public static IEnumerable<FamilyParameter> GetAllFamilyManager_Parameters(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null) =>
            document?.IsFamilyDocument == true ? document.FamilyManager.Parameters.Cast<FamilyParameter>().ToList() : new List<FamilyParameter>();

        public static IEnumerable<FamilySymbol> GetProfiles(Document document) =>
            Collect<FamilySymbol>(document, null, false, null, c => c.OfCategory(BuiltInCategory.OST_ProfileFamilies).WhereElementIsElementType());
        public static IEnumerable<FamilySymbol> GetRebarTags(Document document) =>
            Collect<FamilySymbol>(document, null, false, null, c => c.OfCategory(BuiltInCategory.OST_RebarTags).WhereElementIsElementType());

        public static IEnumerable<Material> GetAllMaterials(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<Material>(document, documentEntityManager, incomingOnly, PropertyType.Material, c => c.OfClass(typeof(Material)));

        /// <summary>
        /// The elements or categories that are properties of the given type; external families
        /// give their families and their types.
        /// </summary>
        public static IEnumerable<object> GetPropertyElementOrCategorysByPropertyType(Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, PropertyType propertyType)
        {
            switch (propertyType)
            {
                case PropertyType.ExternalFamily:
                    return GetAllExternalFamily(document, isMainDocument, documentEntityManager).Cast<object>().Concat(GetAllFamilySymbols(document, isMainDocument, documentEntityManager));
                case PropertyType.SystemFamily:
                    return GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager);
                case PropertyType.Subcategory:
                    return GetAllSubcategories(document, isMainDocument, documentEntityManager, false, false).Except(GetAllLineStyles(document, isMainDocument, documentEntityManager));
                case PropertyType.LineStyle:
                    return GetAllLineStyles(document, isMainDocument, documentEntityManager);
                case PropertyType.FillPattern:
                    return GetAllFillPatterns(document, isMainDocument, documentEntityManager);
                case PropertyType.LinePattern:
                    return GetAllLinePatterns(document, isMainDocument, documentEntityManager);
                case PropertyType.Material:
                    return GetAllMaterials(document, isMainDocument, documentEntityManager);
                case PropertyType.SharedParameter:
                    return GetAllSharedParameters(document, isMainDocument, documentEntityManager);
                case PropertyType.ProjectParameter:
                    return GetAllProjectParameters(document, isMainDocument, documentEntityManager);
                case PropertyType.ViewFilter:
                    return GetAllViewFilters(document, isMainDocument, documentEntityManager);
                case PropertyType.ViewTemplate:
                    return GetAllViewTemplates(document, isMainDocument, documentEntityManager);
                case PropertyType.LoadClassification:
                    return GetAllLoadClassifications(document, isMainDocument, documentEntityManager);
                default:
                    return Enumerable.Empty<object>();
            }
        }

        public static IEnumerable<ElementType> GetAllSystemFamilyTypesByFamilyName(Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly, string familyName) =>
            GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager, incomingOnly).Where(x => string.Equals(x.FamilyName, familyName)).ToList();

        /// <summary>System family types whose family name stands for the given kind.</summary>
        public static IEnumerable<ElementType> GetSystemFamiliesBaseOnType(Document document, Soap.Models.GuardianPropertyKinds kind) =>
            GetAllSystemFamilyTypes(document).Where(x => Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(x.FamilyName) == kind).ToList();

        public static IEnumerable<ElementType> GetAllViewportTypes(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            GetAllSystemFamilyTypesByFamilyName(document, isMainDocument, documentEntityManager, incomingOnly, Soap.LoadIntersepter.InterseptedElements.InterceptedTransactionConfiguration.FamilyName_Viewport);

        private static IEnumerable<FamilySymbol> SymbolsOf(Document document, BuiltInCategory category) =>
            Collect<FamilySymbol>(document, null, false, null, c => c.OfCategory(category).WhereElementIsElementType());

        public static IEnumerable<FamilySymbol> GetSpotSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_SpotElevSymbols);
        public static IEnumerable<FamilySymbol> GetGridSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_GridHeads);
        public static IEnumerable<FamilySymbol> GetLevelSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_LevelHeads);
        public static IEnumerable<FamilySymbol> GetSectionHeads(Document document) => SymbolsOf(document, BuiltInCategory.OST_SectionHeads);
        public static IEnumerable<FamilySymbol> GetElevationMarks(Document document) => SymbolsOf(document, BuiltInCategory.OST_ElevationMarks);
        public static IEnumerable<FamilySymbol> GetCalloutHeads(Document document) => SymbolsOf(document, BuiltInCategory.OST_CalloutHeads);
        public static IEnumerable<FamilySymbol> GetReferenceViewerSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_ReferenceViewerSymbol);
        public static IEnumerable<FamilySymbol> GetViewportLabels(Document document) => SymbolsOf(document, BuiltInCategory.OST_ViewportLabel);

        public static IEnumerable<PointCloudType> GetPointClouds(Document document) => OfClass<PointCloudType>(document);
        public static IEnumerable<ImageType> GetAllRasterImages(Document document) => OfClass<ImageType>(document);

        /// <summary>
        /// Model elements whose workset can be set: placed elements with a category that belong
        /// to no single view.
        /// </summary>
        public static IEnumerable<Element> GetProjectElementsForWorksetManager(Document document) =>
            Collect<Element>(document, null, false, null, c => c.WhereElementIsNotElementType().Where(x => x.Category != null && !x.ViewSpecific));

        /// <summary>
        /// Overrides a view holds for single elements, for the elements that it shows.
        /// </summary>
        public static IEnumerable<ElementVisibilityGraphicsOverrideTuple> GetViewSpecificElementOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null)
        {
            var result = new List<ElementVisibilityGraphicsOverrideTuple>();
            foreach (var view in views ?? GetAllViewInstances(document, isMainDocument, documentEntityManager))
            {
                if (!view.AreGraphicsOverridesAllowed()) continue;
                foreach (var element in new FilteredElementCollector(document, view.Id).WhereElementIsNotElementType())
                {
                    var tuple = new ElementVisibilityGraphicsOverrideTuple(document, view, view.Id, element.Id, view.GetElementOverrides(element.Id));
                    if (UsesAnyPattern(tuple)) result.Add(tuple);
                }
            }
            return result;
        }

        /// <summary>
        /// Overrides a view or template holds for categories; with no categories given, every
        /// category and subcategory of the document is checked.
        /// </summary>
        public static IEnumerable<CategoryVisibilityGraphicsOverrideTuple> GetViewSpecificCategoryOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null, IEnumerable<Category> categories = null)
        {
            var result = new List<CategoryVisibilityGraphicsOverrideTuple>();
            var categoriesToCheck = (categories ?? document.Settings.Categories.Cast<Category>().Concat(GetAllSubcategories(document, isMainDocument, documentEntityManager))).ToList();
            foreach (var view in views ?? GetAllViewInstances(document, isMainDocument, documentEntityManager).Concat(GetAllViewTemplates(document, isMainDocument, documentEntityManager)))
            {
                if (!view.AreGraphicsOverridesAllowed()) continue;
                foreach (var category in categoriesToCheck)
                {
                    var tuple = new CategoryVisibilityGraphicsOverrideTuple(document, view, view.Id, category.Id, view.GetCategoryOverrides(category.Id));
                    if (UsesAnyPattern(tuple)) result.Add(tuple);
                }
            }
            return result;
        }

        /// <summary>
        /// Overrides a view or template holds for the filters applied to it.
        /// </summary>
        public static IEnumerable<FilterVisibilityGraphicsOverrideTuple> GetViewSpecificFilterOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null)
        {
            var result = new List<FilterVisibilityGraphicsOverrideTuple>();
            foreach (var view in views ?? GetAllViewInstances(document, isMainDocument, documentEntityManager).Concat(GetAllViewTemplates(document, isMainDocument, documentEntityManager)))
            {
                if (!view.AreGraphicsOverridesAllowed()) continue;
                foreach (var filterId in view.GetFilters())
                {
                    result.Add(new FilterVisibilityGraphicsOverrideTuple(document, view, view.Id, filterId, view.GetFilterOverrides(filterId)));
                }
            }
            return result;
        }

        private static bool UsesAnyPattern(VisibilityGraphicsOverrideTuple tuple)
        {
            return new[]
            {
                tuple.GetProjectionLinePatternId(), tuple.GetCutLinePatternId(),
                tuple.GetSurfaceBackgroundFillPatternId(), tuple.GetSurfaceForegroundFillPatternId(),
                tuple.GetCutBackgroundFillPatternId(), tuple.GetCutForegroundFillPatternId()
            }.Any(x => x != null && x != ElementId.InvalidElementId);
        }
    }
}
