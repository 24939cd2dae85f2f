// Stands in for Revit's API (RevitAPI.dll): the other element kinds, sets, settings and options the add-in touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnit { METRIC = 0, IMPERIAL = 1 }
    public enum GraphicsStyleType { Projection, Cut }
    public enum ViewDetailLevel { Undefined, Medium, Fine }
    public enum WallSweepType { RegularSweep, Reveal }
    public enum ViewFamily { Invalid, FloorPlan, CeilingPlan }
    public enum CheckoutStatus { OwnedByCurrentUser, OwnedByOtherUser }
    public enum ModelUpdatesStatus { CurrentWithCentral }
    public enum RoundingMethod { }
    public enum ProfileFamilyUsage { Any, SlabEdge, Fascia, Gutter }
    public enum RoutingPreferenceRuleGroupType { Segments, Elbows, Junctions, Crosses, Transitions, Unions, MechanicalJoints, TransitionsRectangularToRound, TransitionsRectangularToOval, TransitionsOvalToRound, Caps }

    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();
        public bool Insert(Document document) { if (documents.Contains(document)) return false; documents.Add(document); return true; }
        public bool Erase(Document document) => documents.Remove(document);
        public IEnumerator<Document> GetEnumerator() => documents.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> elements = new List<Element>();
        public bool IsEmpty => elements.Count == 0;
        public bool Insert(Element element) { if (elements.Contains(element)) return false; elements.Add(element); return true; }
        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> categories = new List<Category>();
        public bool Insert(Category category) { if (Contains(category)) return false; categories.Add(category); return true; }
        public bool Contains(Category category) => categories.Any(c => c.Id == category?.Id);
        public int Erase(Category category) => categories.RemoveAll(c => c.Id == category?.Id);
        public IEnumerator<Category> GetEnumerator() => categories.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The document's settings: its categories.</summary>
    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    /// <summary>The document's categories by name; a built-in category is found by its id.</summary>
    public class Categories : CategoryNameMap
    {
        public Category get_Item(BuiltInCategory category) => this.FirstOrDefault(c => c.Id == new ElementId(category));

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[BuiltInCategory category] => get_Item(category);

        public Category NewSubcategory(Category parentCategory, string name)
        {
            var sub = new Category(new ElementId(-(long)Math.Abs(name.GetHashCode()) - 3000000), name, parentCategory.CategoryType) { Parent = parentCategory };
            parentCategory.SubCategories.Insert(name, sub);
            return sub;
        }
    }

    public class Material : Element
    {
        public Material(Document document) : base(document) { }
        public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;

        public static ElementId Create(Document document, string name) => new Material(document) { Name = name }.Id;
    }

    public class ProjectInfo : Element { public ProjectInfo(Document document) : base(document) { } }

    public class Group : Element
    {
        public Group(Document document) : base(document) { }
        public GroupType GroupType { get; set; }
        internal readonly List<ElementId> members = new List<ElementId>();
        public ICollection<ElementId> GetMemberIds() => members.ToList();
    }

    public class GroupSet : IEnumerable<Group>
    {
        private readonly List<Group> groups;
        internal GroupSet(IEnumerable<Group> groups) { this.groups = groups.ToList(); }
        public int Size => groups.Count;
        public IEnumerator<Group> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GroupType : ElementType
    {
        public GroupType(Document document) : base(document) { }
        public GroupSet Groups => new GroupSet(Document.Elements.OfType<Group>().Where(g => g.GroupType == this));
    }

    public class AssemblyInstance : Element
    {
        public AssemblyInstance(Document document) : base(document) { }
        internal readonly List<ElementId> members = new List<ElementId>();
        public ICollection<ElementId> GetMemberIds() => members.ToList();
    }

    public class Dimension : Element
    {
        public Dimension(Document document) : base(document) { }
        public FamilyParameter FamilyLabel { get; set; }
    }

    public class LinearDimension : Dimension { public LinearDimension(Document document) : base(document) { } }

    public enum OrdinateTextOrientation { Horizontal, ParallelToWitnessLine }
    public enum OrdinateTextPosition { Above, NextToWitnessLine }
    public enum OrdinateOriginVisibility { TickOnly, WitnessLineWithText, WitnessLineOnly }
    public enum OrdinateDimensionLineStyle { Break, Continuous, Segmented }

    public class OrdinateDimensionSetting
    {
        public OrdinateTextOrientation TextOrientation { get; set; }
        public OrdinateTextPosition TextPosition { get; set; }
        public OrdinateOriginVisibility OriginVisibility { get; set; }
        public ElementId OriginTickMarkId { get; set; }
        public OrdinateDimensionLineStyle DimensionLineStyle { get; set; }
        public double DimensionLineLength { get; set; }
    }

    public enum LabelType { }

    public class DimensionEqualityLabelFormatting
    {
        private readonly FormatOptions formatOptions;

        public DimensionEqualityLabelFormatting(int leadingSpaces, string prefix, LabelType labelType, string suffix, FormatOptions formatOptions)
        {
            LeadingSpaces = leadingSpaces;
            Prefix = prefix;
            LabelType = labelType;
            Suffix = suffix;
            this.formatOptions = formatOptions;
        }

        public int LeadingSpaces { get; set; }
        public string Prefix { get; set; }
        public LabelType LabelType { get; set; }
        public string Suffix { get; set; }
        public bool IsValidFormatOptions() => formatOptions != null;
        public FormatOptions GetFormatOptions() => formatOptions;
    }

    public class DimensionType : ElementType
    {
        private FormatOptions unitsFormat = new FormatOptions(), alternateFormat = new FormatOptions();
        private IList<DimensionEqualityLabelFormatting> equalityFormula = new List<DimensionEqualityLabelFormatting>();
        private OrdinateDimensionSetting ordinateSetting = new OrdinateDimensionSetting();

        public DimensionType(Document document) : base(document) { }
        public ForgeTypeId SpecTypeId { get; set; } = new ForgeTypeId();
        public ForgeTypeId GetSpecTypeId() => SpecTypeId;
        public FormatOptions GetUnitsFormatOptions() => unitsFormat;
        public void SetUnitsFormatOptions(FormatOptions options) => unitsFormat = options;
        public FormatOptions GetAlternateUnitsFormatOptions() => alternateFormat;
        public void SetAlternateUnitsFormatOptions(FormatOptions options) => alternateFormat = options;
        public IList<DimensionEqualityLabelFormatting> GetEqualityFormula() => equalityFormula.ToList();
        public void SetEqualityFormula(IList<DimensionEqualityLabelFormatting> formula) => equalityFormula = formula.ToList();
        public OrdinateDimensionSetting GetOrdinateDimensionSetting() => ordinateSetting;
        public void SetOrdinateDimensionSetting(OrdinateDimensionSetting setting) => ordinateSetting = setting;
    }

    public class LevelType : ElementType { public LevelType(Document document) : base(document) { } }
    public class DatumPlane : Element { public DatumPlane(Document document) : base(document) { } }
    public class Level : DatumPlane { public Level(Document document) : base(document) { } }
    public class Grid : DatumPlane { public Grid(Document document) : base(document) { } }

    public class MultiSegmentGrid : Element
    {
        public MultiSegmentGrid(Document document) : base(document) { }
        internal readonly List<ElementId> grids = new List<ElementId>();
        public static ElementId GetMultiSegementGridId(Grid grid) =>
            grid.Document.Elements.OfType<MultiSegmentGrid>().FirstOrDefault(m => m.grids.Contains(grid.Id))?.Id ?? ElementId.InvalidElementId;
    }

    /// <summary>The layers (material, deck profile) and sweeps of a wall, floor or roof type.</summary>
    public class CompoundStructure
    {
        internal readonly List<ElementId> materials = new List<ElementId>();
        internal readonly Dictionary<int, ElementId> deckProfiles = new Dictionary<int, ElementId>();
        private readonly List<WallSweepInfo> sweeps = new List<WallSweepInfo>();

        public int LayerCount => materials.Count;
        public ElementId GetMaterialId(int layerIdx) => materials[layerIdx];
        public void SetMaterialId(int layerIdx, ElementId materialId) => materials[layerIdx] = materialId;
        public bool IsStructuralDeck(int layerIdx) => deckProfiles.ContainsKey(layerIdx);
        public ElementId GetDeckProfileId(int layerIdx) => deckProfiles.TryGetValue(layerIdx, out var id) ? id : ElementId.InvalidElementId;
        public void SetDeckProfileId(int layerIdx, ElementId profileId) => deckProfiles[layerIdx] = profileId;
        public IList<WallSweepInfo> GetWallSweepsInfo(WallSweepType wallSweepType) => sweeps.Where(s => s.WallSweepType == wallSweepType).ToList();
        public void AddWallSweep(WallSweepInfo wallSweepInfo) => sweeps.Add(wallSweepInfo);
        public void RemoveWallSweep(WallSweepType wallSweepType, int id) => sweeps.RemoveAll(s => s.WallSweepType == wallSweepType && s.Id == id);
    }

    public class HostObjAttributes : ElementType
    {
        public HostObjAttributes(Document document) : base(document) { }
        public CompoundStructure CompoundStructure { get; set; }
        public CompoundStructure GetCompoundStructure() => CompoundStructure;
        public void SetCompoundStructure(CompoundStructure structure) => CompoundStructure = structure;
    }

    public class HostObject : Element
    {
        public HostObject(Document document) : base(document) { }

        /// <summary>The family instances hosted by this element; the flags narrow nothing here, the stand-in has no openings, shadows or embedded walls.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Document.Elements.OfType<FamilyInstance>().Where(i => i.Host == this).Select(i => i.Id).ToList();
    }
    public class Wall : HostObject { public Wall(Document document) : base(document) { } }
    public class CeilingAndFloor : HostObject { public CeilingAndFloor(Document document) : base(document) { } }

    public class WallSweepInfo
    {
        public WallSweepType WallSweepType { get; }
        public int Id { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public ElementId ProfileId { get; set; } = ElementId.InvalidElementId;
    }

    public class WallSweep : Element { public WallSweep(Document document) : base(document) { } }
    public class Reveal : Element { public Reveal(Document document) : base(document) { } }

    public class ImportInstance : Element
    {
        public ImportInstance(Document document) : base(document) { }
        public bool IsLinked { get; set; }
    }

    public class CADLinkType : ElementType { public CADLinkType(Document document) : base(document) { } }
    public class ImportSymbol : ElementType { public ImportSymbol(Document document) : base(document) { } }
    public class ImageInstance : Element { public ImageInstance(Document document) : base(document) { } }
    public class RevitLinkInstance : Element { public RevitLinkInstance(Document document) : base(document) { } }
    public class RevitLinkType : ElementType
    {
        public RevitLinkType(Document document) : base(document) { }
        public LinkedFileStatus LinkedFileStatus { get; set; } = LinkedFileStatus.Loaded;
        public LinkedFileStatus GetLinkedFileStatus() => LinkedFileStatus;
    }

    public enum PointCloudFoundStatus { Unknown, NotFound, FoundOK, Unloaded }
    public class PointCloudType : ElementType
    {
        public PointCloudType(Document document) : base(document) { }
        public PointCloudFoundStatus FoundStatus { get; set; } = PointCloudFoundStatus.FoundOK;
    }

    public enum ImageTypeStatus { Unknown, Loaded, Unloaded, NotFound, BadPath }
    public class ImageType : ElementType
    {
        public ImageType(Document document) : base(document) { }
        public ImageTypeStatus Status { get; set; } = ImageTypeStatus.Loaded;
    }
    public class AppearanceAssetElement : Element { public AppearanceAssetElement(Document document) : base(document) { } }
    public class AssemblyType : ElementType { public AssemblyType(Document document) : base(document) { } }
    public class ElevationMarker : Element { public ElevationMarker(Document document) : base(document) { } }
    public class IndependentTag : Element { public IndependentTag(Document document) : base(document) { } }
    public class SpatialElement : Element { public SpatialElement(Document document) : base(document) { } }
    public class SpatialElementTag : Element { public SpatialElementTag(Document document) : base(document) { } }
    public class ReferencePlane : DatumPlane { public ReferencePlane(Document document) : base(document) { } }
    public class BrowserOrganization : Element { public BrowserOrganization(Document document) : base(document) { } }
    // Element kinds that the add-in tells apart by class: the host's scope boxes, area boundary lines and line styles.
    public class ScopeBox : Element { public ScopeBox(Document document) : base(document) { } }
    public class Opening : Element { public Opening(Document document) : base(document) { } }
    public class AreaBoundaryLine : ModelCurve { public AreaBoundaryLine(Document document) : base(document) { } }
    public class LineStyle : Element { public LineStyle(Document document) : base(document) { } }
    public class Sketch : Element { public Sketch(Document document) : base(document) { } }
    public class SketchPlane : Element { public SketchPlane(Document document) : base(document) { } }
    public class TextElement : Element { public TextElement(Document document) : base(document) { } }
    public class TextNote : TextElement { public TextNote(Document document) : base(document) { } }
    public class FaceSplitter : Element
    {
        public FaceSplitter(Document document) : base(document) { }
        public ElementId SplitElementId { get; set; } = ElementId.InvalidElementId;
    }

    public class ColorFillSchemeEntry
    {
        public ElementId FillPatternId { get; set; } = ElementId.InvalidElementId;
    }

    public class ColorFillScheme : Element
    {
        private IList<ColorFillSchemeEntry> entries = new List<ColorFillSchemeEntry>();
        public ColorFillScheme(Document document) : base(document) { }
        public IList<ColorFillSchemeEntry> GetEntries() => entries.ToList();
        public void SetEntries(IList<ColorFillSchemeEntry> entries) => this.entries = entries.ToList();
    }
    public class FilledRegion : Element { public FilledRegion(Document document) : base(document) { } }
    public class Phase : Element { public Phase(Document document) : base(document) { } }
    public class PropertySetElement : Element { public PropertySetElement(Document document) : base(document) { } }

    /// <summary>A family or type nested in a family, as its family parameters refer to it.</summary>
    public class NestedFamilyTypeReference : Element
    {
        public NestedFamilyTypeReference(Document document) : base(document) { }
        public string FamilyName { get; set; } = string.Empty;
    }

    public class CurveElement : Element
    {
        public CurveElement(Document document) : base(document) { }
        public CurveElementType CurveElementType { get; set; }
        public Element LineStyle { get; set; }
    }

    public enum CurveElementType { ModelCurve, DetailCurve, RoomSeparation }

    public class ModelCurve : CurveElement { public ModelCurve(Document document) : base(document) { } }
    public class ModelLine : ModelCurve { public ModelLine(Document document) : base(document) { } }
    public class DetailCurve : CurveElement { public DetailCurve(Document document) : base(document) { } }
    public class DetailLine : DetailCurve { public DetailLine(Document document) : base(document) { } }

    public class GraphicsStyle : Element
    {
        public GraphicsStyle(Document document) : base(document) { }

        public Category GraphicsStyleCategory { get; set; }
        public GraphicsStyleType GraphicsStyleType { get; set; }
    }

    public class MEPCurveType : ElementType
    {
        public MEPCurveType(Document document) : base(document) { }
        public RoutingPreferenceManager RoutingPreferenceManager { get; } = new RoutingPreferenceManager();
    }

    public class RoutingPreferenceManager
    {
        private readonly Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> rules = new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();
        private List<RoutingPreferenceRule> Group(RoutingPreferenceRuleGroupType groupType) => rules.TryGetValue(groupType, out var l) ? l : rules[groupType] = new List<RoutingPreferenceRule>();

        public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => Group(groupType).Count;
        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType)[index];
        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule, int index) => Group(groupType).Insert(Math.Min(index, Group(groupType).Count), rule);
        public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index) => Group(groupType).RemoveAt(index);
    }

    public class RoutingCriterionBase { }

    public partial class RoutingPreferenceRule
    {
        private readonly List<RoutingCriterionBase> criteria = new List<RoutingCriterionBase>();
        public RoutingPreferenceRule(ElementId mepPartId, string description) { MEPPartId = mepPartId; Description = description; }
        public ElementId MEPPartId { get; set; }
        public string Description { get; set; }
        public int NumberOfCriteria => criteria.Count;
        public RoutingCriterionBase GetCriterion(int index) => criteria[index];
    }

    public class FabricationConfiguration
    {
        private readonly Dictionary<int, Tuple<string, string>> materials = new Dictionary<int, Tuple<string, string>>();
        private readonly Dictionary<int, Tuple<string, string>> specifications = new Dictionary<int, Tuple<string, string>>();

        private readonly List<FabricationService> services = new List<FabricationService>();

        public static FabricationConfiguration GetFabricationConfiguration(Document document) => new FabricationConfiguration();
        public IList<FabricationService> GetAllLoadedServices() => services.ToList();
        /// <summary>The ids of the configuration's specifications (or materials); the stand-in's apply to every part.</summary>
        public IList<int> GetAllSpecifications(FabricationPart part) => specifications.Keys.ToList();
        public IList<int> GetAllMaterials(FabricationPart part) => materials.Keys.ToList();
        public string GetMaterialGroup(int materialId) => materials.TryGetValue(materialId, out var m) ? m.Item1 : string.Empty;
        public string GetMaterialName(int materialId) => materials.TryGetValue(materialId, out var m) ? m.Item2 : string.Empty;
        public string GetSpecificationGroup(int specificationId) => specifications.TryGetValue(specificationId, out var s) ? s.Item1 : string.Empty;
        public string GetSpecificationName(int specificationId) => specifications.TryGetValue(specificationId, out var s) ? s.Item2 : string.Empty;
    }

    public class ParameterElement : Element
    {
        public ParameterElement(Document document, InternalDefinition definition) : base(document)
        {
            Definition = definition;
            Name = definition.Name;
            definition.Id = Id;
        }

        internal InternalDefinition Definition { get; }
        public InternalDefinition GetDefinition() => Definition;
    }

    public class SharedParameterElement : ParameterElement
    {
        public SharedParameterElement(Document document, ExternalDefinition definition)
            : base(document, new InternalDefinition(definition.Name, definition.GetDataType()) { GroupTypeId = definition.GroupTypeId })
        {
            GuidValue = definition.GUID;
        }

        public Guid GuidValue { get; }

        public static SharedParameterElement Create(Document document, ExternalDefinition sharedParameterDefinition) =>
            Lookup(document, sharedParameterDefinition.GUID) ?? new SharedParameterElement(document, sharedParameterDefinition);

        public static SharedParameterElement Lookup(Document document, Guid guid) => document.Elements.OfType<SharedParameterElement>().FirstOrDefault(e => e.GuidValue == guid);
    }

    public class WorksetId : IEquatable<WorksetId>
    {
        public WorksetId(int id) { IntegerValue = id; }
        public static WorksetId InvalidWorksetId { get; } = new WorksetId(-1);
        public int IntegerValue { get; }
        public bool Equals(WorksetId other) => other is object && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as WorksetId);
        public override int GetHashCode() => IntegerValue;
        public static bool operator ==(WorksetId a, WorksetId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(WorksetId a, WorksetId b) => !(a == b);
    }

    public class Workset
    {
        internal Workset(WorksetId id, string name) { Id = id; Name = name; }
        public WorksetId Id { get; }
        public string Name { get; set; }
        public WorksetKind Kind { get; internal set; } = WorksetKind.UserWorkset;
        public bool IsOpen { get; set; } = true;
        /// <summary>The first user workset of a model (the one enabling worksharing makes) is its default.</summary>
        public bool IsDefaultWorkset { get; internal set; }

        public static Workset Create(Document document, string name)
        {
            var table = document.GetWorksetTable();
            var workset = new Workset(new WorksetId(table.worksets.Count + 1), name)
            {
                IsDefaultWorkset = !table.worksets.Any(w => w.Kind == WorksetKind.UserWorkset)
            };
            table.worksets.Add(workset);
            return workset;
        }
    }

    public class WorksetTable
    {
        internal readonly List<Workset> worksets = new List<Workset>();
        private WorksetId active = WorksetId.InvalidWorksetId;
        public WorksetId GetActiveWorksetId() => active;
        public void SetActiveWorksetId(WorksetId worksetId) => active = worksetId;
        public Workset GetWorkset(WorksetId worksetId) => worksets.FirstOrDefault(w => w.Id == worksetId);

        public static void RenameWorkset(Document document, WorksetId worksetId, string name)
        {
            var workset = document.GetWorksetTable().GetWorkset(worksetId);
            if (workset != null) workset.Name = name;
        }
    }

    public static class WorksharingUtils
    {
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId) => CheckoutStatus.OwnedByCurrentUser;
        public static ModelUpdatesStatus GetModelUpdatesStatus(Document document, ElementId elementId) => ModelUpdatesStatus.CurrentWithCentral;
        public static ICollection<ElementId> CheckoutElements(Document document, ICollection<ElementId> elementsToCheckout) => elementsToCheckout.ToList();
        public static ICollection<WorksetId> CheckoutWorksets(Document document, ICollection<WorksetId> worksetsToCheckout) => worksetsToCheckout.ToList();
    }

    public interface ICentralLockedCallback
    {
        bool ShouldWaitForLockAvailability();
    }

    public class RelinquishOptions
    {
        public RelinquishOptions(bool relinquishEverything)
        {
            CheckedOutElements = FamilyWorksets = StandardWorksets = UserWorksets = ViewWorksets = relinquishEverything;
        }

        public bool CheckedOutElements { get; set; }
        public bool FamilyWorksets { get; set; }
        public bool StandardWorksets { get; set; }
        public bool UserWorksets { get; set; }
        public bool ViewWorksets { get; set; }
    }

    public class TransactWithCentralOptions { }

    public class SynchronizeWithCentralOptions
    {
        private RelinquishOptions relinquishOptions = new RelinquishOptions(true);
        public string Comment { get; set; } = string.Empty;
        public bool Compact { get; set; }
        public bool SaveLocalBefore { get; set; } = true;
        public bool SaveLocalAfter { get; set; } = true;
        public RelinquishOptions GetRelinquishOptions() => relinquishOptions;
        public void SetRelinquishOptions(RelinquishOptions options) => relinquishOptions = options;
    }

    public class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
        public int MaximumBackups { get; set; }
    }

    public interface IFamilyLoadOptions
    {
        bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues);
        bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues);
    }

    public enum FamilySource { Project, Family }

    public class ModelPath
    {
        public ModelPath(string userVisiblePath, Guid projectGuid = default(Guid), Guid modelGuid = default(Guid))
        {
            UserVisiblePath = userVisiblePath;
            ProjectGuid = projectGuid;
            ModelGuid = modelGuid;
        }

        internal string UserVisiblePath { get; }
        internal Guid ProjectGuid { get; }
        internal Guid ModelGuid { get; }
        public string Region { get; set; } = string.Empty;
        public Guid GetProjectGUID() => ProjectGuid;
        public Guid GetModelGUID() => ModelGuid;
    }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.UserVisiblePath ?? string.Empty;
        public static ModelPath ConvertUserVisiblePathToModelPath(string path) => new ModelPath(path);
        public static ModelPath ConvertCloudGUIDsToCloudPath(string region, Guid projectGuid, Guid modelGuid) =>
            new ModelPath("Autodesk Docs://" + projectGuid + "/" + modelGuid + ".rvt", projectGuid, modelGuid) { Region = region };
    }

    public class BasicFileInfo
    {
        public bool IsWorkshared { get; set; }
        public bool IsCentral { get; set; }
        public bool AllLocalChangesSavedToCentral { get; set; } = true;
        public Guid LatestCentralEpisodeGUID { get; set; }
        public int LatestCentralVersion { get; set; }
        public bool IsSavedInCurrentVersion { get; set; } = true;
        public bool IsSavedInLaterVersion { get; set; }
        public string Format { get; set; } = string.Empty;

        /// <summary>The header of the file at that path, as the document opened from it tells; defaults when none is open there.</summary>
        public static BasicFileInfo Extract(string file)
        {
            var document = Document.Opened.LastOrDefault(d => string.Equals(d.PathName, file, StringComparison.OrdinalIgnoreCase));
            return document == null ? new BasicFileInfo() : new BasicFileInfo
            {
                IsWorkshared = document.IsWorkshared,
                IsCentral = document.IsWorkshared && string.Equals(ModelPathUtils.ConvertModelPathToUserVisiblePath(document.CentralModelPath), file, StringComparison.OrdinalIgnoreCase),
                LatestCentralVersion = document.CentralVersion,
                AllLocalChangesSavedToCentral = !document.CommittedSinceSync,
                LatestCentralEpisodeGUID = document.LatestCentralEpisodeGUID,
                Format = document.Application?.VersionNumber ?? string.Empty,
            };
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public class RebarCoverType : Element
    {
        public RebarCoverType(Document document) : base(document) { }
        public double CoverDistance { get; set; }
    }

    public class LoadCase : Element
    {
        public LoadCase(Document document) : base(document) { }
        public int Number { get; set; }
    }
    public class AnalyticalElement : Element { public AnalyticalElement(Document document) : base(document) { } }
    public class AnalyticalMember : AnalyticalElement { public AnalyticalMember(Document document) : base(document) { } }
    public class AnalyticalPanel : AnalyticalElement { public AnalyticalPanel(Document document) : base(document) { } }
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
    using System.Collections.Generic;

    public class RailingType : ElementType
    {
        public RailingType(Document document) : base(document) { }
        public BalusterPlacement BalusterPlacement { get; } = new BalusterPlacement();
        public NonContinuousRailStructure RailStructure { get; } = new NonContinuousRailStructure();
    }

    public class BalusterInfo
    {
        public BalusterInfo(ElementId balusterFamilyId) { BalusterFamilyId = balusterFamilyId; }
        public ElementId BalusterFamilyId { get; set; }
    }

    public class BalusterPattern
    {
        internal readonly List<BalusterInfo> balusters = new List<BalusterInfo>();
        public int GetBalusterCount() => balusters.Count;
        public BalusterInfo GetBaluster(int index) => balusters[index];
    }

    public class PostPattern
    {
        public BalusterInfo CornerPost { get; } = new BalusterInfo(ElementId.InvalidElementId);
        public BalusterInfo StartPost { get; } = new BalusterInfo(ElementId.InvalidElementId);
        public BalusterInfo EndPost { get; } = new BalusterInfo(ElementId.InvalidElementId);
    }

    public class BalusterPlacement
    {
        public BalusterPattern BalusterPattern { get; } = new BalusterPattern();
        public PostPattern PostPattern { get; } = new PostPattern();
    }

    public class NonContinuousRailInfo
    {
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public ElementId ProfileId { get; set; } = ElementId.InvalidElementId;
    }

    public class NonContinuousRailStructure
    {
        internal readonly List<NonContinuousRailInfo> rails = new List<NonContinuousRailInfo>();
        public int GetNonContinuousRailCount() => rails.Count;
        public NonContinuousRailInfo GetNonContinuousRail(int index) => rails[index];
    }
    public class Room : SpatialElement
    {
        public Room(Document document) : base(document) { }
        public void Unplace() { }
    }
    public class RoomTag : SpatialElementTag { public RoomTag(Document document) : base(document) { } }
}

namespace Autodesk.Revit.DB
{
    public static class DocumentValidation
    {
        public static bool CanDeleteElement(Document document, ElementId elementId) => document.GetElement(elementId) != null;
    }

    public static class TransmissionData
    {
        /// <summary>A model is transmitted when it was sent out of its central model; the stand-in's models never are.</summary>
        public static bool IsDocumentTransmitted(ModelPath path) => false;
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class SpaceTag : SpatialElementTag { public SpaceTag(Document document) : base(document) { } }
}
