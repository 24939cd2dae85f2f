using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.RevitKnowledgebase.Tuples;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.RevitKnowledgebase;

/// <summary>
/// The rules the knowledge-base property classes describe: which elements use a property and
/// through what. AllRules reads every rule declared here.
/// </summary>
public partial class RevitKBRuleFactory
{
    public static KBRuleGeneric<ParameterFilterElement, View> ViewFilterUsedInView =
        KBRuleGeneric<ParameterFilterElement, View>.Create("View filter applied to a view", PropertyType.ViewFilter, null,
            (filter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewInstances(document),
            KBPropertyViewFilter<ParameterFilterElement, View>.Create());

    public static KBRuleGeneric<ParameterFilterElement, View> ViewFilterUsedInViewTemplate =
        KBRuleGeneric<ParameterFilterElement, View>.Create("View filter applied to a view template", PropertyType.ViewFilter, PropertyType.ViewTemplate,
            (filter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewTemplates(document, isMainDocument, documentEntityManager, incomingOnly),
            KBPropertyViewFilter<ParameterFilterElement, View>.Create());

    public static KBRuleGeneric<SharedParameterElement, ParameterFilterElement> SharedParameterUsedInViewFilter =
        KBRuleGeneric<SharedParameterElement, ParameterFilterElement>.Create("Shared parameter used by a view filter rule", PropertyType.SharedParameter, PropertyType.ViewFilter,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewFilters(document, isMainDocument, documentEntityManager, incomingOnly),
            KBPropertyViewFilterSharedParameter<SharedParameterElement, ParameterFilterElement>.Create());

    public static KBRuleGeneric<SharedParameterElement, ViewSchedule> SharedParameterUsedInSchedule =
        KBRuleGeneric<SharedParameterElement, ViewSchedule>.Create("Shared parameter used by a schedule", PropertyType.SharedParameter, null,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>(),
            KBPropertyViewScheduleSharedParameter<SharedParameterElement, ViewSchedule>.Create());

    public static KBRuleGeneric<Material, Element> MaterialPaintedOnElement =
        KBRuleGeneric<Material, Element>.Create("Material painted on the faces of an element", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsNotElementType(),
            KBPropertyPaintedElements<Material, Element>.Create());

    public static KBRuleGeneric<Material, Category> MaterialOfSubcategory =
        KBRuleGeneric<Material, Category>.Create("Material of a subcategory", PropertyType.Material, PropertyType.Subcategory,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllSubcategories(document, isMainDocument, documentEntityManager, incomingOnly),
            KBCategoryBasedPropertyGeneric<Material, Category>.Create(x => x.Material?.Id, (x, material) => { x.Material = material as Material; return true; }));

    public static KBRuleGeneric<FillPatternElement, ColorFillScheme> FillPatternUsedInColorFillScheme =
        KBRuleGeneric<FillPatternElement, ColorFillScheme>.Create("Fill pattern of a color fill scheme entry", PropertyType.FillPattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(ColorFillScheme)).Cast<ColorFillScheme>(),
            KBColorSchemeGeneric<FillPatternElement, ColorFillScheme>.Create());

    public static KBRuleGeneric<Category, CurveElement> LineStyleOfCurveElement =
        KBRuleGeneric<Category, CurveElement>.Create("Line style of a line", PropertyType.Subcategory, null,
            (lineStyle, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(CurveElement)).Cast<CurveElement>(),
            KBElementBasedPropertyGeneric<Category, CurveElement>.Create(x => (x.LineStyle as GraphicsStyle)?.GraphicsStyleCategory?.Id,
                (x, lineStyle) => { var style = (lineStyle as Category)?.GetGraphicsStyle(GraphicsStyleType.Projection); if (style != null) x.LineStyle = style; return style != null; }));

    public static KBRuleGeneric<Material, Element> MaterialOfElementGeometry =
        KBRuleGeneric<Material, Element>.Create("Material of an element's geometry", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsNotElementType(),
            KBMultipleReadonlyElementIdBasedPropertyGeneric<Material, Element>.Create(x => x.GetMaterialIds(false)));

    public static KBRuleGeneric<Category, FilledRegion> LineStyleOfFilledRegionBoundary =
        KBRuleGeneric<Category, FilledRegion>.Create("Line style of a filled region's boundary", PropertyType.Subcategory, null,
            (lineStyle, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(FilledRegion)).Cast<FilledRegion>(),
            KBFilledRegionBoundaryCurveElementsProperty<Category, FilledRegion>.Create(KBFilledRegionBoundaryCurveElementsProperty<Category, FilledRegion>.KBFilledRegionBoundaryCurveElementsPropertyMember.LineStyle));

    public static KBRuleGeneric<SharedParameterElement, InternalDefinition> SharedParameterBoundToCategories =
        KBRuleGeneric<SharedParameterElement, InternalDefinition>.Create("Shared parameter bound to categories", PropertyType.SharedParameter, null,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllSharedParameters(document).Select(x => x.GetDefinition()).Where(x => x != null && document.ParameterBindings.Contains(x)),
            KBParamDefinitionProperty<SharedParameterElement, InternalDefinition>.Create());

    public static KBRuleGeneric<SharedParameterElement, Element> SharedParameterOfElement =
        KBRuleGeneric<SharedParameterElement, Element>.Create("Shared parameter of an element", PropertyType.SharedParameter, null,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllElements(document),
            KBParamSharedParameterInElementParams<SharedParameterElement, Element>.Create());

    public static KBRuleGeneric<FamilySymbol, RailingType> BalusterOfRailingType =
        KBRuleGeneric<FamilySymbol, RailingType>.Create("Baluster or post of a railing type", PropertyType.ExternalFamily, PropertyType.SystemFamilyType,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(RailingType)).Cast<RailingType>(),
            KBPropertyBalusterPlacement<FamilySymbol, RailingType>.Create());

