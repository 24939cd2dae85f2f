// Stands in for Revit's API (RevitAPI.dll): the other element kinds, sets and options the add-in touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();
        public int Size => documents.Count;
        public bool IsEmpty => documents.Count == 0;
        public bool Insert(Document document) { if (documents.Contains(document)) return false; documents.Add(document); return true; }
        public bool Erase(Document document) => documents.Remove(document);
        public IEnumerator<Document> GetEnumerator() => documents.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> elements = new List<Element>();
        public int Size => elements.Count;
        public bool IsEmpty => elements.Count == 0;
        public bool Insert(Element element) { if (elements.Contains(element)) return false; elements.Add(element); return true; }
        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Material : Element { public Material(Document document) : base(document) { } }
    public class ProjectInfo : Element { public ProjectInfo(Document document) : base(document) { } }
    public class Group : Element { public Group(Document document) : base(document) { } }
    public class GroupType : ElementType { public GroupType(Document document) : base(document) { } }
    public class Dimension : Element { public Dimension(Document document) : base(document) { } }
    public class LevelType : ElementType { public LevelType(Document document) : base(document) { } }
    public class HostObjAttributes : ElementType { public HostObjAttributes(Document document) : base(document) { } }
    public class MEPCurveType : ElementType { public MEPCurveType(Document document) : base(document) { } }
    public class LinePatternElement : Element { public LinePatternElement(Document document) : base(document) { } }
    public class FillPatternElement : Element { public FillPatternElement(Document document) : base(document) { } }
    public class RevitLinkInstance : Element { public RevitLinkInstance(Document document) : base(document) { } }
    public class FaceSplitter : Element { public FaceSplitter(Document document) : base(document) { } }
    public class ColorFillScheme : Element { public ColorFillScheme(Document document) : base(document) { } }
    public class ViewSchedule : View { public ViewSchedule(Document document) : base(document) { } }
    public class ParameterElement : Element { public ParameterElement(Document document) : base(document) { } }
    public class SharedParameterElement : ParameterElement { public SharedParameterElement(Document document) : base(document) { } }

    public class Workset { }
    public class WorksetId { }
    public class OverrideGraphicSettings { }
    public class GeometryObject { }
    public class Plane { }
    public class FillGrid { }
    public class FormatOptions { }
    public class Units { }
    public class ScheduleField { }
    public class ScheduleDefinition { }
    public class TableCellCombinedParameterData { }
    public class RoutingPreferenceManager { }
    public class RoutingPreferenceRule { }
    public class FailureMessage { }
    public class FailureMessageAccessor { }
    public class FabricationConfiguration { }
    public class TransactionGroup { }
    public class BasicFileInfo { }
    public class WallSweepInfo { }
    public class SynchronizeWithCentralOptions { }
    public class RelinquishOptions { }
    public class DefinitionFile { }
    public class DefinitionGroup { }
    public class FamilyManager { }
    public class FamilyParameter { }
    public class FamilyType { }
    public interface ICentralLockedCallback { }
    public enum RoutingPreferenceRuleGroupType { }
    public enum FillPatternHostOrientation { }
}

namespace Autodesk.Revit.DB.Structure
{
    public class RebarCoverType : Element { public RebarCoverType(Document document) : base(document) { } }
    public class LoadCase : Element { public LoadCase(Document document) : base(document) { } }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalLoadClassification : Element { public ElectricalLoadClassification(Document document) : base(document) { } }
    public class TemperatureRating : Element { public TemperatureRating(Document document) : base(document) { } }
    public class InsulationMaterial : Element { public InsulationMaterial(Document document) : base(document) { } }
    public class ConductorMaterial : Element { public ConductorMaterial(Document document) : base(document) { } }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class RailingType : ElementType { public RailingType(Document document) : base(document) { } }
}
