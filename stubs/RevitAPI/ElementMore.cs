// Stands in for Revit's API (RevitAPI.dll): what elements, element types, families and categories tell about themselves.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private ElementId typeId = ElementId.InvalidElementId;

        public bool Pinned { get; set; }
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;
        public WorksetId WorksetId { get; set; } = WorksetId.InvalidWorksetId;
        public Location Location { get; set; }
        internal readonly List<ElementId> monitoredLinkElementIds = new List<ElementId>();

        public ElementId GetTypeId() => typeId;
        public ElementId ChangeTypeId(ElementId typeId) { this.typeId = typeId; Document?.Modify(this, ElementId.InvalidElementId); return ElementId.InvalidElementId; }
        public ICollection<ElementId> GetMonitoredLinkElementIds() => monitoredLinkElementIds.ToList();

        /// <summary>The materials of the element's parameters that hold a material; paint materials are those painted on its faces.</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) =>
            returnPaintMaterials
                ? (Geometry?.OfType<Solid>().SelectMany(s => s.Faces).Select(f => Document.GetPaintedMaterial(Id, f)).Where(m => m != ElementId.InvalidElementId).Distinct().ToList() ?? new List<ElementId>())
                : parameters.Where(p => p.StorageType == StorageType.ElementId).Select(p => p.AsElementId()).Where(m => Document.GetElement(m) is Material).Distinct().ToList();

        /// <summary>Elements that depend on this one: those of its type, in its group or owned by it as a view; the filter narrows them.</summary>
        public IList<ElementId> GetDependentElements(ElementFilter filter) =>
            Document.Elements.Where(e => e != this && (e.GetTypeId() == Id || e.GroupId == Id || e.OwnerViewId == Id || (this is Family f && e is FamilySymbol s && s.Family == f)))
                .Where(e => filter == null || filter.PassesFilter(e))
                .Select(e => e.Id).ToList();
    }

    public partial class ElementType
    {
        public bool CanBeRenamed { get; set; } = true;
        public Bitmap PreviewImage { get; set; }

        public Bitmap GetPreviewImage(Size size) => PreviewImage;

        public ISet<ElementId> GetSimilarTypes() =>
            new HashSet<ElementId>(Document.Elements.OfType<ElementType>().Where(t => t.GetType() == GetType() && t.Category?.Id == Category?.Id).Select(t => t.Id));

        public ElementType Duplicate(string name)
        {
            var copy = (ElementType)Activator.CreateInstance(GetType(), Document);
            copy.Name = name;
            copy.Category = Category;
            copy.FamilyName = FamilyName;
            if (copy is FamilySymbol symbol) symbol.Family = ((FamilySymbol)this).Family;
            foreach (var p in parameters) p.CopyTo(copy);
            return copy;
        }
    }

    public partial class Family
    {
        public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
        public bool IsConceptualMassFamily { get; set; }
        public bool IsOwnerFamily => Document?.OwnerFamily == this;
        public FamilyPlacementType FamilyPlacementType { get; set; }
        internal readonly Dictionary<ElementId, ISet<ElementId>> familyTypeParameterValues = new Dictionary<ElementId, ISet<ElementId>>();
        /// <summary>The element ids a family type parameter of this family may take; none when the family holds no values for it.</summary>
        public ISet<ElementId> GetFamilyTypeParameterValues(ElementId parameterId) =>
            familyTypeParameterValues.TryGetValue(parameterId, out var values) ? new HashSet<ElementId>(values) : new HashSet<ElementId>();
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public partial class FamilyInstance
    {
        public Element Host { get; set; }
        public Element SuperComponent { get; set; }
        public bool Mirrored { get; set; }
    }

    public class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter(bool inverted) : base(inverted) { }
        protected override bool Passes(Element element) => element is ElementType;
    }

    public partial class Category
    {
        private readonly Dictionary<GraphicsStyleType, ElementId> linePatterns = new Dictionary<GraphicsStyleType, ElementId>();
        private readonly Dictionary<GraphicsStyleType, int> lineWeights = new Dictionary<GraphicsStyleType, int>();
        public bool CanAddSubcategory { get; set; } = true;
        public bool IsVisibleInUI { get; set; } = true;
        public bool IsCuttable { get; set; }
        public Color LineColor { get; set; } = new Color(0, 0, 0);
        public Material Material { get; set; }
        public BuiltInCategory BuiltInCategory => Enum.IsDefined(typeof(BuiltInCategory), (int)Id.Value) ? (BuiltInCategory)(int)Id.Value : BuiltInCategory.INVALID;

        public ElementId GetLinePatternId(GraphicsStyleType graphicsStyleType) => linePatterns.TryGetValue(graphicsStyleType, out var id) ? id : ElementId.InvalidElementId;
        public void SetLinePatternId(ElementId linePatternId, GraphicsStyleType graphicsStyleType) => linePatterns[graphicsStyleType] = linePatternId;
        /// <summary>Whether the category shows in the view; the stand-in's views hide no category.</summary>
        public bool get_Visible(View view) => true;
        public int? GetLineWeight(GraphicsStyleType graphicsStyleType) => lineWeights.TryGetValue(graphicsStyleType, out var w) ? w : (int?)null;
        public void SetLineWeight(int lineWeight, GraphicsStyleType graphicsStyleType) => lineWeights[graphicsStyleType] = lineWeight;

        /// <summary>The graphics style of the category for projection or cut, among the document's graphics styles.</summary>
        public GraphicsStyle GetGraphicsStyle(GraphicsStyleType graphicsStyleType) =>
            graphicsStyles.FirstOrDefault(g => g.GraphicsStyleType == graphicsStyleType);

        internal readonly List<GraphicsStyle> graphicsStyles = new List<GraphicsStyle>();

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
        public static Category GetCategory(Document document, ElementId categoryId) =>
            document.Settings.Categories.FirstOrDefault(c => c.Id == categoryId) ?? document.Settings.Categories.SelectMany(c => c.SubCategories).FirstOrDefault(c => c.Id == categoryId);
        public static bool IsBuiltInCategoryValid(BuiltInCategory builtInCategory) => builtInCategory != BuiltInCategory.INVALID;
    }

    public class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private TransactionStatus status;

        public TransactionGroup(Document document) { this.document = document; }
        public TransactionGroup(Document document, string name) : this(document) { Name = name; }

        private string Name { get; set; }
        public string GetName() => Name;
        public TransactionStatus GetStatus() => status;
        public TransactionStatus Start() => status = TransactionStatus.Started;
        public TransactionStatus Start(string name) { Name = name; return Start(); }
        public TransactionStatus Assimilate() => status = TransactionStatus.Committed;
        public TransactionStatus Commit() => status = TransactionStatus.Committed;
        public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public partial class Transaction
    {
        private FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();
        public string GetName() => Name;
        public FailureHandlingOptions GetFailureHandlingOptions() => failureHandlingOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureHandlingOptions = options;
    }
}
