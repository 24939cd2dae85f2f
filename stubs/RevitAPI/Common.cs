// Stands in for Revit's API (RevitAPI.dll): ids, type ids and small value types.
using System;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static ElementId InvalidElementId { get; } = new ElementId(-1L);

        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInParameter parameterId) { Value = (long)parameterId; }
        public ElementId(BuiltInCategory categoryId) { Value = (long)categoryId; }

        public long Value { get; }
        public int IntegerValue => (int)Value;

        public bool Equals(ElementId other) => other is object && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId other) => Value.CompareTo(other?.Value ?? long.MinValue);
        public override string ToString() => Value.ToString();

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this(string.Empty) { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }

        public string TypeId { get; }

        public bool Empty() => TypeId.Length == 0;
        public bool IsValidObject => true;

        /// <summary>True when both ids name the same thing, whatever their version suffix ("-2.0.0").</summary>
        public bool NameEquals(ForgeTypeId other) => other is object && Unversioned(TypeId) == Unversioned(other.TypeId);
        private static string Unversioned(string typeId) => typeId.Split('-')[0];
        public bool Equals(ForgeTypeId other) => other is object && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public class AddInId
    {
        public AddInId(Guid value) { Value = value; }
        public Guid Value { get; }
    }

    public partial class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; }
        public static Color InvalidColorValue => new Color(0, 0, 0, false);
        private Color(byte r, byte g, byte b, bool valid) : this(r, g, b) { IsValid = valid; }
    }
}
