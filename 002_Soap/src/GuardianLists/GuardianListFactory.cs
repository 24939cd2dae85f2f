/*
 * Builds the choice lists offered when prompting for parameter values, each wrapped in a
 * GuardianList tagged with the list type it was built for. The document-based Create switches on
 * that type. Most branches only fill `items` and sometimes `noneText` or `allowCustomInput`; a
 * shared tail then wraps the items and, when asked, puts a "none" entry first. The three profile
 * types return early through their own helper, which adds a "Default" entry instead. Small private
 * helpers turn collectors, enums and predefined pairs into display objects, and all members are
 * static with no shared state, so calls can come in any order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using static Soap.CustomControls.EditableComboBox;
using Soap.Extensions;
using Soap.GuardianLists.DisplayObject;
using Soap.Models.Enums;
using Soap.Properties;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Revit.Updaters;
using System;
using System.Collections.Generic;
using System.Linq;
using static Soap.Revit.Updaters.ParameterPromptsUpdater;

namespace Soap.GuardianLists
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing carries over between calls; each list is
    /// rebuilt from the document every time it is asked for.
    /// </summary>
    internal class GuardianListFactory
    {

        /// <summary>
        /// Profile lists are built apart from the main switch because they need a filter on profile
        /// family usage and a "Default" entry with an invalid id. Create returns this result
        /// directly, so its none-entry logic never runs for profiles.
        /// </summary>
        private static GuardianList GetProfileGuardianList(Document document, GuardianListType guardianListType, ProfileFamilyUsage profileFamilyUsage)
        {
            var elementProfiles = ElementStore.GetProfiles(document);

            // The symbols for the requested usage may come back null; the `== true` in the filter
            // below then rejects every profile, and the list holds only the "Default" entry.
            var profileIds = FamilyUtils.GetProfileSymbols(document, profileFamilyUsage, false);
            // Profiles are matched by their numeric id value rather than by ElementId equality.
            // Each profile is checked against the whole symbol list, so the work grows with
            // profiles times symbols. Custom input is disabled for these lists.
            var guardianList = GuardianList.Create(
                    DisplayObjectUtils.GetGuardianListFromElementTypes(
                        elementProfiles.Where(x => profileIds?.Any(e => e.GetIdValue() == x.Id.GetIdValue()) == true),
                        " : ", ""),
                    false, guardianListType);
            // The "Default" entry is inserted after the list is created, so it sits at index 0
            // whatever order Create leaves the others in. Its value is ElementId.InvalidElementId,
            // not a real profile.
            guardianList.DisplayObjects.Insert(0, Soap.GuardianLists.DisplayObject.ElementBasedDisplayObject.Create(ElementId.InvalidElementId, "Default", null));
            return guardianList;
        }
        /// <summary>
        /// Keys the entry by the fabrication material id and shows "group: name", or just the name
        /// when the group is null or empty. For example, group "Steel" with name "Galvanised" gives
        /// "Steel: Galvanised", while an empty group gives "Galvanised".
        /// </summary>
        private static KeyValuePair<int, string> GetMaterial(int materialId, FabricationConfiguration fabricationConfiguration)
        {
            var group = fabricationConfiguration.GetMaterialGroup(materialId);
            return new KeyValuePair<int, string>(materialId, $"{(string.IsNullOrEmpty(group) ? string.Empty : (group + ": "))}{fabricationConfiguration.GetMaterialName(materialId)}");
        }
        /// <summary>
        /// Same shape as GetMaterial but for fabrication specifications: the key is the
        /// specification id, and the group prefix with ": " appears only when the group text is
        /// non-empty.
        /// </summary>
        private static KeyValuePair<int, string> GetSpcification(int specId, FabricationConfiguration fabricationConfiguration)
        {
            var group = fabricationConfiguration.GetSpecificationGroup(specId);
            return new KeyValuePair<int, string>(specId, $"{(string.IsNullOrEmpty(group) ? string.Empty : (group + ": "))}{fabricationConfiguration.GetSpecificationName(specId)}");
        }
        /// <summary>
        /// Builds the choice list that a list type names: query lists are read from the document,
        /// Revit and add-in enums become enum entries, custom lists come from PreDefinedGuardianLists.
        /// The settings narrow the mechanical system types to the ones the prompted elements use.
        /// </summary>
        public static GuardianList Create(Document document, GuardianListType guardianListType,
            ParameterSettingAndInstances settingAndInstances = null, bool useElementNameAsValue = false,
            IEnumerable<BuiltInCategory> builtInCategories = null)
        {
            // Every case assigns this, but it can still be null when a null-conditional chain
            // stops early, for example with no fabrication configuration, no conduit size settings
            // or no wall category. The tail below swaps null for an empty list.
            List<IDisplayObject> items;
            // Stays null unless a branch wants an extra "no element" entry; only the *_WithNone
            // cases and the wall-top "Unconnected" case set it.
            string noneText = null;
            // Set to true only by the conduit service type case and the default branch; every
            // other list is closed to free input.
            bool allowCustomInput = false;
            switch (guardianListType)
            {
                case GuardianListType.Query_Materials: items = Elements<Material>(document, useElementNameAsValue); break;
                case GuardianListType.Query_Levels:
                // Both level types produce the same items. Only the list type stored in the
                // GuardianList tells them apart.
                case GuardianListType.Query_Levels_forWallTopConstraint: items = Elements<Level>(document, useElementNameAsValue); break;
                // Same levels as above. The noneText makes the tail add a first entry that holds
                // an invalid element id, or an empty string when names are used as values.
                case GuardianListType.Query_Levels_WithNone: items = Elements<Level>(document, useElementNameAsValue); noneText = Resources.None; break;
                case GuardianListType.Query_Levels_forWallTopConstraintWithUnconnected:
                    // Reuses the level list but labels the first, id-less entry with the
                    // "Unconnected" text instead of "None".
                    items = Elements<Level>(document, useElementNameAsValue); noneText = Resources.AnalyticalNodeConnectionStatus_Unconnected; break;
                case GuardianListType.Query_Images: items = DisplayObjectUtils.GetGuardianListFromElements(ElementStore.GetAllRasterImages(document), null, useElementNameAsValue); break;
                case GuardianListType.Query_Phases: items = Elements<Phase>(document, useElementNameAsValue); break;
                case GuardianListType.Query_Phases_WithNone: items = Elements<Phase>(document, useElementNameAsValue); noneText = Resources.None; break;
                case GuardianListType.Query_PhaseFilters_WithNone: items = Elements<PhaseFilter>(document, useElementNameAsValue); noneText = Resources.None; break;
                case GuardianListType.Query_Worksets:
                    // Only user worksets are listed. This branch ignores useElementNameAsValue
                    // because the workset converter takes no such flag.
                    items = DisplayObjectUtils.GetGuardianListFromWorksets(new FilteredWorksetCollector(document).OfKind(WorksetKind.UserWorkset)); break;
                case GuardianListType.Query_DuctSystems: items = Elements<MechanicalSystemType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_RebarCover:
                case GuardianListType.Query_RebarCoverWithSettings:
                    // The calculated flag is true only when the settings, their guardian parameter
                    // and its IsCalculated value are all present and true; a null settings object
                    // gives false. The document units and the reinforcement cover spec are passed
                    // along with the covers.
                    items = DisplayObjectUtils.GetGuardianListFromRebarCoverType(ElementStore.GetAllRebarCovers(document), document.GetUnits(), SpecTypeId.ReinforcementCover,
                        settingAndInstances?.GuardianParameter?.IsCalculated == true, null, useElementNameAsValue); break;
                case GuardianListType.Query_MechanicalSystemType_MatchingDuctSystemType:
                    // With prompted elements, this narrows the mechanical system types to the
                    // classifications of their current duct or pipe system types; see
                    // MatchingSystemTypes.
                    items = DisplayObjectUtils.GetGuardianListFromElements(MatchingSystemTypes<MechanicalSystemType>(document, settingAndInstances), null, useElementNameAsValue); break;
                case GuardianListType.Query_MechanicalSystemType_MatchingPipeSystemType:
                    // Same narrowing as the previous case, but it lists piping system types.
                    items = DisplayObjectUtils.GetGuardianListFromElements(MatchingSystemTypes<PipingSystemType>(document, settingAndInstances), null, useElementNameAsValue); break;
                case GuardianListType.Query_ViewTemplates: items = DisplayObjectUtils.GetGuardianListFromElements(ElementStore.GetAllViewTemplates(document), null, useElementNameAsValue); break;
                // Scope boxes are read by category as instances, not types; see CategoryElements.
                case GuardianListType.Query_ScopeBoxes: items = CategoryElements(document, BuiltInCategory.OST_VolumeOfInterest, useElementNameAsValue); break;
                case GuardianListType.Query_GuideGrids: items = CategoryElements(document, BuiltInCategory.OST_GuideGrid, useElementNameAsValue); break;
                case GuardianListType.Query_SheetCollection: items = Elements<SheetCollection>(document, useElementNameAsValue); break;
                case GuardianListType.Query_ViewTypes:
                case GuardianListType.Query_ViewFamilyType:
                    // Both view type cases share one list, which the optional categories narrow
                    // through ViewFamilyTypesFor.
                    items = DisplayObjectUtils.GetGuardianListFromElements(ViewFamilyTypesFor(document, builtInCategories), null, useElementNameAsValue); break;
                case GuardianListType.Query_AnalyticalMember_SectionType:
                    // Keeps family symbols in the structural framing or structural column
                    // categories. A symbol with no category compares null to the enum value and
                    // drops out.
                    items = DisplayObjectUtils.GetGuardianListFromElements(ElementStore.GetAllFamilySymbols(document)
                        .Where(x => x.Category?.BuiltInCategory == BuiltInCategory.OST_StructuralFraming || x.Category?.BuiltInCategory == BuiltInCategory.OST_StructuralColumns), null, useElementNameAsValue); break;
                case GuardianListType.Query_Conduit_StandardNames:
                    // The names are the keys of the conduit size settings. When the settings are
                    // missing, a null list is handed on.
                    items = DisplayObjectUtils.GetGuardianListFromStringList(ConduitSizeSettings.GetConduitSizeSettings(document)?.Select(x => x.Key).ToList()); break;
                case GuardianListType.Query_Electrical_LoadSets: items = Elements<ElectricalLoadSet>(document, useElementNameAsValue); break;
                case GuardianListType.Query_PowerSources_WithNone: items = Elements<ElectricalPowerSource>(document, useElementNameAsValue); noneText = Resources.None; break;
                // These three cases return at once, skipping the shared tail, so noneText and
                // allowCustomInput do not apply to them.
                case GuardianListType.Query_SlabEdge_Profiles: return GetProfileGuardianList(document, guardianListType, ProfileFamilyUsage.SlabEdge);
                case GuardianListType.Query_Fascia_Profiles: return GetProfileGuardianList(document, guardianListType, ProfileFamilyUsage.Fascia);
                case GuardianListType.Query_Gutter_Profiles: return GetProfileGuardianList(document, guardianListType, ProfileFamilyUsage.Gutter);
                case GuardianListType.Query_SpaceTypes: items = Elements<SpaceType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_MechanicalEquipmentSets: items = Elements<MechanicalEquipmentSet>(document, useElementNameAsValue); break;
                case GuardianListType.Query_ZoneEquipments: items = Elements<ZoneEquipment>(document, useElementNameAsValue); break;
                case GuardianListType.Query_FabricationServices:
                    // Each loaded service becomes an int-keyed entry of service id and name. A
                    // missing configuration makes the whole chain null, Select and ToList
                    // included.
                    items = FabricationConfiguration.GetFabricationConfiguration(document)?.GetAllLoadedServices()
                        .Select(x => (IDisplayObject)KeyValueBasedDisplayObject.Create(new KeyValuePair<int, string>(x.ServiceId, x.Name))).ToList(); break;
                case GuardianListType.Query_FabricationSpecifications:
                    {
                        // The braces give this case and the materials case their own
                        // `configuration` variable. Fetching it once also lets the lambda reuse
                        // the same instance for each id.
                        var configuration = FabricationConfiguration.GetFabricationConfiguration(document);
                        // Every specification id is turned into an id and text pair by
                        // GetSpcification, which reads the group and name from the same
                        // configuration.
                        items = DisplayObjectUtils.GetGuardianListFromIdTextPairs(configuration?.GetAllSpecifications(null).Select(x => GetSpcification(x, configuration)).ToList());
                        break;
                    }
                case GuardianListType.Query_FabricationMaterials:
                    {
                        var configuration = FabricationConfiguration.GetFabricationConfiguration(document);
                        // Mirrors the specifications case, using GetMaterial to build each
                        // material's label.
                        items = DisplayObjectUtils.GetGuardianListFromIdTextPairs(configuration?.GetAllMaterials(null).Select(x => GetMaterial(x, configuration)).ToList());
                        break;
                    }
                case GuardianListType.Query_FluidTypes: items = Elements<FluidType>(document, useElementNameAsValue); break;
                // Wire insulation, conductor material and temperature rating lists each collect
                // their class and hand it to a converter of their own, without the name-as-value
                // flag.
                case GuardianListType.Query_WireInsulationTypes: items = DisplayObjectUtils.GetGuardianListFromInsulationMaterials(new FilteredElementCollector(document).OfClass(typeof(InsulationMaterial)).Cast<InsulationMaterial>()); break;
                case GuardianListType.Query_WireMaterialTypes: items = DisplayObjectUtils.GetGuardianListFromConductorMaterials(new FilteredElementCollector(document).OfClass(typeof(ConductorMaterial)).Cast<ConductorMaterial>()); break;
                case GuardianListType.Query_TemperatureRatings: items = DisplayObjectUtils.GetGuardianListFromTemperatureRatings(new FilteredElementCollector(document).OfClass(typeof(TemperatureRating)).Cast<TemperatureRating>()); break;
                case GuardianListType.Query_WallSubcategories:
                    // Wall subcategories get 64-bit keys from their id values. A missing wall
                    // category leaves the items null.
                    items = Category.GetCategory(document, BuiltInCategory.OST_Walls)?.SubCategories
                        .Select(x => (IDisplayObject)Key64ValueBasedDisplayObject.Create(new KeyValuePair<long, string>(x.Id.GetIdValue(), x.Name))).ToList(); break;
                case GuardianListType.Query_RebarBarTypes: items = Elements<RebarBarType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_EndTreatmentTypes: items = Elements<EndTreatmentType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_RebarHookTypes: items = Elements<RebarHookType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_RebarShapes: items = Elements<RebarShape>(document, useElementNameAsValue); break;
                case GuardianListType.Query_LoadCases: items = DisplayObjectUtils.GetGuardianListFromLoadCases(new FilteredElementCollector(document).OfClass(typeof(LoadCase)).Cast<LoadCase>()); break;
                case GuardianListType.Query_LoadNature: items = Elements<LoadNature>(document, useElementNameAsValue); break;
                case GuardianListType.Query_FabricWireType: items = Elements<FabricWireType>(document, useElementNameAsValue); break;
                case GuardianListType.Query_FabricSheetType: items = Elements<FabricSheetType>(document, useElementNameAsValue); break;

                // The Localized converters are used for enums whose names have translated texts.
                // The plain GetGuardianListFromEnum cases either take the names as they are or
                // pass a selector, as the IFC cases do with GetDescription.
                case GuardianListType.RevitEnum_ViewDiscipline: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ViewDiscipline>(); break;
                case GuardianListType.RevitEnum_WallLocationLine: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<WallLocationLine>(); break;
                case GuardianListType.RevitEnum_EaveCutterType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<EaveCutterType>(); break;
                case GuardianListType.RevitEnum_Conduit_VerticalJustification: items = DisplayObjectUtils.GetGuardianListFromEnum<VerticalJustification>(); break;
                // This converter is given an enum member rather than a type argument. The same
                // form is used for MassSurfaceDataSource.Invalid and StructuralRole.Unset.
                case GuardianListType.RevitEnum_ViewDetailLevel: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum(ViewDetailLevel.Undefined); break;
                case GuardianListType.RevitEnum_PartsVisibility: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<PartsVisibility>(); break;
                case GuardianListType.RevitEnum_ShowHiddenLinesValues: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ShowHiddenLinesValues>(); break;
                case GuardianListType.RevitEnum_ProjectionMethod: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ProjectionMethod>(); break;
                case GuardianListType.RevitEnum_DisplayStyle_HiddenAndWireframe:
                    // Only the HLR and Wireframe display styles are offered; the other
                    // DisplayStyle members are left out because they are never listed here.
                    items = new List<IDisplayObject>
                    {
                        EnumBaseDisplayObject.Create(typeof(DisplayStyle), Resources.DisplayStyle_HLR, DisplayStyle.HLR),
                        EnumBaseDisplayObject.Create(typeof(DisplayStyle), Resources.DisplayStyle_Wireframe, DisplayStyle.Wireframe)
                    }; break;
                case GuardianListType.RevitEnum_YJustification: items = DisplayObjectUtils.GetGuardianListFromEnum<YJustification>(); break;
                case GuardianListType.RevitEnum_ZJustification: items = DisplayObjectUtils.GetGuardianListFromEnum<ZJustification>(); break;
                case GuardianListType.RevitEnum_YZJustification: items = DisplayObjectUtils.GetGuardianListFromEnum<YZJustificationOption>(); break;
                case GuardianListType.RevitEnum_StructuralWallUsage: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<StructuralWallUsage>(); break;
                case GuardianListType.RevitEnum_WallFunction: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<WallFunction>(); break;
                case GuardianListType.RevitEnum_AnalysisSurfaceType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<gbXMLSurfaceType>(); break;
                case GuardianListType.RevitEnum_AnalysisOpeningType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<gbXMLOpeningType>(); break;
                case GuardianListType.RevitEnum_IFCExportElement:
                    // The keys 0, 1 and 2 pair with the By Type, Yes and No texts in that order.
                    // The key is the value each entry carries, so reordering the texts changes
                    // what each choice means.
                    items = DisplayObjectUtils.GetGuardianListFromIdTextPairs(new List<KeyValuePair<int, string>>
                    {
                        new(0, Resources.IFCExportElement_ByType), new(1, Resources.IFCExportElement_Yes), new(2, Resources.IFCExportElement_No)
                    }); break;
                // Labels come from each member's GetDescription result instead of its name or a
                // localized text.
                case GuardianListType.RevitEnum_IFCExportElementType: items = DisplayObjectUtils.GetGuardianListFromEnum<ExportTypeToIfcOption>(x => x.GetDescription()); break;
                case GuardianListType.RevitEnum_WallWidthMeasuredAt: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<WidthMeasuredAt>(); break;
                case GuardianListType.RevitEnum_Structural_Analyzes_As: items = DisplayObjectUtils.GetGuardianListFromEnum<StructureAnalyzeAs>(x => x.GetDescription()); break;
                case GuardianListType.RevitEnum_Structural_Release_Type: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ReleaseType>(); break;
                case GuardianListType.RevitEnum_AnalyticalNode_Connection_Status: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<AnalyticalNodeConnectionStatus>(); break;
                case GuardianListType.RevitEnum_Electrical_LoadType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ElectricalLoadType>(); break;
                case GuardianListType.RevitEnum_Pipe_FlowState: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<PipeFlowState>(); break;
                case GuardianListType.RevitEnum_ServiceType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ServiceType>(); break;
                case GuardianListType.RevitEnum_LightDimmingColor: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<LightDimmingColor>(); break;
                case GuardianListType.RevitEnum_ConditionType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<gbXMLConditionType>(); break;
                case GuardianListType.RevitEnum_MassSurfaceDataSource: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum(MassSurfaceDataSource.Invalid); break;
                case GuardianListType.RevitEnum_EquipmentClassification: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<EquipmentClassification>(); break;
                case GuardianListType.RevitEnum_OccupancyUnit: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<OccupancyUnit>(); break;
                case GuardianListType.RevitEnum_ReturnAirflow: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<ReturnAirflowType>(); break;
                case GuardianListType.RevitEnum_RebarHostCategory: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<RebarHostCategory>(); break;
                case GuardianListType.RevitEnum_StructuralConnection_CodeCheckingStatus: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<StructuralConnectionCodeCheckingStatus>(); break;
                case GuardianListType.RevitEnum_NeutralMode: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<NeutralMode>(); break;
                case GuardianListType.RevitEnum_WiringType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<WiringType>(); break;
                case GuardianListType.RevitEnum_RebarDeformationType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<RebarDeformationType>(); break;
                case GuardianListType.RevitEnum_RebarGeometryType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<RebarGeometryType>(); break;
                case GuardianListType.RevitEnum_RebarStyle: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<RebarStyle>(); break;
                case GuardianListType.RevitEnum_StirrupTieAttachmentType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<StirrupTieAttachmentType>(); break;
                case GuardianListType.RevitEnum_LoadOrientTo: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<LoadOrientTo>(); break;

                // Add-in enums are handled like the Revit enums, through the localized converter.
                case GuardianListType.CustomEnum_YesNo: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<PreDefinedGuardianEnums.Custom_YesNo>(); break;
                case GuardianListType.CustomEnum_AnalyticalLinkReleaseType: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum<AnalyticalLinkReleaseType>(); break;
                case GuardianListType.CustomEnum_Analytical_Structural_Role: items = DisplayObjectUtils.GetLocalizedGuardianListFromEnum(StructuralRole.Unset); break;

                // Custom lists come from fixed int-keyed pairs in PreDefinedGuardianLists; see
                // Pairs.
                case GuardianListType.Custom_ViewPlan_Orientation: items = Pairs(PreDefinedGuardianLists.Revit_ViewPlan_Orientation); break;
                case GuardianListType.Custom_WallCrossSection: items = Pairs(PreDefinedGuardianLists.Revit_Wall_CrossSection); break;
                case GuardianListType.Custom_Conduit_HorizontalJustification: items = Pairs(PreDefinedGuardianLists.Revit_Conduit_HorizontalJustification); break;
                case GuardianListType.Custom_Conduit_ServiceType:
                    // Conduit service types are plain strings, and this is the one predefined list
                    // that also allows custom input, so other values can be entered.
                    items = DisplayObjectUtils.GetGuardianListFromStringList(PreDefinedGuardianLists.Revit_Conduit_ServiceType);
                    allowCustomInput = true; break;
                case GuardianListType.Custom_DisplayModel: items = Pairs(PreDefinedGuardianLists.Revit_ViewPlan_DisplayModel); break;
                case GuardianListType.Custom_ViewScale_Imperial: items = Pairs(PreDefinedGuardianLists.Revit_ViewScale_Imperial); break;
                case GuardianListType.Custom_ViewScale_Metric: items = Pairs(PreDefinedGuardianLists.Revit_ViewScale_Metric); break;
                case GuardianListType.Custom_StructuralColumn_ColumnStyle: items = Pairs(PreDefinedGuardianLists.Revit_StructuralColumn_ColumnStyle); break;
                case GuardianListType.Custom_StructuralFraming_StructuralUsage: items = Pairs(PreDefinedGuardianLists.Revit_StructuralFraming_StructuralUsage); break;
                // Assembly naming categories and line styles use 64-bit keys, so they go through
                // LongPairs rather than Pairs.
                case GuardianListType.Custom_Assembly_NamingCategory: items = LongPairs(PreDefinedGuardianLists.Revit_Assembly_NamingCategory); break;
                case GuardianListType.Custom_LineStyles: items = LongPairs(PreDefinedGuardianLists.Revit_LineStyles); break;
                case GuardianListType.Custom_Lighting_LoadOn: items = Pairs(PreDefinedGuardianLists.Revit_Lighting_LoadOn); break;
                case GuardianListType.Custom_Heat_LoadOn: items = Pairs(PreDefinedGuardianLists.Revit_Heat_LoadOn); break;
                case GuardianListType.Custom_Lighting_LoadUnits: items = Pairs(PreDefinedGuardianLists.Revit_Lighting_LoadUnits); break;
                case GuardianListType.Custom_Sprinkler_Coverage: items = Pairs(PreDefinedGuardianLists.Revit_Sprinkler_Coverage); break;
                case GuardianListType.Custom_Sprinkler_Orifice: items = Pairs(PreDefinedGuardianLists.Revit_Sprinkler_Orifice); break;
                case GuardianListType.Custom_Sprinkler_PressureClass: items = Pairs(PreDefinedGuardianLists.Revit_Sprinkler_PressureClass); break;
                case GuardianListType.Custom_Sprinkler_Response: items = Pairs(PreDefinedGuardianLists.Revit_Sprinkler_Response); break;
                case GuardianListType.Custom_AnchorOrientation: items = Pairs(PreDefinedGuardianLists.Revit_AnchorOrientation); break;
                case GuardianListType.Custom_BoltLocation: items = Pairs(PreDefinedGuardianLists.Revit_Bolt_Location); break;
                case GuardianListType.Custom_ChamferAngle: items = Pairs(PreDefinedGuardianLists.Revit_ChamferAngle); break;
                case GuardianListType.Custom_HoleType: items = Pairs(PreDefinedGuardianLists.Revit_HoleType); break;
                case GuardianListType.Custom_ZClipType: items = Pairs(PreDefinedGuardianLists.Revit_ZClipType); break;
                case GuardianListType.Custom_Weld_SurfaceShape: items = Pairs(PreDefinedGuardianLists.Revit_Weld_SurfaceType); break;
                case GuardianListType.Custom_Wire_TickMarkState: items = Pairs(PreDefinedGuardianLists.Revit_Wire_TickMarkState); break;
                case GuardianListType.Custom_RebarWorkshopInstructions: items = Pairs(PreDefinedGuardianLists.Revit_RebarWorkshopInstruction); break;
                case GuardianListType.Custom_FramingJoinStatus: items = Pairs(PreDefinedGuardianLists.Revit_FramingJoinStatus); break;
                case GuardianListType.Custom_StructuralFramingStructuralUsage: items = Pairs(PreDefinedGuardianLists.Revit_StructuralFramingStructuralUsage); break;
                case GuardianListType.Custom_FootingStructuralUsage: items = Pairs(PreDefinedGuardianLists.Revit_FootingStructuralUsage); break;
                case GuardianListType.Custom_Fabric_Location: items = Pairs(PreDefinedGuardianLists.Revit_Fabric_Location); break;
                case GuardianListType.Custom_DoubleWeldPreparation: items = Pairs(PreDefinedGuardianLists.Revit_DoubleWeldPreparation); break;
                case GuardianListType.Custom_Weld_Location: items = Pairs(PreDefinedGuardianLists.Revit_Weld_Location); break;
                case GuardianListType.Custom_Weld_Type: items = Pairs(PreDefinedGuardianLists.Revit_Weld_Type); break;
                // A list type with no case here gives an empty list that allows custom input,
                // rather than failing.
                default: items = new List<IDisplayObject>(); allowCustomInput = true; break;
            }
            // Swaps a null `items` for an empty list, so the insert below and callers always get a
            // usable DisplayObjects collection.
            var guardianList = GuardianList.Create(items ?? new List<IDisplayObject>(), allowCustomInput, guardianListType);
            // The entry for no element is put first after sorting, as the profile lists put their default.
            if (noneText != null)
                guardianList.DisplayObjects.Insert(0, useElementNameAsValue
                    ? KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(string.Empty, noneText))
                    : ElementBasedDisplayObject.Create(ElementId.InvalidElementId, noneText));
            return guardianList;
        }

        /// <summary>
        /// Collects every element of class T, with no instance or type filter beyond OfClass, and
        /// passes null for the converter's second argument as the other element cases do.
        /// </summary>
        private static List<IDisplayObject> Elements<T>(Document document, bool useElementNameAsValue) where T : Element =>
            DisplayObjectUtils.GetGuardianListFromElements(new FilteredElementCollector(document).OfClass(typeof(T)), null, useElementNameAsValue);

        /// <summary>
        /// WhereElementIsNotElementType keeps only placed instances of the category, such as the
        /// scope boxes themselves and not any type elements.
        /// </summary>
        private static List<IDisplayObject> CategoryElements(Document document, BuiltInCategory category, bool useElementNameAsValue) =>
            DisplayObjectUtils.GetGuardianListFromElements(new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType(), null, useElementNameAsValue);

        /// <summary>
        /// Converts predefined int-keyed pairs with the same converter as the fabrication and IFC
        /// lists.
        /// </summary>
        private static List<IDisplayObject> Pairs(List<KeyValuePair<int, string>> pairs) => DisplayObjectUtils.GetGuardianListFromIdTextPairs(pairs);

        /// <summary>
        /// Wraps each long-keyed pair directly in a Key64ValueBasedDisplayObject, keeping the
        /// 64-bit key without narrowing it to int.
        /// </summary>
        private static List<IDisplayObject> LongPairs(List<KeyValuePair<long, string>> pairs) =>
            pairs.Select(x => (IDisplayObject)Key64ValueBasedDisplayObject.Create(x)).ToList();

        /// <summary>
        /// The system types of the kind asked for; with prompted elements, only those of the
        /// system classifications the elements' current system types have.
        /// </summary>
        private static IEnumerable<Element> MatchingSystemTypes<T>(Document document, ParameterSettingAndInstances settingAndInstances) where T : MEPSystemType
        {
            // Every system type of the requested class is read first; it is returned whole when no
            // classification can be found.
            var systemTypes = new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();
            // Reads each added element's duct or pipe system type parameter. It keeps the ones
            // that resolve to an MEPSystemType, then takes the distinct classifications. Elements
            // that lack the parameter or resolve to something else add nothing.
            var classifications = settingAndInstances?.AddedElements?
                .Select(x => document.GetElement(x.Element?.get_Parameter(BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_TYPE_PARAM)?.AsElementId()) as MEPSystemType)
                .Where(x => x != null).Select(x => x.SystemClassification).Distinct().ToList();
            // Falls back to every type when there are no settings, no added elements or no usable
            // classification. For example, two prompted ducts whose system types are both supply
            // air leave only the supply air types.
            return classifications?.Any() == true ? systemTypes.Where(x => classifications.Contains(x.SystemClassification)) : systemTypes;
        }

        /// <summary>
        /// The view family types; with categories, only the types of the view families that the
        /// document's views of those categories use.
        /// </summary>
        private static IEnumerable<Element> ViewFamilyTypesFor(Document document, IEnumerable<BuiltInCategory> builtInCategories)
        {
            // The full list is built up front; it is returned as is when no categories narrow it.
            var viewFamilyTypes = ElementStore.GetViewFamilyTypes(document).ToList();
            // A null or empty category set means no narrowing, so every view family type is
            // offered.
            if (builtInCategories?.Any() != true)
                return viewFamilyTypes;
            // Takes the views in the given categories and resolves each view's type to a
            // ViewFamilyType. It collects the distinct view families in use; views whose type is
            // not a ViewFamilyType are dropped.
            var families = ElementStore.GetAllViewInstances(document)
                .Where(x => x.Category != null && builtInCategories.Contains(x.Category.BuiltInCategory))
                .Select(x => (document.GetElement(x.GetTypeId()) as ViewFamilyType)?.ViewFamily)
                .Where(x => x != null).Distinct().ToList();
            // Keeps only the types whose family appeared among those views. If no view matched,
            // the result is empty rather than the full list.
            return viewFamilyTypes.Where(x => families.Contains(x.ViewFamily));
        }

        /// <summary>
        /// Wraps a list of strings supplied by the caller as a closed list tagged
        /// Undefined_customSuppliedList, with no document lookup and no none entry.
        /// </summary>
        public static GuardianList Create(List<string> stringList)
        {
            return GuardianList.Create(DisplayObjectUtils.GetGuardianListFromStringList(stringList), false, GuardianListType.Undefined_customSuppliedList);
        }
    }
}
