// Stands in for Revit's API (RevitAPI.dll): the element kinds and enums the add-in's parameter choice
// lists are filled from (system types, rebar, fabrication and analysis settings), and worksets'
// collector and filter. Elements live in the document like any other; enums carry the members the add-in names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PhaseFilter : Element { public PhaseFilter(Document document) : base(document) { } }
    public class SheetCollection : Element { public SheetCollection(Document document) : base(document) { } }

    public enum MEPSystemClassification { }

    public class MEPSystemType : ElementType
    {
        public MEPSystemType(Document document) : base(document) { }
        public MEPSystemClassification SystemClassification { get; set; }
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class FillGrid
    {
        private IList<double> segments = new List<double>();
        public double Angle { get; set; }
        public double Offset { get; set; }
        public double Shift { get; set; }
        public UV Origin { get; set; } = new UV(0, 0);
        public IList<double> GetSegments() => segments.ToList();
        public void SetSegments(IList<double> segments) => this.segments = segments.ToList();
    }

    public class FabricationService
    {
        public int ServiceId { get; }
        public string Name { get; }
    }

    public class FabricationPart : Element { public FabricationPart(Document document) : base(document) { } }

    public enum WallLocationLine { WallCenterline = 0, CoreCenterline = 1, FinishFaceExterior = 2, FinishFaceInterior = 3, CoreExterior = 4, CoreInterior = 5 }
    public enum WallFunction { Interior = 0, Exterior = 1, Foundation = 2, Retaining = 3, Soffit = 4, CoreShaft = 5 }
    public enum WidthMeasuredAt { Top = 0, Base = 1, Bottom = 2 }
    public enum EaveCutterType { PlumbCut = 33615, TwoCutSquare = 33618, TwoCutPlumb = 33619 }
    public enum VerticalJustification { Top, Middle, Bottom }
    public enum PartsVisibility { Unset = -1, ShowPartsOnly = 0, ShowOriginalOnly = 1, ShowPartsAndOriginal = 2 }
    public enum ShowHiddenLinesValues { None = 0, ByDiscipline = 1, All = 2 }
    // Revit keeps this one in DB.DirectContext3D; the add-in names it from DB.
    public enum ProjectionMethod { Orthographic = 0, Perspective = 1 }
    public enum DisplayStyle { Wireframe = 1, HLR = 2 }
    // Revit keeps the gbXML enums and the light dimming colour in DB.Analysis and DB.Lighting; the add-in names them from DB.
    public enum gbXMLSurfaceType { InteriorWall, ExteriorWall, Roof, InteriorFloor, Shade, UndergroundWall, UndergroundSlab, Ceiling, Air, SlabOnGrade, RaisedFloor }
    public enum gbXMLOpeningType { FixedWindow, OperableWindow, FixedSkylight, OperableSkylight, SlidingDoor, NonSlidingDoor, Air }
    public enum gbXMLConditionType { Heated, Cooled, HeatedAndCooled, Unconditioned, Vented, NaturallyVentedOnly }
    public enum LightDimmingColor { None, Incandescent, Custom }

    public enum WorksetKind { UserWorkset }

    /// <summary>The document's worksets, of one kind when asked.</summary>
    public class FilteredWorksetCollector : IEnumerable<Workset>
    {
        private readonly Document document;
        private WorksetKind? kind;

        public FilteredWorksetCollector(Document document) { this.document = document; }

        public FilteredWorksetCollector OfKind(WorksetKind worksetKind) { kind = worksetKind; return this; }
        public IList<Workset> ToWorksets() => this.ToList();

        public IEnumerator<Workset> GetEnumerator() =>
            document.GetWorksetTable().worksets.Where(w => kind == null || w.Kind == kind).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ElementWorksetFilter : ElementFilter
    {
        private readonly WorksetId worksetId;
        public ElementWorksetFilter(WorksetId worksetId) { this.worksetId = worksetId; }
        protected override bool Passes(Element element) => element.WorksetId == worksetId;
    }

    public static class ParameterFilterUtilities
    {
        /// <summary>The categories a view filter may name: every built-in category.</summary>
        public static ICollection<ElementId> GetAllFilterableCategories() =>
            Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(c => c != BuiltInCategory.INVALID).Select(c => new ElementId(c)).ToList();
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystemType : MEPSystemType { public MechanicalSystemType(Document document) : base(document) { } }
    public class SpaceType : Element { public SpaceType(Document document) : base(document) { } }
    public class MechanicalEquipmentSet : Element { public MechanicalEquipmentSet(Document document) : base(document) { } }
    public class ZoneEquipment : Element { public ZoneEquipment(Document document) : base(document) { } }
    public enum ServiceType { Supply, Return, Exhaust, Other }
    public enum EquipmentClassification { Undefined, AirHandlingUnit, FanCoilUnit, VariableAirVolumeBox, Other }
    public enum OccupancyUnit { PeoplePerArea, AreaPerPerson }
    public enum ReturnAirflowType { Specified, SupplyAirflow, Flow }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystemType : MEPSystemType { public PipingSystemType(Document document) : base(document) { } }
    public class FluidType : ElementType { public FluidType(Document document) : base(document) { } }
    public enum PipeFlowState { LaminarState, TransitionState, TurbulentState }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalLoadSet : Element { public ElectricalLoadSet(Document document) : base(document) { } }
    public class ElectricalPowerSource : Element { public ElectricalPowerSource(Document document) : base(document) { } }
    public class ConduitSizes { }

    /// <summary>The conduit standards of a document, by name.</summary>
    public class ConduitSizeSettings : IEnumerable<KeyValuePair<string, ConduitSizes>>
    {
        private static readonly Dictionary<Document, ConduitSizeSettings> settings = new Dictionary<Document, ConduitSizeSettings>();
        internal readonly Dictionary<string, ConduitSizes> standards = new Dictionary<string, ConduitSizes>();

        public static ConduitSizeSettings GetConduitSizeSettings(Document document)
        {
            if (!settings.TryGetValue(document, out var s)) settings[document] = s = new ConduitSizeSettings();
            return s;
        }

        public IEnumerator<KeyValuePair<string, ConduitSizes>> GetEnumerator() => standards.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum ElectricalLoadType { Lighting, Power, Motor, Other }
    public enum NeutralMode { Shared, Separate }
    public enum WiringType { Arc = 0, Chamfer = 1 }
}

namespace Autodesk.Revit.DB.Structure
{
    public class RebarBarType : ElementType { public RebarBarType(Document document) : base(document) { } }
    public class EndTreatmentType : ElementType { public EndTreatmentType(Document document) : base(document) { } }
    public class RebarHookType : ElementType { public RebarHookType(Document document) : base(document) { } }
    public class RebarShape : ElementType { public RebarShape(Document document) : base(document) { } }
    public class LoadNature : Element { public LoadNature(Document document) : base(document) { } }
    public class FabricWireType : ElementType { public FabricWireType(Document document) : base(document) { } }
    public class FabricSheetType : ElementType { public FabricSheetType(Document document) : base(document) { } }

    public enum YJustification { Left = 0, Center = 1, Origin = 2, Right = 3 }
    public enum ZJustification { Top = 0, Center = 1, Origin = 2, Bottom = 3 }
    public enum YZJustificationOption { Uniform = 0, Independent = 1 }
    public enum StructuralWallUsage { NonBearing = 0, Bearing = 1, Shear = 2, Combined = 3 }
    public enum ReleaseType { Fixed, Pinned, BendingMoment, UserDefined }
    public enum AnalyticalNodeConnectionStatus { Unconnected = 0, Connected = 1 }
    public enum RebarHostCategory { Other = 0, Part = 1, StructuralColumn = 2, StructuralFraming = 3, Wall = 4, Floor = 5, StructuralFoundation = 6, Stairs = 7, SlabEdge = 8 }
    public enum StructuralConnectionCodeCheckingStatus { NotCalculated = 0, OkChecked = 1, CheckingFailed = 2 }
    public enum RebarDeformationType { Deformed, Plain }
    public enum RebarGeometryType { Standard, FreeForm }
    public enum RebarStyle { Standard = 0, StirrupTie = 1 }
    public enum StirrupTieAttachmentType { InteriorFace = 0, ExteriorFace = 1 }
    public enum LoadOrientTo { Project, WorkPlane, HostLocalCoordinateSystem }
}
