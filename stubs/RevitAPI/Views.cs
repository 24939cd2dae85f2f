// Stands in for Revit's API (RevitAPI.dll): views, their filters and graphic overrides, schedules and patterns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        private readonly List<ElementId> filters = new List<ElementId>();
        private readonly Dictionary<ElementId, bool> filterVisibility = new Dictionary<ElementId, bool>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> filterOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> categoryOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        private readonly Dictionary<ElementId, OverrideGraphicSettings> elementOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public ViewDiscipline Discipline { get; set; }
        public Level GenLevel { get; set; }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) => elementOverrides[elementId] = overrideGraphicSettings;
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => elementOverrides.TryGetValue(elementId, out var o) ? o : new OverrideGraphicSettings();

        public ICollection<ElementId> GetFilters() => filters.ToList();
        private void AddFilter(ElementId filterElementId) { if (!filters.Contains(filterElementId)) filters.Add(filterElementId); }
        public void RemoveFilter(ElementId filterElementId)
        {
            filters.Remove(filterElementId);
            filterVisibility.Remove(filterElementId);
            filterOverrides.Remove(filterElementId);
        }

        public bool GetFilterVisibility(ElementId filterElementId) => !filterVisibility.TryGetValue(filterElementId, out var v) || v;
        public void SetFilterVisibility(ElementId filterElementId, bool visibility) { AddFilter(filterElementId); filterVisibility[filterElementId] = visibility; }
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => filterOverrides.TryGetValue(filterElementId, out var o) ? o : new OverrideGraphicSettings();
        public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings settings) { AddFilter(filterElementId); filterOverrides[filterElementId] = settings; }
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => categoryOverrides.TryGetValue(categoryId, out var o) ? o : new OverrideGraphicSettings();
        public void SetCategoryOverrides(ElementId categoryId, OverrideGraphicSettings settings) => categoryOverrides[categoryId] = settings;
        public ICollection<ElementId> GetNonControlledTemplateParameterIds() => new List<ElementId>();
        public bool AreGraphicsOverridesAllowed() => !(this is ViewSchedule) && ViewType != ViewType.DrawingSheet;
    }

    public enum ViewDiscipline { Architectural = 1, Structural = 2, Mechanical = 4, Electrical = 8, Plumbing = 16, Coordination = 4095 }

    public class ViewSheet : View
    {
        public ViewSheet(Document document) : base(document) { ViewType = ViewType.DrawingSheet; }
        public string SheetNumber { get; set; } = string.Empty;
    }

    public class ViewSection : View
    {
        public ViewSection(Document document) : base(document) { }
        public bool IsReferencingElement { get; set; }
    }
    public class Viewport : Element
    {
        public Viewport(Document document) : base(document) { }
        public ElementId SheetId { get; set; } = ElementId.InvalidElementId;
        public ElementId ViewId { get; set; } = ElementId.InvalidElementId;
    }

    public class ViewFamilyType : ElementType
    {
        public ViewFamilyType(Document document) : base(document) { }
        public ViewFamily ViewFamily { get; set; }
    }

    /// <summary>Graphic overrides of a category or filter in a view; each setter returns the settings, as the host's do.</summary>
    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings() { }

        public bool IsValidObject => true;
        public ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId CutLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId SurfaceBackgroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId SurfaceForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId CutBackgroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public ElementId CutForegroundPatternId { get; private set; } = ElementId.InvalidElementId;
        public bool IsCutBackgroundPatternVisible { get; private set; } = true;
        public bool IsCutForegroundPatternVisible { get; private set; } = true;
        public bool IsSurfaceBackgroundPatternVisible { get; private set; } = true;
        public bool IsSurfaceForegroundPatternVisible { get; private set; } = true;
        public Color CutBackgroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color CutForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color SurfaceBackgroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color SurfaceForegroundPatternColor { get; private set; } = Color.InvalidColorValue;
        public Color CutLineColor { get; private set; } = Color.InvalidColorValue;
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public int CutLineWeight { get; private set; } = -1;
        public int ProjectionLineWeight { get; private set; } = -1;
        public ViewDetailLevel DetailLevel { get; private set; }
        public bool Halftone { get; private set; }
        public int Transparency { get; private set; }

        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId id) { ProjectionLinePatternId = id; return this; }
        public OverrideGraphicSettings SetCutLinePatternId(ElementId id) { CutLinePatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId id) { SurfaceBackgroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { SurfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetCutBackgroundPatternId(ElementId id) { CutBackgroundPatternId = id; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternId(ElementId id) { CutForegroundPatternId = id; return this; }
    }

    public class ScheduleFieldId : IEquatable<ScheduleFieldId>
    {
        public ScheduleFieldId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public bool Equals(ScheduleFieldId other) => other is object && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ScheduleFieldId);
        public override int GetHashCode() => IntegerValue;
    }

    public class TableCellCombinedParameterData
    {
        public static TableCellCombinedParameterData Create() => new TableCellCombinedParameterData();
        public ElementId ParamId { get; set; } = ElementId.InvalidElementId;
        public ElementId CategoryId { get; set; } = ElementId.InvalidElementId;
        public string SampleValue { get; set; } = string.Empty;
        public string Separator { get; set; } = string.Empty;
        public string Prefix { get; set; } = string.Empty;
        public string Suffix { get; set; } = string.Empty;
    }

    public enum ScheduleFieldType { Instance = 0 }

    public class SchedulableField
    {
        private readonly string name;
        public SchedulableField(ScheduleFieldType fieldType, ElementId parameterId) { ParameterId = parameterId; }
        public ElementId ParameterId { get; }
        public string GetName(Document document) => name;
    }

    public class ScheduleField
    {
        private IList<TableCellCombinedParameterData> combined = new List<TableCellCombinedParameterData>();

        internal ScheduleField(ScheduleDefinition definition, ScheduleFieldId fieldId, ElementId parameterId) { Definition = definition; FieldId = fieldId; ParameterId = parameterId; }

        public ScheduleDefinition Definition { get; }
        public bool IsValidObject => true;

        public ScheduleFieldId FieldId { get; }
        public ElementId ParameterId { get; }
        public ScheduleFieldId PercentageOf { get; set; }
        public string ColumnHeading { get; set; } = string.Empty;
        public bool IsCalculatedField { get; set; }
        public bool IsCombinedParameterField => combined.Count > 0;
        public IList<TableCellCombinedParameterData> GetCombinedParameters() => combined.ToList();
        public bool SetCombinedParameters(IList<TableCellCombinedParameterData> data) { combined = data.ToList(); return true; }
    }

    public class ScheduleFilter
    {
        public ScheduleFieldId FieldId { get; set; }
    }

    public class ScheduleDefinition
    {
        private readonly List<ScheduleField> fields = new List<ScheduleField>();
        private readonly List<SchedulableField> schedulable = new List<SchedulableField>();
        private IList<ScheduleFilter> filters = new List<ScheduleFilter>();
        private int nextFieldId;

        public int GetFieldCount() => fields.Count;
        public ScheduleField GetField(int index) => fields[index];
        public ScheduleField GetField(ScheduleFieldId fieldId) => fields.FirstOrDefault(f => f.FieldId.Equals(fieldId));
        public IList<ScheduleFieldId> GetFieldOrder() => fields.Select(f => f.FieldId).ToList();
        public int GetFieldIndex(ScheduleFieldId fieldId) => fields.FindIndex(f => f.FieldId.Equals(fieldId));
        public IList<SchedulableField> GetSchedulableFields() => schedulable.ToList();

        public ScheduleField InsertField(SchedulableField schedulableField, int index)
        {
            var field = new ScheduleField(this, new ScheduleFieldId(nextFieldId++), schedulableField.ParameterId);
            fields.Insert(index, field);
            return field;
        }

        public void RemoveField(ScheduleFieldId fieldId) => fields.RemoveAll(f => f.FieldId.Equals(fieldId));
        public IList<ScheduleFilter> GetFilters() => filters.ToList();
        public void SetFilters(IList<ScheduleFilter> filters) => this.filters = filters.ToList();
    }

    public partial class ViewSchedule
    {
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
    }

    public enum FillPatternHostOrientation { }

    public class FillPattern
    {
        private IList<FillGrid> grids = new List<FillGrid>();

        public FillPattern(string name, FillPatternTarget target) { Name = name; Target = target; }
        public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation) : this(name, target) { HostOrientation = hostOrientation; }
        public string Name { get; set; }
        public FillPatternTarget Target { get; set; }
        public bool IsSolidFill { get; set; }
        public FillPatternHostOrientation HostOrientation { get; set; }

        public IList<FillGrid> GetFillGrids() => grids.ToList();
        public void SetFillGrids(IList<FillGrid> fillGrids) => grids = fillGrids.ToList();

        // Each grid draws parallel lines Offset apart; a grid with segments draws them dashed
        // (dash, space, dash, ...), a grid without segments draws them solid.
        private IEnumerable<FillGrid> LineGrids => grids.Where(g => g.Offset > 0);
        private static double DashFraction(FillGrid g)
        {
            var segments = g.GetSegments();
            var period = segments.Sum(Math.Abs);
            return period > 0 ? segments.Where((s, i) => i % 2 == 0).Sum(Math.Abs) / period : 1;
        }
        private static double DashesPerLength(FillGrid g)
        {
            var segments = g.GetSegments();
            var period = segments.Sum(Math.Abs);
            return period > 0 ? (segments.Count + 1) / 2 / period : 0;
        }

        public double LinesPerLength => LineGrids.Sum(g => 1 / g.Offset);
        public double LengthPerArea => LineGrids.Sum(g => DashFraction(g) / g.Offset);
        public double StrokesPerArea => LineGrids.Sum(g => DashesPerLength(g) / g.Offset);
    }

    public class FillPatternElement : Element
    {
        private FillPattern pattern;

        public FillPatternElement(Document document, FillPattern fillPattern) : base(document) { SetFillPattern(fillPattern); }

        public FillPattern GetFillPattern() => pattern;
        public void SetFillPattern(FillPattern fillPattern) { pattern = fillPattern; Name = fillPattern?.Name ?? string.Empty; }

        public static FillPatternElement Create(Document document, FillPattern fillPattern) => new FillPatternElement(document, fillPattern);
        public static FillPatternElement GetFillPatternElementByName(Document document, FillPatternTarget target, string name) =>
            new FilteredElementCollector(document).OfType<FillPatternElement>().FirstOrDefault(e => e.pattern?.Target == target && e.Name == name);
    }

    public enum LinePatternSegmentType { Dash, Space, Dot }

    public class LinePatternSegment
    {
        public LinePatternSegment(LinePatternSegmentType type, double length) { Type = type; Length = length; }
        public LinePatternSegmentType Type { get; set; }
        public double Length { get; set; }
    }

    public class LinePattern
    {
        private IList<LinePatternSegment> segments = new List<LinePatternSegment>();
        public LinePattern(string name) { Name = name; }
        public string Name { get; set; }
        public IList<LinePatternSegment> GetSegments() => segments.ToList();
        public void SetSegments(IList<LinePatternSegment> segments) => this.segments = segments.ToList();
    }

    public class LinePatternElement : Element
    {
        private static readonly ElementId solidPatternId = new ElementId(-3000010L);
        private LinePattern pattern;

        public LinePatternElement(Document document, LinePattern linePattern) : base(document) { SetLinePattern(linePattern); }

        public LinePattern GetLinePattern() => pattern;
        public void SetLinePattern(LinePattern linePattern) { pattern = linePattern; Name = linePattern?.Name ?? string.Empty; }

        public static LinePatternElement Create(Document document, LinePattern linePattern) => new LinePatternElement(document, linePattern);
        public static LinePattern GetLinePattern(Document document, ElementId id) => (document.GetElement(id) as LinePatternElement)?.GetLinePattern();
        public static LinePatternElement GetLinePatternElementByName(Document document, string name) =>
            new FilteredElementCollector(document).OfType<LinePatternElement>().FirstOrDefault(e => e.Name == name);
        public static ElementId GetSolidPatternId() => solidPatternId;
    }
}
