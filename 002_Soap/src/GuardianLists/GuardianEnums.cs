/*
 * Gives each Guardian query list and enum list a fixed integer id, grouped into bands:
 * query-derived lists from 100, Revit enum lists from 5000, Soap-supplied enums from 7000, custom
 * lists from 9000, and one marker at 100000. A separate static class holds predefined item enums,
 * such as a No/Yes pair at 0 and 1, so a list's id and the values of its items are kept apart.
 */
using System.Collections.Generic;
using Soap.MVVM.Converters;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Soap.GuardianLists
{
    /// <summary>
    /// uniquely identifies each Guardian Query or Guardian Enum List; must be consistent with SC_QueryListTypeMetaDL
    /// </summary>
    public enum GuardianListType
    {
        #region Query_Derived_Lists

        /// <summary>
        /// Every member has an explicit value, so inserting one anywhere never shifts existing ids;
        /// C# also accepts two members with the same value without error, so each new id must be
        /// checked against its band.
        /// </summary>
        Query_Materials = 100,

        Query_Levels = 101,

        Query_Levels_WithNone = 102,

        Query_Levels_forWallTopConstraintWithUnconnected = 103,

        Query_Images = 104,

        Query_Phases = 105,

        Query_Phases_WithNone = 106,

        Query_Worksets = 107,

        Query_DuctSystems = 108,

        Query_RebarCover = 109,

        Query_MechanicalSystemType_MatchingDuctSystemType = 110,

        Query_MechanicalSystemType_MatchingPipeSystemType = 111,

        Query_ViewTemplates = 112,

        Query_ScopeBoxes = 113,

        Query_GuideGrids = 114,

        Query_ViewTypes = 115,

        Query_ViewFamilyType = 116,

        Query_RebarCoverWithSettings = 117,

        /// <summary>
        /// The query band runs without gaps from 100 to 146, so the next free query id is 147; this
        /// member sits at 118 even though its WithUnconnected variant is 103.
        /// </summary>
        Query_Levels_forWallTopConstraint = 118,

        Query_AnalyticalMember_SectionType = 119,

        Query_PhaseFilters_WithNone = 120,

        Query_Conduit_StandardNames = 121,

        Query_Electrical_LoadSets = 122,

        Query_PowerSources_WithNone = 123,

        Query_SlabEdge_Profiles = 124,

        Query_SpaceTypes = 125,

        Query_MechanicalEquipmentSets = 126,

        Query_FabricationServices = 127,

        Query_FabricationSpecifications = 128,

        Query_FabricationMaterials = 129,

        Query_FluidTypes = 130,

        Query_Fascia_Profiles = 131,

        Query_Gutter_Profiles = 132,

        Query_WireInsulationTypes = 133,

        Query_WireMaterialTypes = 134,

        Query_TemperatureRatings = 135,

        Query_WallSubcategories = 136,

        Query_ZoneEquipments = 137,

        Query_RebarBarTypes = 138,

        Query_EndTreatmentTypes = 139,

        Query_RebarHookTypes = 140,

        Query_RebarShapes = 141,

        Query_LoadCases = 142,

        Query_LoadNature = 143,

        Query_FabricWireType = 144,

        Query_FabricSheetType = 145,

        Query_SheetCollection = 146,
        #endregion

        #region RevitEnums
        /// <summary>
        /// The Revit enum band runs without gaps from 5000 to 5039.
        /// </summary>
        RevitEnum_ViewDiscipline = 5000,
        RevitEnum_WallLocationLine = 5001,
        RevitEnum_EaveCutterType = 5002,
        RevitEnum_Conduit_VerticalJustification = 5003,
        RevitEnum_ViewDetailLevel = 5004,

        RevitEnum_PartsVisibility = 5005,
        RevitEnum_ShowHiddenLinesValues = 5006,
        RevitEnum_ProjectionMethod = 5007,
        RevitEnum_DisplayStyle_HiddenAndWireframe = 5008,
        RevitEnum_YJustification = 5009,
        RevitEnum_ZJustification = 5010,
        RevitEnum_YZJustification = 5011,
        RevitEnum_StructuralWallUsage = 5012,
        RevitEnum_WallFunction = 5013,
        RevitEnum_AnalysisSurfaceType = 5014,
        RevitEnum_AnalysisOpeningType = 5015,
        RevitEnum_IFCExportElement = 5016,
        RevitEnum_IFCExportElementType = 5017,
        RevitEnum_WallWidthMeasuredAt = 5018,
        RevitEnum_Structural_Analyzes_As = 5019,
        RevitEnum_Structural_Release_Type = 5020,
        RevitEnum_AnalyticalNode_Connection_Status = 5021,
        RevitEnum_Electrical_LoadType = 5022,
        RevitEnum_Pipe_FlowState = 5023,
        RevitEnum_ServiceType = 5024,
        RevitEnum_LightDimmingColor = 5025,
        RevitEnum_ConditionType = 5026,
        RevitEnum_MassSurfaceDataSource = 5027,
        RevitEnum_EquipmentClassification = 5028,
        RevitEnum_OccupancyUnit = 5029,
        RevitEnum_ReturnAirflow = 5030,
        RevitEnum_RebarHostCategory = 5031,
        RevitEnum_StructuralConnection_CodeCheckingStatus = 5032,
        RevitEnum_NeutralMode = 5033,
        RevitEnum_WiringType = 5034,
        RevitEnum_RebarDeformationType = 5035,
        RevitEnum_RebarGeometryType = 5036,
        RevitEnum_RebarStyle = 5037,
        RevitEnum_StirrupTieAttachmentType = 5038,
        RevitEnum_LoadOrientTo = 5039,
        #endregion

        #region SoapSuppliedEnums
        /// <summary>
        /// Three ids, 7000 to 7002, make up the CustomEnum_ prefix; the Custom_ members that follow
        /// start a separate run at 9000.
        /// </summary>
        CustomEnum_YesNo = 7000,
        CustomEnum_AnalyticalLinkReleaseType = 7001,
        CustomEnum_Analytical_Structural_Role = 7002,

        /// <summary>
        /// The custom band runs without gaps from 9000 to 9032.
        /// </summary>
        Custom_ViewPlan_Orientation = 9000,
        Custom_WallCrossSection = 9001,
        Custom_Conduit_HorizontalJustification = 9002,
        Custom_Conduit_ServiceType = 9003,
        Custom_DisplayModel = 9004,
        Custom_ViewScale_Imperial = 9005,
        Custom_ViewScale_Metric = 9006,
        Custom_StructuralColumn_ColumnStyle = 9007,
        Custom_StructuralFraming_StructuralUsage = 9008,
        Custom_Assembly_NamingCategory = 9009,
        Custom_LineStyles = 9010,
        Custom_Lighting_LoadOn = 9011,
        Custom_Heat_LoadOn = 9012,
        Custom_Lighting_LoadUnits = 9013,
        Custom_Sprinkler_Coverage = 9014,
        Custom_Sprinkler_Orifice = 9015,
        Custom_Sprinkler_PressureClass = 9016,
        Custom_Sprinkler_Response = 9017,
        Custom_AnchorOrientation = 9018,
        Custom_BoltLocation = 9019,
        Custom_ChamferAngle = 9020,
        Custom_HoleType = 9021,
        Custom_ZClipType = 9022,
        Custom_Weld_SurfaceShape = 9023,
        Custom_Wire_TickMarkState = 9024,
        Custom_RebarWorkshopInstructions = 9025,
        Custom_FramingJoinStatus = 9026,
        /// <summary>
        /// This is a separate id from Custom_StructuralFraming_StructuralUsage at 9008; the two
        /// names differ only by an underscore.
        /// </summary>
        Custom_StructuralFramingStructuralUsage = 9027,
        Custom_FootingStructuralUsage = 9028,
        Custom_Fabric_Location = 9029,
        Custom_DoubleWeldPreparation = 9030,
        Custom_Weld_Location = 9031,
        Custom_Weld_Type = 9032,
        #endregion
        /// <summary>
        /// Sits at 100000, far above every other band, so it cannot clash with any list id above.
        /// </summary>
        Undefined_customSuppliedList = 100000 // used for custom supplied lists for opening/loading models
    }

    /// <summary>
    /// Holds the item values of predefined lists rather than list ids; Custom_YesNo maps No to 0
    /// and Yes to 1.
    /// </summary>
    public static class PreDefinedGuardianEnums
    {
        //***** Custom_YesNo ***********
        public enum Custom_YesNo
        {
            No = 0,
            Yes = 1,
        }
    }
}