    public static KBRuleGeneric<Category, CADLinkType> SubcategoryOfCADLinkType =
        KBRuleGeneric<Category, CADLinkType>.Create("Category or layer of a CAD link type", PropertyType.Subcategory, null,
            (category, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllCADLinkTypes(document),
            KBPropertyCategoriesOfCADLinkType<Category, CADLinkType>.Create(KBPropertyCategoriesOfCADLinkType<Category, CADLinkType>.KBPropertyCategoriesOfCADLinkTypeProperty.CategoryAndSubcategory));

    public static KBRuleGeneric<Material, HostObjAttributes> MaterialInCompoundStructure =
        KBRuleGeneric<Material, HostObjAttributes>.Create("Material of a layer, sweep or reveal of a wall, floor or roof type", PropertyType.Material, PropertyType.SystemFamilyType,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(HostObjAttributes)).Cast<HostObjAttributes>(),
            KBPropertyCompoundStructure<Material, HostObjAttributes>.Create(KBPropertyCompoundStructure<Material, HostObjAttributes>.KBPropertyCompoundStructureProperty.MaterialId));

    public static KBRuleGeneric<FamilySymbol, HostObjAttributes> ProfileInCompoundStructure =
        KBRuleGeneric<FamilySymbol, HostObjAttributes>.Create("Profile of a deck layer, sweep or reveal of a wall, floor or roof type", PropertyType.ExternalFamily, PropertyType.SystemFamilyType,
            (profile, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(HostObjAttributes)).Cast<HostObjAttributes>(),
            KBPropertyCompoundStructure<FamilySymbol, HostObjAttributes>.Create(KBPropertyCompoundStructure<FamilySymbol, HostObjAttributes>.KBPropertyCompoundStructureProperty.ProfileId));

