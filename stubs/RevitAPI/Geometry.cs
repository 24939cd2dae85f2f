// Stands in for Revit's API (RevitAPI.dll): points, planes and the geometry an element gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
    }

    public class Plane
    {
        public XYZ Normal { get; }
        public XYZ Origin { get; }
    }

    public class Options
    {
        public ViewDetailLevel DetailLevel { get; set; }
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
    }

    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
    }

    public class Edge : GeometryObject { }

    public class EdgeArray : IEnumerable<Edge>
    {
        private readonly List<Edge> edges;
        public IEnumerator<Edge> GetEnumerator() => edges.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable<EdgeArray>
    {
        private readonly List<EdgeArray> loops;
        public EdgeArrayArray(IEnumerable<EdgeArray> loops) { this.loops = loops.ToList(); }
        public IEnumerator<EdgeArray> GetEnumerator() => loops.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CurveArray : IEnumerable<Curve>
    {
        private readonly List<Curve> curves;
        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Profile : GeometryObject
    {
        public CurveArray Curves { get; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        public GeometryElement SymbolGeometry { get; }
    }

    public class Face : GeometryObject
    {
        private readonly List<Face> regions = new List<Face>();
        public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;
        public EdgeArrayArray EdgeLoops { get; set; } = new EdgeArrayArray(new EdgeArray[0]);
        public IList<Face> GetRegions() => regions.ToList();
    }

    public class FaceArray : IEnumerable<Face>
    {
        private readonly List<Face> faces;
        public IEnumerator<Face> GetEnumerator() => faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Solid : GeometryObject
    {
        public FaceArray Faces { get; }
        public EdgeArray Edges { get; }
    }

    public partial class Element
    {
        /// <summary>The element's geometry, as set on it; null for elements that have none.</summary>
        public GeometryElement Geometry { get; set; }
        public GeometryElement get_Geometry(Options options) => Geometry;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public static XYZ operator -(XYZ source) => new XYZ(-source.X, -source.Y, -source.Z);
        public static XYZ operator /(XYZ source, double value) => new XYZ(source.X / value, source.Y / value, source.Z / value);
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    /// <summary>Where an element stands; moving it adds the translation to its point.</summary>
    public class Location
    {
        public XYZ Point { get; set; } = new XYZ();
        public bool Move(XYZ translation) { Point += translation; return true; }
    }
}

namespace Autodesk.Revit.DB
{
    // Named by using aliases of the add-in's files; nothing of them is called.
    public abstract class Curve : GeometryObject { }
    public class Line : Curve { }
    public class Point : GeometryObject { }
    public class Reference { }
    public class Rectangle { }
}
