// Stands in for Revit's API (RevitAPI.dll): parameters, which hold a value of their storage type, and their definitions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Definition
    {
        protected Definition(string name, ForgeTypeId dataType)
        {
            Name = name;
            DataType = dataType ?? new ForgeTypeId();
        }

        public string Name { get; set; }
        internal ForgeTypeId DataType { get; }
        public ForgeTypeId GroupTypeId { get; set; } = new ForgeTypeId();

        public ForgeTypeId GetDataType() => DataType;
        public ForgeTypeId GetGroupTypeId() => GroupTypeId;
    }

    public class InternalDefinition : Definition
    {
        public InternalDefinition(string name, ForgeTypeId dataType, BuiltInParameter builtInParameter = BuiltInParameter.INVALID) : base(name, dataType)
        {
            BuiltInParameter = builtInParameter;
            Id = new ElementId(builtInParameter);
        }

        public BuiltInParameter BuiltInParameter { get; }
        public bool Visible { get; set; } = true;
        public bool VariesAcrossGroups { get; private set; }
        public ElementId SetAllowVaryBetweenGroups(Document document, bool allowVaryBetweenGroups) { VariesAcrossGroups = allowVaryBetweenGroups; return ElementId.InvalidElementId; }
        public void SetGroupTypeId(ForgeTypeId groupTypeId) => GroupTypeId = groupTypeId;
        public ElementId Id { get; set; }
    }

    public class ExternalDefinition : Definition
    {
        public ExternalDefinition(string name, ForgeTypeId dataType, Guid guid) : base(name, dataType) { GUID = guid; }

        public Guid GUID { get; }
        public string Description { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public DefinitionGroup OwnerGroup { get; internal set; }
    }

    public partial class Parameter
    {
        private object value;

        public Parameter(Element element, Definition definition, StorageType storageType, Guid? guid = null)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
            IsShared = guid.HasValue;
            GUID = guid ?? Guid.Empty;
            element?.parameters.Add(this);
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsShared { get; }
        public Guid GUID { get; }
        public bool IsReadOnly { get; set; }
        public bool UserModifiable { get; set; } = true;
        public bool HasValue => value != null;
        public ElementId Id => (Definition as InternalDefinition)?.Id ?? ElementId.InvalidElementId;

        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public int AsInteger() => StorageType == StorageType.Integer && value != null ? (int)value : 0;
        public double AsDouble() => StorageType == StorageType.Double && value != null ? (double)value : 0d;
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)value ?? ElementId.InvalidElementId : ElementId.InvalidElementId;
        public string AsValueString() => value is ElementId id ? Element?.Document?.GetElement(id)?.Name : value?.ToString();

        public bool Set(string value) => Store(StorageType.String, value);
        public bool Set(int value) => Store(StorageType.Integer, value);
        public bool Set(double value) => Store(StorageType.Double, value);
        public bool Set(ElementId value) => Store(StorageType.ElementId, value);
        public bool CanBeAssociatedWithGlobalParameters() => !IsReadOnly && StorageType != StorageType.String;

        /// <summary>Sets the value from its display text: a number for numeric storage, the text itself for text.</summary>
        public bool SetValueString(string valueString)
        {
            switch (StorageType)
            {
                case StorageType.String: return Set(valueString);
                case StorageType.Integer: return int.TryParse(valueString, out var i) && Set(i);
                case StorageType.Double: return double.TryParse(valueString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) && Set(d);
                default: return false;
            }
        }

        internal void CopyTo(Element element) => new Parameter(element, Definition, StorageType, IsShared ? GUID : (Guid?)null) { value = value, IsReadOnly = IsReadOnly, UserModifiable = UserModifiable };

        private bool Store(StorageType type, object newValue)
        {
            if (type != StorageType || IsReadOnly) return false;
            value = newValue;
            Element?.Document?.Modify(Element, Id);
            return true;
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> items) { this.items = items.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ParameterMap : IEnumerable<Parameter>
    {
        private readonly List<Parameter> items;
        internal ParameterMap(IEnumerable<Parameter> items) { this.items = items.ToList(); }
        public int Size => items.Count;
        public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Element
    {
        public ParameterSet Parameters => new ParameterSet(parameters);
        public ParameterMap ParametersMap => new ParameterMap(parameters);

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameters.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);
        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);
        public Parameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition == definition);
        /// <summary>The first parameter with the given name.</summary>
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition?.Name == name);
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition?.Name == name).ToList();
        public IList<Parameter> GetOrderedParameters() => parameters.ToList();
    }
}
