// Stands in for Revit's API (RevitAPI.dll): external file references, global parameter links, classification tables and MEP systems.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public enum ExternalFileReferenceType { CADLink, DWFMarkup }
    public enum LinkedFileStatus { Loaded, NotFound, Unloaded, LocallyUnloaded }

    public class ExternalFileReference
    {
        private readonly ModelPath path;
        private readonly LinkedFileStatus status;

        public ExternalFileReferenceType ExternalFileReferenceType { get; }
        public ModelPath GetAbsolutePath() => path;
        public LinkedFileStatus GetLinkedFileStatus() => status;
    }

    public partial class Element
    {
        /// <summary>The file the element links to; null for elements that link to none.</summary>
        public ExternalFileReference ExternalFileReference { get; set; }
        public bool RefersToExternalResources { get; set; }

        public bool IsExternalFileReference() => ExternalFileReference != null;
        public ExternalFileReference GetExternalFileReference() => ExternalFileReference;
        public bool RefersToExternalResourceReferences() => RefersToExternalResources;

        public ICollection<ElementId> GetValidTypes() =>
            Document.Elements.OfType<ElementType>().Where(t => t.Category?.Id == Category?.Id && t.Category != null).Select(t => t.Id).ToList();
    }

    public partial class Parameter
    {
        private ElementId globalParameter = ElementId.InvalidElementId;
        public ElementId GetAssociatedGlobalParameter() => globalParameter;
        public void AssociateWithGlobalParameter(ElementId globalParameterId) => globalParameter = globalParameterId;
        public void DissociateFromGlobalParameter() => globalParameter = ElementId.InvalidElementId;
    }

    public abstract class KeyBasedTreeEntry
    {
        protected KeyBasedTreeEntry(string key) { Key = key; }
        public string Key { get; }
    }

    public class ClassificationEntry : KeyBasedTreeEntry
    {
        public ClassificationEntry(string key, string description) : base(key) { Description = description; }
        public string Description { get; }
    }

    public abstract class KeyBasedTreeEntries
    {
        internal readonly List<KeyBasedTreeEntry> entries = new List<KeyBasedTreeEntry>();
        public KeyBasedTreeEntry FindEntry(string key) => entries.FirstOrDefault(e => e.Key == key);
    }

    public class ClassificationEntries : KeyBasedTreeEntries
    {
    }

    /// <summary>The assembly codes a document classifies its types by.</summary>
    public class AssemblyCodeTable : Element
    {
        private readonly ClassificationEntries entries = new ClassificationEntries();

        public AssemblyCodeTable(Document document) : base(document) { }

        public static AssemblyCodeTable GetAssemblyCodeTable(Document document) =>
            document.Elements.OfType<AssemblyCodeTable>().FirstOrDefault() ?? new AssemblyCodeTable(document);

        public KeyBasedTreeEntries GetKeyBasedTreeEntries() => entries;
    }

    public class MEPModel
    {
        internal readonly List<ElectricalSystem> electricalSystems = new List<ElectricalSystem>();
        public ISet<ElectricalSystem> GetElectricalSystems() => new HashSet<ElectricalSystem>(electricalSystems);
    }

    public partial class FamilyInstance
    {
        public MEPModel MEPModel { get; set; }
    }

    public partial class RoutingPreferenceRule
    {
        public void AddCriterion(RoutingCriterionBase criterion) => criteria.Add(criterion);
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalSystem : Element
    {
        public ElectricalSystem(Document document) : base(document) { }
        public string LoadClassifications { get; set; } = string.Empty;
    }
}
