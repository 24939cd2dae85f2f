/*
 * Picks the list of choices that backs a parameter's input control, and sets the control type on
 * the passed GuardianParameter to match. Create reads the data type of the parameter's definition:
 * material and yes/no types get fixed list kinds at once, and built-in parameters go by numeric id
 * to CreateGuardianListforBuiltInParameter. That method maps each known id, or group of ids, to
 * one GuardianListType built by GuardianListFactory. A few branches build or adjust the list in
 * place: the rebar cover list, the lists that allow custom input, and a scale list extended with
 * values already held by added views. Create returns an empty custom-supplied list when no branch
 * produced one, so its result is never null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using static Soap.CustomControls.EditableComboBox;
using Soap.Extensions;
using Soap.Tools;
using Soap.Tools.ParameterPrompt;
using Soap.Utils;
using System.Collections.Generic;
using System.Linq;
using static Soap.Models.GuardianParameter;
using ParameterControlType = Soap.Models.Enums.ParameterControlType;
using ParameterStorageType = Soap.Models.Enums.ParameterStorageType;

namespace Soap.GuardianLists
{
    /// <summary>
    /// Factory class for creating GuardianList instances based on Revit parameters.
    /// </summary>
    internal class ParameterGuardianListFactory
    {
        /// <summary>
        /// Returns the choice list for one parameter and, as a side effect, writes the matching
        /// ControlType into guardianParameter. The caller states through parameterKind whether the
        /// parameter is built-in, because only that kind reaches the id-based mapping.
        /// addedElements and builtInCategories are only forwarded, and only certain ids use them.
        /// useElementNameAsValue is passed on for material and query-style lists but not for the
        /// yes/no list.
        /// </summary>
        public static GuardianList Create(
            Document document,
            Soap.Models.GuardianParameter guardianParameter,
            Parameter parameter,
            ParameterKind parameterKind,
            List<Soap.Revit.Updaters.ParameterPromptsUpdater.AddedElementInfo> addedElements = null,
            bool useElementNameAsValue = false,
            IEnumerable<BuiltInCategory> builtInCategories = null)
        {
            // Stays null through every path that finds no list: a null guardianParameter, a
            // parameter that is not built-in, or an unmatched built-in id. The fallback further
            // down then replaces it.
            GuardianList guardianList = null;
            if (guardianParameter != null)
            {
                // Each null-conditional step yields a null type id if the definition or its data
                // type is missing. That id then goes to the migration helper like any other value.
                string typeId = parameter.Definition?.GetDataType()?.TypeId;
                // Converts the data type id back to a ParameterType value, so one enum comparison
                // each can test for material and yes/no below. Which ParameterType an unknown or
                // null id yields depends on the helper.
                ParameterType typeCodeFromForgeId = MigrationUtils.GetParameterTypeCodeFromForgeId(typeId);
                bool isMaterial = typeCodeFromForgeId == ParameterType.Material;
                bool isYesNo = typeCodeFromForgeId == ParameterType.YesNo;
                // The material and yes/no checks come before the built-in id switch. A built-in
                // parameter whose data type is material or yes/no therefore never reaches the id
                // mapping.
                if (isMaterial)
                {
                    guardianParameter.ControlType = (int)ParameterControlType.TempDropdown;
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Materials, useElementNameAsValue: useElementNameAsValue);
                }
                else if (isYesNo)
                {
                    // Yes/no parameters get the shared yes/no enum list, whatever their id or
                    // kind.
                    guardianParameter.ControlType = (int)ParameterControlType.TempDropdown;
                    guardianList = GuardianListFactory.Create(document, GuardianListType.CustomEnum_YesNo);
                }
                else
                {
                    // Reads the element id as a long. The built-in mapping switches on this
                    // number, and built-in parameter ids are negative, for example -1001107.
                    long val = parameter.Id.GetIdValue();
                    // Shared or project parameters that are neither material nor yes/no skip this
                    // branch. guardianList stays null, and they end up with the empty fallback
                    // list.
                    if (parameterKind == ParameterKind.BuiltInParameter)
                    {
                        guardianList = CreateGuardianListforBuiltInParameter(document,
                            guardianParameter, parameterKind, val, addedElements, useElementNameAsValue, builtInCategories);

                    }
                }
            }
            // Ensures a non-null result. The true argument and the Undefined_customSuppliedList
            // type mark it as a custom-supplied list with no entries.
            guardianList = guardianList ?? GuardianList.Create(new List<IDisplayObject>(), true, GuardianListType.Undefined_customSuppliedList);
            // If the chosen list carries no DisplayObjects collection, the control drops back to a
            // plain text box. An empty but non-null collection, as in the fallback above, keeps
            // whatever control type was set earlier.
            if (guardianList?.DisplayObjects == null)
            {
                guardianParameter.ControlType = (int)ParameterControlType.TextBox;
            }

            // The caller receives a list object even when no choices were found. The ControlType
            // now stored on guardianParameter is what tells it whether to show a dropdown or a
            // text box.
            return guardianList;
        }

        /// <summary>
        /// Maps a built-in parameter's numeric id to its choice list through one switch. Ids that
        /// share a list are stacked as case labels. Each case calls GuardianListFactory with a
        /// GuardianListType, forwarding useElementNameAsValue for document queries such as levels,
        /// phases or types; enum-backed and custom lists ignore it. It returns null for an
        /// unmatched id unless the parameter stores a boolean, and for the scale cases when the
        /// document is invalid. parameterKind is accepted but not read here.
        /// </summary>
        public static GuardianList CreateGuardianListforBuiltInParameter(
            Document document,
            Soap.Models.GuardianParameter guardianParameter,
            ParameterKind parameterKind,
            long parameterId,
            List<Soap.Revit.Updaters.ParameterPromptsUpdater.AddedElementInfo> addedElements = null,
            bool useElementNameAsValue = false,
            IEnumerable<BuiltInCategory> builtInCategories = null)
        {
            GuardianList guardianList = null;
            // Set before the switch, so every id, matched or not, leaves the parameter marked as a
            // temporary dropdown. The caller's fallback only moves it to a text box when the
            // returned list has a null DisplayObjects collection.
            guardianParameter.ControlType = (int)ParameterControlType.TempDropdown;
            // The cases run in no numeric order. Each id appears in only one case, so its place in
            // the switch does not change which list it gets.
            switch (parameterId)
            {
                // Each of these ids shares the plain levels query list.
                case -1155257:
                case -1155256:
                case -1152335:
                case -1114817:
                case -1114705:
                case -1114000:
                case -1008620:
                case -1007907:
                case -1007906:
                case -1007200:
                case -1007110:
                case -1006922:
                case -1006916:
                case -1002564:
                case -1002064:
                case -1002063:
                case -1002062:
                case -1001952:
                case -1001708:
                case -1001702:
                case -1001383:
                case -1001351:
                case -1001350:
                case -1001107:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels, useElementNameAsValue: useElementNameAsValue);
                    break;

                // These three ids use the levels list variant that also offers a none entry, so
                // the parameter can be cleared.
                case -1007235:
                case -1007201:
                case -1005153:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels_WithNone, useElementNameAsValue: useElementNameAsValue);
                    break;

                // A single id gets its own levels variant, separate from both level lists above.
                case -1001103:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels_forWallTopConstraint, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1152385:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Images, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1019100:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_WallCrossSection);
                    break;

                case -1001122:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_WallLocationLine);
                    break;

                case -1001006:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_WallFunction);
                    break;

                case -1012102:
                case -1012100:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Phases, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1012101:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Phases_WithNone, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1012103:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_PhaseFilters_WithNone, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1002053:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Worksets, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1001710:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_EaveCutterType);
                    break;

                case -1114106:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Conduit_VerticalJustification);
                    break;

                case -1114105:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Conduit_HorizontalJustification);
                    break;

                // After the list is built, AllowCustomInput is switched on, so the user can type a
                // value that is not among the listed choices.
                case -1140128:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Conduit_ServiceType);
                    guardianList.AllowCustomInput = true;
                    break;

                case -1140118:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Conduit_StandardNames);
                    break;

                // These six ids share one list built right here instead of through
                // GuardianListFactory. It comes from the document's rebar cover types, formatted
                // with the document's units.
                case -1013440:
                case -1013439:
                case -1013438:
                case -1013437:
                case -1013436:
                case -1013435:
                    // Collects the rebar cover types of this document. The three remaining
                    // arguments are passed as fixed values.
                    var rebarCovers = Soap.LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllRebarCovers(document, true, null, false);
                    var units = document.GetUnits();
                    var specType = SpecTypeId.ReinforcementCover;
                    // Wraps the formatted entries in a list typed Query_RebarCoverWithSettings.
                    // Values are formatted with the document units under the ReinforcementCover
                    // spec. guardianParameter.IsCalculated and useElementNameAsValue both change
                    // how entries are produced.
                    guardianList = GuardianList.Create(
                        DisplayObjectUtils.GetGuardianListFromRebarCoverType(
                            rebarCovers, units, specType, guardianParameter.IsCalculated, null, useElementNameAsValue),
                            false, GuardianListType.Query_RebarCoverWithSettings);
                    break;

                case -1140333:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_MechanicalSystemType_MatchingDuctSystemType, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1140334:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_MechanicalSystemType_MatchingPipeSystemType, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1011002:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ViewDetailLevel);
                    break;

                case -1005163:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ViewDiscipline);
                    break;

                case -1011003:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_PartsVisibility);
                    break;

                case -1154613:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ShowHiddenLinesValues);
                    break;

                case -1005176:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_ViewTemplates, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1005050:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ProjectionMethod);
                    break;

                case -1012202:
                case -1012201:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_ScopeBoxes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1005168:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewPlan_Orientation);
                    break;

                case -1005172:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_DisplayStyle_HiddenAndWireframe);
                    break;

                case -1007419:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_GuideGrids, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1007421:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_SheetCollection, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1005161:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_DisplayModel);
                    break;

                case -1150171:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_StructuralColumn_ColumnStyle);
                    break;

                case -1152361:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_YZJustification);
                    break;

                case -1152370:
                case -1152366:
                case -1152362:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_YJustification);
                    break;

                case -1152372:
                case -1152368:
                case -1152364:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ZJustification);
                    break;

                case -1001381:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_StructuralFramingStructuralUsage);
                    break;

                case -1001119:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_StructuralWallUsage);
                    break;

                case -1006614:
                    // An invalid or null document leaves guardianList null here. The caller then
                    // falls back to the empty list, keeping the TempDropdown set above.
                    if (document?.IsValidObject == true)
                    {
                        // The scale list follows the document's display unit system: IMPERIAL gets
                        // the imperial set and every other value gets the metric set.
                        if (document.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                        {
                            guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Imperial);
                        }
                        else
                        {
                            guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Metric);
                        }
                    }
                    break;

                case -1114246:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_AnalysisSurfaceType);
                    break;

                case -1114400:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_AnalysisOpeningType);
                    break;

                // The only case that forwards builtInCategories, which narrows the view family
                // type query. Custom input is also allowed on the resulting list.
                case -1012106:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_ViewFamilyType, useElementNameAsValue: useElementNameAsValue, builtInCategories: builtInCategories);
                    guardianList.AllowCustomInput = true;
                    break;

                case -1150403:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Assembly_NamingCategory, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1019012:

                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_IFCExportElement);
                    break;

                case -1019013:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_IFCExportElementType);
                    break;

                case -1009533:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_AnalyticalMember_SectionType);
                    break;

                case -1013453:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.CustomEnum_Analytical_Structural_Role);
                    break;

                case -1013457:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_AnalyticalNode_Connection_Status);
                    break;

                case -1153547:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Electrical_LoadSets);
                    break;

                case -1153535:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Electrical_LoadType);
                    break;

                case -1153541:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_PowerSources_WithNone);
                    break;

                // These sixteen ids get the yes/no list through the id mapping, apart from the
                // data type check in Create.
                case -1019110:
                case -1155220:
                case -1155210:
                case -1153106:
                case -1001528:
                case -1001527:
                case -1001526:
                case -1001525:
                case -1001524:
                case -1001523:
                case -1001522:
                case -1001521:
                case -1001520:
                case -1001519:
                case -1001518:
                case -1001517:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.CustomEnum_YesNo);
                    break;

                case -1019107:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_WallWidthMeasuredAt);
                    break;

                case -1140209:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Pipe_FlowState);
                    break;

                case -1012837:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_SlabEdge_Profiles);
                    break;

                case -1012819:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Fascia_Profiles);
                    break;

                case -1012836:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_Gutter_Profiles);
                    break;

                case -1001576:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Structural_Analyzes_As);
                    break;

                case -1001516:
                case -1001515:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Structural_Release_Type);
                    break;

                case -1114304:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ServiceType);
                    break;

                case -1150117:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_LightDimmingColor);
                    break;

                case -1114173:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_OccupancyUnit);
                    break;

                case -1114252:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ReturnAirflow);
                    break;

                case -1006210:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_LineStyles);
                    break;

                case -1114224:
                case -1114223:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Lighting_LoadOn);
                    break;

                case -1114259:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Heat_LoadOn);
                    break;

                case -1114258:
                case -1114257:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Lighting_LoadUnits);
                    break;

                case -1140261:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Sprinkler_Coverage);
                    break;

                case -1140262:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Sprinkler_Orifice);
                    break;

                case -1140263:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Sprinkler_PressureClass);
                    break;

                case -1140260:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Sprinkler_Response);
                    break;

                case -1017055:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_RebarHostCategory);
                    break;

                case -1153002:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_StructuralConnection_CodeCheckingStatus);
                    break;

                case -1140022:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_NeutralMode);
                    break;

                case -1140097:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_WiringType);
                    break;

                case -1018274:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_RebarDeformationType);
                    break;

                case -1154694:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_RebarGeometryType);
                    break;

                case -1017026:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_RebarStyle);
                    break;

                case -1017047:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_StirrupTieAttachmentType);
                    break;

                case -1155130:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_AnchorOrientation);
                    break;

                case -1155122:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_BoltLocation);
                    break;

                case -1153519:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_ZoneEquipments, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1155067:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ChamferAngle);
                    break;

                case -1155062:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_HoleType);
                    break;

                case -1155087:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ZClipType);
                    break;

                case -1155046:
                case -1155038:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Weld_SurfaceShape);
                    break;

                case -1153112:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_MechanicalEquipmentSets, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1155047:
                case -1155039:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_DoubleWeldPreparation);
                    break;

                case -1155034:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Weld_Location);
                    break;

                case -1155043:
                case -1155031:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Weld_Type);
                    break;

                case -1140106:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Wire_TickMarkState);
                    break;

                case -1154695:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_RebarWorkshopInstructions);
                    break;

                case -1152383:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_FramingJoinStatus);
                    break;

                case -1001563:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_FootingStructuralUsage);
                    break;

                case -1017705:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Fabric_Location);
                    break;

                case -1009530:
                case -1009529:
                case -1009528:
                case -1009527:
                case -1009526:
                case -1009525:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.CustomEnum_AnalyticalLinkReleaseType);
                    break;

                case -1114171:
                case -1012027:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ConditionType);
                    break;

                case -1012045:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_MassSurfaceDataSource);
                    break;

                case -1153100:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_EquipmentClassification);
                    break;

                case -1012026:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_SpaceTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1140339:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FabricationServices);
                    break;

                case -1140915:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FabricationSpecifications);
                    break;

                case -1140971:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FabricationMaterials);
                    break;

                case -1012809:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_WallSubcategories);
                    break;

                case -1154640:
                case -1154639:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_RebarBarTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1017008:
                case -1017006:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_RebarHookTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1017015:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_RebarShapes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1017604:
                case -1017603:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FabricWireType, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1017701:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FabricSheetType, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1015000:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_LoadCases, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1015082:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_LoadNature, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1015001:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_LoadOrientTo);
                    break;

                // These four ids share the end treatment types query.
                case -1154656:
                case -1154655:
                case -1154653:
                case -1154652:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_EndTreatmentTypes, useElementNameAsValue: useElementNameAsValue);

                    break;

                // Builds the same imperial or metric scale list as the other scale case. It then
                // adds an entry for any VIEW_SCALE value already set on an added view that the
                // standard list does not contain, so a stored nonstandard scale still shows as a
                // selectable choice.
                case -99990000:
                    // All of the extra work happens inside this check. An invalid document leaves
                    // guardianList null and adds nothing.
                    if (document?.IsValidObject == true)
                    {
                        if (document.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                        {

                            guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Imperial);

                        }
                        else
                        {
                            guardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Metric);
                        }

                        //Catch invalid previously stored values and sets it to the current value of parameter.
                        var paramValues = addedElements?
                            .Where(x => x.Element is View)
                            .Select(x => x.Element.get_Parameter(BuiltInParameter.VIEW_SCALE)?.AsInteger())
                            .Where(x => x != null)
                            .Select(x => x.Value)
                            .Distinct();
                        // Stops with the plain scale list when no elements were passed or none of
                        // them is a View with a readable VIEW_SCALE. The query removes missing
                        // values and duplicates, so two views at the same scale yield one
                        // candidate.
                        if (paramValues == null || !paramValues.Any()) break;
                        // Keeps only scales that no existing entry accepts through MatchByValue.
                        // For example, if the list already holds 100 and the views carry 100 and
                        // 75, only 75 remains.
                        var invalidParamValues = paramValues
                            .Where(x => !guardianList.DisplayObjects
                            .Any(y => y.MatchByValue(x))).ToList();
                        // Holds pairs of the scale value and the label it will be shown with. Both
                        // unit branches below fill it.
                        List<KeyValuePair<int, string>> idTextPairs = new List<KeyValuePair<int, string>>();
                        // Checks the unit system again, so that the labels for added entries match
                        // the style of the list chosen above.
                        if (document.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                        {
                            // A fresh imperial Units object is used, so changing its length format
                            // does not touch the document's own unit settings.
                            var unit = new Units(UnitSystem.Imperial);
                            var spec = SpecTypeId.Length;
                            var formatOptions = unit.GetFormatOptions(spec);
                            // Formats lengths as feet and fractional inches, giving labels in the
                            // same style as the other imperial scales.
                            formatOptions.SetUnitTypeId(UnitTypeId.FeetFractionalInches);
                            unit.SetFormatOptions(spec, formatOptions);
                            // Treats the stored value as inches per foot. Example: 96 becomes 96
                            // inches, converted to 8 internal feet, formatted as 8' - 0", so the
                            // label reads 1" - 8' - 0".
                            idTextPairs = invalidParamValues
                                    .Select(x => new KeyValuePair<int, string>(x, $@"1"" - {UnitFormatUtils.Format(unit, spec, UnitUtils.ConvertToInternalUnits(x, UnitTypeId.Inches), false)}"))
                                    .ToList();
                        }
                        else
                        {
                            // Metric scales are shown as a plain ratio. Example: a stored 75 gives
                            // the label "1: 75".
                            idTextPairs = invalidParamValues
                                   .Select(x => new KeyValuePair<int, string>(x, $"1: {x}"))
                                   .ToList();
                        }
                        // Nothing is added when every stored scale already matched an existing
                        // entry.
                        if (!idTextPairs.Any()) break;
                        // Each new entry is inserted at index 0, so the added scales sit above the
                        // standard ones, in reverse order. Pairs for 75 then 60 end up as 60, 75
                        // at the top.
                        DisplayObjectUtils.GetGuardianListFromIdTextPairs(idTextPairs)
                            .ForEach(x => guardianList.DisplayObjects.Insert(0, x));
                    }
                    break;

                case -1140218:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_FluidTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1140026:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_WireInsulationTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1140028:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_WireMaterialTypes, useElementNameAsValue: useElementNameAsValue);
                    break;

                case -1140027:
                    guardianList = GuardianListFactory.Create(document, GuardianListType.Query_TemperatureRatings, useElementNameAsValue: useElementNameAsValue);
                    break;

                // Unmatched ids get a list only if the parameter model records boolean storage.
                // Any other unmatched id returns null, and Create swaps in the empty fallback
                // list.
                default:
                    if (guardianParameter.ParameterStorageType == (int)ParameterStorageType.Boolean)
                    {
                        guardianParameter.ControlType = (int)ParameterControlType.TempDropdown;//Set to drop down
                        guardianList = GuardianListFactory.Create(document, GuardianListType.CustomEnum_YesNo);
                    }
                    break;
            }

            // Null is a normal result here, for an unmatched non-boolean id or an invalid document
            // in a scale case. Create is the method that turns null into an empty list.
            return guardianList;
        }


    }
}