    public static KBRuleGeneric<FamilySymbol, FamilyTypeParamUsageTuple> FamilyTypeInFamilyTypeValues =
        KBRuleGeneric<FamilySymbol, FamilyTypeParamUsageTuple>.Create("Family type held by a family parameter of a family type", PropertyType.ExternalFamily, null,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => FamilyTypeValues(document, ForgeTypeUtils.IsFamilyType),
            KBPropertyDefaultValuesInFamilyManager<FamilySymbol, FamilyTypeParamUsageTuple>.Create(KBPropertyDefaultValuesInFamilyManager<FamilySymbol, FamilyTypeParamUsageTuple>.KBPropertyDefaultValuesInFamilyManagerProperty.ElementType));

    public static KBRuleGeneric<Material, FamilyTypeParamUsageTuple> MaterialInFamilyTypeValues =
        KBRuleGeneric<Material, FamilyTypeParamUsageTuple>.Create("Material held by a family parameter of a family type", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => FamilyTypeValues(document, ForgeTypeUtils.IsMaterialType),
            KBPropertyDefaultValuesInFamilyManager<Material, FamilyTypeParamUsageTuple>.Create(KBPropertyDefaultValuesInFamilyManager<Material, FamilyTypeParamUsageTuple>.KBPropertyDefaultValuesInFamilyManagerProperty.Material));

    public static KBRuleGeneric<FamilySymbol, Family> FamilyTypeOfFamily =
        KBRuleGeneric<FamilySymbol, Family>.Create("Type of a family", PropertyType.ExternalFamily, PropertyType.ExternalFamily,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllExternalFamily(document, isMainDocument, documentEntityManager, incomingOnly),
            KBPropertyFamilyFamilySymbol<FamilySymbol, Family>.Create());

    public static KBRuleGeneric<SharedParameterElement, FamilyParameter> SharedParameterAsFamilyParameter =
        KBRuleGeneric<SharedParameterElement, FamilyParameter>.Create("Shared parameter as a family parameter", PropertyType.SharedParameter, null,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllFamilyManager_Parameters(document, isMainDocument, documentEntityManager),
            KBPropertySharedParameterInFamilyParams<SharedParameterElement, FamilyParameter>.Create());

