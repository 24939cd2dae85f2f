// Stands in for Revit's API (RevitAPI.dll): elements, element types, families, views and categories.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        public Element(Document document)
        {
            Document = document;
            Id = document?.Add(this) ?? ElementId.InvalidElementId;
            UniqueId = Guid.NewGuid().ToString();
        }

        public Document Document { get; }
        public ElementId Id { get; }
        public string UniqueId { get; }
        public virtual string Name { get; set; } = string.Empty;
        public Category Category { get; set; }
        public bool IsValidObject => Document == null || Document.GetElement(Id) == this;
        public void Dispose() { }
    }

    public partial class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }
        public string FamilyName { get; set; } = string.Empty;
    }

    public partial class Family : Element
    {
        public Family(Document document) : base(document) { }
        public Category FamilyCategory { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool IsInPlace { get; set; }
    }

    public class FamilySymbol : ElementType
    {
        public FamilySymbol(Document document) : base(document) { }
        public Family Family { get; set; }
    }

    public partial class FamilyInstance : Element
    {
        public FamilyInstance(Document document) : base(document) { }
        public FamilySymbol Symbol { get; set; }
    }

    public partial class View : Element
    {
        public View(Document document) : base(document) { }
        public ViewType ViewType { get; set; }
        public bool IsTemplate { get; set; }
    }

    public partial class ViewSchedule : View { public ViewSchedule(Document document) : base(document) { ViewType = ViewType.Schedule; } }

    public partial class Category
    {
        public Category(ElementId id, string name, CategoryType categoryType = CategoryType.Model)
        {
            Id = id;
            Name = name;
            CategoryType = categoryType;
        }

        public ElementId Id { get; }
        public string Name { get; set; }
        public CategoryType CategoryType { get; }
        public Category Parent { get; set; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public bool AllowsBoundParameters { get; set; } = true;
    }

    public class CategoryNameMap : IEnumerable<Category>
    {
        private readonly Dictionary<string, Category> map = new Dictionary<string, Category>();
        public Category get_Item(string key) => map.TryGetValue(key, out var c) ? c : null;
        public void Insert(string key, Category item) => map[key] = item;

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[string key]
        {
            get => get_Item(key);
            set => Insert(key, value);
        }

        public IEnumerator<Category> GetEnumerator() => map.Values.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
