// Stands in for Revit's API (RevitAPI.dll): family parameters and types, parameter bindings and the shared parameter file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyParameter
    {
        public FamilyParameter(Definition definition, StorageType storageType, bool isInstance, Guid? guid = null)
        {
            Definition = definition;
            StorageType = storageType;
            IsInstance = isInstance;
            IsShared = guid.HasValue;
            GUID = guid ?? Guid.Empty;
            Id = (definition as InternalDefinition)?.Id ?? ElementId.InvalidElementId;
        }

        public Definition Definition { get; internal set; }
        public StorageType StorageType { get; }
        public ElementId Id { get; }
        public bool IsInstance { get; internal set; }
        public bool IsShared { get; internal set; }
        public Guid GUID { get; internal set; }
        public bool IsReadOnly { get; set; }
        public bool IsReporting { get; set; }
        public string Formula { get; internal set; }
        public bool IsDeterminedByFormula => !string.IsNullOrEmpty(Formula);
        internal readonly List<Parameter> associated = new List<Parameter>();
        public ParameterSet AssociatedParameters => new ParameterSet(associated);
    }

    public class FamilyType
    {
        internal readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();

        public FamilyType(string name) { Name = name; }

        public string Name { get; internal set; }
        public string AsString(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) ? v as string : null;
        public int? AsInteger(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) && v is int i ? i : (int?)null;
        public double? AsDouble(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) && v is double d ? d : (double?)null;
        public ElementId AsElementId(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) ? v as ElementId : null;
    }

    public class FamilyTypeSet : IEnumerable<FamilyType>
    {
        private readonly List<FamilyType> types;
        internal FamilyTypeSet(IEnumerable<FamilyType> types) { this.types = types.ToList(); }
        public int Size => types.Count;
        public IEnumerator<FamilyType> GetEnumerator() => types.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FamilyParameterSet : IEnumerable<FamilyParameter>
    {
        private readonly List<FamilyParameter> parameters;
        internal FamilyParameterSet(IEnumerable<FamilyParameter> parameters) { this.parameters = parameters.ToList(); }
        public FamilyParameterSetIterator ForwardIterator() => new FamilyParameterSetIterator(parameters);
        public IEnumerator<FamilyParameter> GetEnumerator() => parameters.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FamilyParameterSetIterator
    {
        private readonly List<FamilyParameter> items;
        private int index = -1;
        internal FamilyParameterSetIterator(List<FamilyParameter> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
    }

    /// <summary>The parameters and types of a family document; values are kept per type.</summary>
    public class FamilyManager
    {
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        private readonly List<FamilyType> types = new List<FamilyType>();

        public FamilyType CurrentType { get; set; }
        public FamilyTypeSet Types => new FamilyTypeSet(types);
        public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);
        public IList<FamilyParameter> GetParameters() => parameters.ToList();
        public FamilyParameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition == definition);

        public FamilyType NewType(string typeName)
        {
            var type = new FamilyType(typeName);
            types.Add(type);
            return CurrentType = type;
        }

        public void DeleteCurrentType()
        {
            types.Remove(CurrentType);
            CurrentType = types.FirstOrDefault();
        }

        private StorageType StorageFor(Definition definition)
        {
            var id = definition.GetDataType();
            if (id.NameEquals(SpecTypeId.String.Text)) return StorageType.String;
            if (id.NameEquals(SpecTypeId.Boolean.YesNo) || id.NameEquals(SpecTypeId.Int.Integer)) return StorageType.Integer;
            if (id.TypeId.StartsWith("autodesk.revit.category.family")) return StorageType.ElementId;
            return StorageType.Double;
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
        {
            var parameter = new FamilyParameter(familyDefinition, StorageFor(familyDefinition), isInstance, familyDefinition.GUID);
            familyDefinition.GroupTypeId = groupTypeId;
            parameters.Add(parameter);
            return parameter;
        }

        public FamilyParameter ReplaceParameter(FamilyParameter currentParameter, ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
        {
            currentParameter.Definition = familyDefinition;
            currentParameter.IsShared = true;
            currentParameter.GUID = familyDefinition.GUID;
            currentParameter.IsInstance = isInstance;
            familyDefinition.GroupTypeId = groupTypeId;
            return currentParameter;
        }

        /// <summary>Turns a shared family parameter into a family parameter of the given name.</summary>
        public FamilyParameter ReplaceParameter(FamilyParameter currentParameter, string parameterName, ForgeTypeId groupTypeId, bool isInstance)
        {
            currentParameter.Definition = new InternalDefinition(parameterName, currentParameter.Definition.GetDataType()) { GroupTypeId = groupTypeId };
            currentParameter.IsShared = false;
            currentParameter.GUID = Guid.Empty;
            currentParameter.IsInstance = isInstance;
            return currentParameter;
        }

        public void RenameParameter(FamilyParameter familyParameter, string name) => familyParameter.Definition.Name = name;
        public void SetFormula(FamilyParameter familyParameter, string formula) => familyParameter.Formula = formula;

        public void Set(FamilyParameter familyParameter, double value) => Store(familyParameter, value);
        public void Set(FamilyParameter familyParameter, int value) => Store(familyParameter, value);
        public void Set(FamilyParameter familyParameter, string value) => Store(familyParameter, value);
        public void Set(FamilyParameter familyParameter, ElementId value) => Store(familyParameter, value);

        private void Store(FamilyParameter familyParameter, object value)
        {
            if (CurrentType != null) CurrentType.values[familyParameter] = value;
        }

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            foreach (var p in parameters) p.associated.Remove(elementParameter);
            familyParameter?.associated.Add(elementParameter);
        }

        public FamilyParameter GetAssociatedFamilyParameter(Parameter elementParameter) => parameters.FirstOrDefault(p => p.associated.Contains(elementParameter));
    }

    public static class FamilyUtils
    {
        public static ICollection<ElementId> GetProfileSymbols(Document document, ProfileFamilyUsage profileFamilyUsage, bool oneCurveLoopOnly) =>
            new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_ProfileFamilies).WhereElementIsElementType().Select(e => e.Id).ToList();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding { public InstanceBinding(CategorySet categories) : base(categories) { } }
    public class TypeBinding : ElementBinding { public TypeBinding(CategorySet categories) : base(categories) { } }

    /// <summary>The document's project parameters: which definition is bound to which categories.</summary>
    public class BindingMap
    {
        private readonly List<KeyValuePair<Definition, Binding>> map = new List<KeyValuePair<Definition, Binding>>();
        public bool Contains(Definition key) => map.Any(p => p.Key == key);
        public Binding get_Item(Definition key) => map.FirstOrDefault(p => p.Key == key).Value;

        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Binding this[Definition key] => get_Item(key);
        public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            if (Contains(key)) return false;
            map.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }

        public bool ReInsert(Definition key, Binding item) => ReInsert(key, item, key.GetGroupTypeId());
        public bool ReInsert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            map.RemoveAll(p => p.Key == key);
            map.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(map.ToList());
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> items;
        private int index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { this.items = items; }

        public Definition Key => items[index].Key;
        public object Current => items[index].Value;
        public bool MoveNext() => ++index < items.Count;
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name { get; set; }
        public ForgeTypeId DataType { get; set; }
        public Guid? GUID { get; set; }
        public string Description { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionGroup owner;
        private readonly List<Definition> definitions = new List<Definition>();

        internal Definitions(DefinitionGroup owner) { this.owner = owner; }

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            var definition = new ExternalDefinition(options.Name, options.DataType, options.GUID ?? Guid.NewGuid())
            {
                Description = options.Description,
                Visible = options.Visible,
                UserModifiable = options.UserModifiable,
                OwnerGroup = owner,
            };
            definitions.Add(definition);
            return definition;
        }

        public IEnumerator<Definition> GetEnumerator() => definitions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name) { Name = name; Definitions = new Definitions(this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

        public DefinitionGroup Create(string name)
        {
            var group = new DefinitionGroup(name);
            groups.Add(group);
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A shared parameter file, kept in memory by its file name.</summary>
    public class DefinitionFile
    {
        public DefinitionFile(string filename) { Filename = filename; }
        public string Filename { get; }
        public DefinitionGroups Groups { get; } = new DefinitionGroups();
    }
}