    public static KBRuleGeneric<FamilySymbol, Group> FamilyTypeInGroup =
        KBRuleGeneric<FamilySymbol, Group>.Create("Family type placed in a group", PropertyType.ExternalFamily, null,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(Group)).Cast<Group>(),
            KBPropertyGroupInstanceContainingInstanceOfAFamilyType<FamilySymbol, Group>.Create(KBPropertyGroupInstanceContainingInstanceOfAFamilyType<FamilySymbol, Group>.FamilyType.External));

    public static KBRuleGeneric<ElementType, Group> SystemFamilyTypeInGroup =
        KBRuleGeneric<ElementType, Group>.Create("System family type placed in a group", PropertyType.SystemFamilyType, null,
            (type, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(Group)).Cast<Group>(),
            KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ElementType, Group>.Create(KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ElementType, Group>.FamilyType.System));

    public static KBRuleGeneric<FamilySymbol, GroupType> FamilyTypeInGroupType =
        KBRuleGeneric<FamilySymbol, GroupType>.Create("Family type placed in a group type", PropertyType.ExternalFamily, PropertyType.SystemFamilyType,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(GroupType)).Cast<GroupType>(),
            KBPropertyGroupTypeContainingInstanceOfAFamilyType<FamilySymbol, GroupType>.Create(KBPropertyGroupTypeContainingInstanceOfAFamilyType<FamilySymbol, GroupType>.FamilyType.External));

    public static KBRuleGeneric<ElementType, GroupType> SystemFamilyTypeInGroupType =
        KBRuleGeneric<ElementType, GroupType>.Create("System family type placed in a group type", PropertyType.SystemFamilyType, PropertyType.SystemFamilyType,
            (type, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(GroupType)).Cast<GroupType>(),
            KBPropertyGroupTypeContainingInstanceOfAFamilyType<ElementType, GroupType>.Create(KBPropertyGroupTypeContainingInstanceOfAFamilyType<ElementType, GroupType>.FamilyType.System));

    public static KBRuleGeneric<Material, RailingType> MaterialOfRail =
        KBRuleGeneric<Material, RailingType>.Create("Material of a rail of a railing type", PropertyType.Material, PropertyType.SystemFamilyType,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(RailingType)).Cast<RailingType>(),
            KBPropertyRailStructure<Material, RailingType>.Create(KBPropertyRailStructure<Material, RailingType>.KBPropertyRailStructureProperty.MaterialId));

    public static KBRuleGeneric<FamilySymbol, RailingType> ProfileOfRail =
        KBRuleGeneric<FamilySymbol, RailingType>.Create("Profile of a rail of a railing type", PropertyType.ExternalFamily, PropertyType.SystemFamilyType,
            (profile, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(RailingType)).Cast<RailingType>(),
            KBPropertyRailStructure<FamilySymbol, RailingType>.Create(KBPropertyRailStructure<FamilySymbol, RailingType>.KBPropertyRailStructureProperty.ProfileId));

    public static KBRuleGeneric<FamilySymbol, MEPCurveType> FittingInRoutingPreferences =
        KBRuleGeneric<FamilySymbol, MEPCurveType>.Create("Fitting or segment in the routing preferences of a pipe or duct type", PropertyType.ExternalFamily, PropertyType.SystemFamilyType,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(MEPCurveType)).Cast<MEPCurveType>(),
            KBPropertyRoutingPreferences<FamilySymbol, MEPCurveType>.Create());

    public static KBRuleGeneric<Material, FaceSplitter> MaterialPaintedOnSplitFace =
        KBRuleGeneric<Material, FaceSplitter>.Create("Material painted on a split face", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(FaceSplitter)).Cast<FaceSplitter>(),
            KBPropertySplitFaceElement<Material, FaceSplitter>.Create());

    public static KBRuleGeneric<ElementType, Element> TypeShownByLegendComponent =
        KBRuleGeneric<ElementType, Element>.Create("Type shown by a legend component", PropertyType.SystemFamilyType, null,
            (type, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsNotElementType().Where(x => x.get_Parameter(BuiltInParameter.LEGEND_COMPONENT) != null),
            new KBPropertySystemFamInstanceInLegendViewUsesTypeViaComponentType<ElementType, Element>());

    public static KBRuleGeneric<FamilySymbol, ElementType> FamilyTypeInTypeOrInstanceParameter =
        KBRuleGeneric<FamilySymbol, ElementType>.Create("Family type held by a parameter of a type or its instance", PropertyType.ExternalFamily, null,
            (symbol, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsElementType().OfType<ElementType>(),
            KBPropertyTypeAndInstanceParameter<FamilySymbol, ElementType>.Create(KBPropertyTypeAndInstanceParameter<FamilySymbol, ElementType>.KBPropertyTypeAndInstanceParameterProperty.ElementType));

    public static KBRuleGeneric<Material, ElementType> MaterialInTypeOrInstanceParameter =
        KBRuleGeneric<Material, ElementType>.Create("Material held by a parameter of a type or its instance", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsElementType().OfType<ElementType>(),
            KBPropertyTypeAndInstanceParameter<Material, ElementType>.Create(KBPropertyTypeAndInstanceParameter<Material, ElementType>.KBPropertyTypeAndInstanceParameterProperty.Material));

    public static KBRuleGeneric<LinePatternElement, CategoryVisibilityGraphicsOverrideTuple> LinePatternInCategoryOverrides =
        KBRuleGeneric<LinePatternElement, CategoryVisibilityGraphicsOverrideTuple>.Create("Line pattern in a view's category overrides", PropertyType.LinePattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificCategoryOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            LinePatternOverrides<CategoryVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<LinePatternElement, FilterVisibilityGraphicsOverrideTuple> LinePatternInFilterOverrides =
        KBRuleGeneric<LinePatternElement, FilterVisibilityGraphicsOverrideTuple>.Create("Line pattern in a view's filter overrides", PropertyType.LinePattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificFilterOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            LinePatternOverrides<FilterVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<LinePatternElement, ElementVisibilityGraphicsOverrideTuple> LinePatternInElementOverrides =
        KBRuleGeneric<LinePatternElement, ElementVisibilityGraphicsOverrideTuple>.Create("Line pattern in a view's element overrides", PropertyType.LinePattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificElementOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            LinePatternOverrides<ElementVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<FillPatternElement, CategoryVisibilityGraphicsOverrideTuple> FillPatternInCategoryOverrides =
        KBRuleGeneric<FillPatternElement, CategoryVisibilityGraphicsOverrideTuple>.Create("Fill pattern in a view's category overrides", PropertyType.FillPattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificCategoryOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            FillPatternOverrides<CategoryVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<FillPatternElement, FilterVisibilityGraphicsOverrideTuple> FillPatternInFilterOverrides =
        KBRuleGeneric<FillPatternElement, FilterVisibilityGraphicsOverrideTuple>.Create("Fill pattern in a view's filter overrides", PropertyType.FillPattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificFilterOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            FillPatternOverrides<FilterVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<FillPatternElement, ElementVisibilityGraphicsOverrideTuple> FillPatternInElementOverrides =
        KBRuleGeneric<FillPatternElement, ElementVisibilityGraphicsOverrideTuple>.Create("Fill pattern in a view's element overrides", PropertyType.FillPattern, null,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificElementOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            FillPatternOverrides<ElementVisibilityGraphicsOverrideTuple>());

    public static KBRuleGeneric<Category, CategoryVisibilityGraphicsOverrideTuple> SubcategoryOverriddenInView =
        KBRuleGeneric<Category, CategoryVisibilityGraphicsOverrideTuple>.Create("Subcategory whose graphics a view overrides", PropertyType.Subcategory, null,
            (category, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetViewSpecificCategoryOverrides(document, isMainDocument, documentEntityManager, incomingOnly),
            KBViewElementGraphicsOverrideSettingsProperty<Category, CategoryVisibilityGraphicsOverrideTuple>.Create(KBViewElementGraphicsOverrideSettingsProperty<Category, CategoryVisibilityGraphicsOverrideTuple>.KBViewElementGraphicsOverrideSettingsMember.CategoryId));

    /// <summary>Each type of a family document with each of its family parameters of the given data type.</summary>
    private static IEnumerable<FamilyTypeParamUsageTuple> FamilyTypeValues(Document document, Func<ForgeTypeId, bool> isOfDataType) =>
        ElementStore.GetAllFamilyManager_Parameters(document).Where(x => isOfDataType(x.Definition?.GetDataType()))
            .SelectMany(x => document.FamilyManager.Types.Select(type => new FamilyTypeParamUsageTuple(type, x, type == document.FamilyManager.CurrentType)));

    /// <summary>The projection and cut line patterns of a view's overrides.</summary>
    private static IKBPropertyGeneric<T>[] LinePatternOverrides<T>() where T : VisibilityGraphicsOverrideTuple => new[]
    {
        KBViewElementGraphicsOverrideSettingsProperty<LinePatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<LinePatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.ProjectionLinePatternId),
        KBViewElementGraphicsOverrideSettingsProperty<LinePatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<LinePatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.CutLinePatternId),
    };

    /// <summary>The surface and cut fill patterns, background and foreground, of a view's overrides.</summary>
    private static IKBPropertyGeneric<T>[] FillPatternOverrides<T>() where T : VisibilityGraphicsOverrideTuple => new[]
    {
        KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.SurfaceBackgroundFillPatternId),
        KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.SurfaceForegroundFillPatternId),
        KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.CutBackgroundFillPatternId),
        KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.Create(KBViewElementGraphicsOverrideSettingsProperty<FillPatternElement, T>.KBViewElementGraphicsOverrideSettingsMember.CutForegroundFillPatternId),
    };
}
