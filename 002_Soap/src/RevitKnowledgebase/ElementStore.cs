using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Soap.Extensions;
using Soap.Models;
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
        public static IEnumerable<Family> GetAllExternalFamily(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<Family>(document, documentEntityManager, incomingOnly, PropertyType.ExternalFamily, c => c.OfClass(typeof(Family)).Where(x => !((Family)x).IsInPlace));

        public static IEnumerable<FamilySymbol> GetAllFamilySymbols(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            Collect<FamilySymbol>(document, documentEntityManager, incomingOnly, PropertyType.ExternalFamily, c => c.OfClass(typeof(FamilySymbol)));

        public static IEnumerable<SharedParameterElement> GetAllSharedParameters(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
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

        public static IEnumerable<FamilySymbol> GetSpotSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_SpotElevSymbols);
        public static IEnumerable<FamilySymbol> GetGridSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_GridHeads);
        public static IEnumerable<FamilySymbol> GetLevelSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_LevelHeads);
        public static IEnumerable<FamilySymbol> GetSectionHeads(Document document) => SymbolsOf(document, BuiltInCategory.OST_SectionHeads);
        public static IEnumerable<FamilySymbol> GetElevationMarks(Document document) => SymbolsOf(document, BuiltInCategory.OST_ElevationMarks);
        public static IEnumerable<FamilySymbol> GetCalloutHeads(Document document) => SymbolsOf(document, BuiltInCategory.OST_CalloutHeads);
        public static IEnumerable<FamilySymbol> GetReferenceViewerSymbols(Document document) => SymbolsOf(document, BuiltInCategory.OST_ReferenceViewerSymbol);
        public static IEnumerable<FamilySymbol> GetViewportLabels(Document document) => SymbolsOf(document, BuiltInCategory.OST_ViewportLabel);

        private static IEnumerable<FamilySymbol> SymbolsOf(Document document, BuiltInCategory category) =>
            Collect<FamilySymbol>(document, null, false, null, c => c.OfCategory(category).WhereElementIsElementType());

        public static IEnumerable<ImageType> GetAllRasterImages(Document document) => OfClass<ImageType>(document);
        public static IEnumerable<PointCloudType> GetPointClouds(Document document) => OfClass<PointCloudType>(document);

        /// <summary>System family types whose family name is the given one.</summary>
        public static IEnumerable<ElementType> GetAllSystemFamilyTypesByFamilyName(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, string familyName = null) =>
            GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager, incomingOnly).Where(x => x.FamilyName == familyName);

        public static IEnumerable<ElementType> GetAllViewportTypes(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false) =>
            GetAllSystemFamilyTypesByFamilyName(document, isMainDocument, documentEntityManager, incomingOnly, Properties.Resources.Revit_SystemFamily_Viewport);

        /// <summary>
        /// The types of one kind: raster images are image types, every other kind is the system
        /// family whose name the kind's description gives.
        /// </summary>
        public static IEnumerable<ElementType> GetSystemFamiliesBaseOnType(Document document, GuardianPropertyKinds guardianPropertyKind) =>
            guardianPropertyKind == GuardianPropertyKinds.RasterImage
                ? GetAllRasterImages(document)
                : GetAllSystemFamilyTypesByFamilyName(document, true, null, false, guardianPropertyKind.GetDescription());

        /// <summary>The model elements a workset can hold: placed, not view-specific, of a model category.</summary>
        public static IEnumerable<Element> GetProjectElementsForWorksetManager(Document document) =>
            Collect<Element>(document, null, false, null, c => c.WhereElementIsNotElementType()
                .Where(x => !x.ViewSpecific && x.Category?.CategoryType == CategoryType.Model));

        /// <summary>The elements or categories of one property type, as the store lists them.</summary>
        public static IEnumerable<object> GetPropertyElementOrCategorysByPropertyType(Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, PropertyType propertyType, bool incomingOnly = false)
        {
            switch (propertyType)
            {
                case PropertyType.ExternalFamily: return GetAllExternalFamily(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.SharedParameter: return GetAllSharedParameters(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.ProjectParameter: return GetAllProjectParameters(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.Material: return Collect<Material>(document, documentEntityManager, incomingOnly, PropertyType.Material, c => c.OfClass(typeof(Material)));
                case PropertyType.FillPattern: return GetAllFillPatterns(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.LinePattern: return GetAllLinePatterns(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.Subcategory: return GetAllSubcategories(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.LineStyle: return GetAllLineStyles(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.ViewTemplate: return GetAllViewTemplates(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.ViewFilter: return GetAllViewFilters(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.LoadClassification: return GetAllLoadClassifications(document, isMainDocument, documentEntityManager, incomingOnly);
                case PropertyType.SystemFamilyType: return GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager, incomingOnly);
                default: return Enumerable.Empty<object>();
            }
        }

        /// <summary>Views (templates too) whose graphics can be overridden; all of them when none are given.</summary>
        private static IEnumerable<View> OverridableViews(Document document, IEnumerable<View> views) =>
            (views ?? OfClass<View>(document)).Where(x => x != null && x.AreGraphicsOverridesAllowed());

        /// <summary>The element overrides each given view (not template) holds for the elements it shows.</summary>
        public static IEnumerable<ElementVisibilityGraphicsOverrideTuple> GetViewSpecificElementOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null) =>
            OverridableViews(document, views).Where(x => !x.IsTemplate)
                .SelectMany(view => new FilteredElementCollector(document, view.Id).WhereElementIsNotElementType()
                    .Select(e => new ElementVisibilityGraphicsOverrideTuple(document, view, view.Id, e.Id, view.GetElementOverrides(e.Id))))
                .ToList();

        /// <summary>The category overrides each given view holds, for the given categories or every category and subcategory.</summary>
        public static IEnumerable<CategoryVisibilityGraphicsOverrideTuple> GetViewSpecificCategoryOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null, IEnumerable<Category> categories = null)
        {
            var categoryList = (categories ?? document.Settings.Categories.SelectMany(x => new[] { x }.Concat(x.SubCategories))).ToList();
            return OverridableViews(document, views)
                .SelectMany(view => categoryList.Select(c => new CategoryVisibilityGraphicsOverrideTuple(document, view, view.Id, c.Id, view.GetCategoryOverrides(c.Id))))
                .ToList();
        }

        /// <summary>The filter overrides each given view holds for the filters applied to it.</summary>
        public static IEnumerable<FilterVisibilityGraphicsOverrideTuple> GetViewSpecificFilterOverrides(Document document, bool isMainDocument = true, DocumentEntityManagerBase documentEntityManager = null, bool incomingOnly = false, IEnumerable<View> views = null) =>
            OverridableViews(document, views)
                .SelectMany(view => view.GetFilters().Select(f => new FilterVisibilityGraphicsOverrideTuple(document, view, view.Id, f, view.GetFilterOverrides(f))))
                .ToList();
    }
}
