/*
 * Revit point helpers: Flatten replaces Z with a given height, and Project moves a point along a
 * plane's normal onto that plane.
 */
using System;
using Autodesk.Revit.DB;

namespace Soap
{
    public static class XYZs
    {
        #region Public Methods
        public static XYZ Flatten(this XYZ point, double height = 0d)
        {
            return new XYZ(point.X, point.Y, height);
        }

        public static XYZ Project(this XYZ point, Plane plane)
        {
            XYZ toOrigin = plane.Origin - point;
            XYZ normal = plane.Normal;
            double normalLength = Math.Abs(normal.GetLength());
            // Scales the normal by (origin − point)·n / |n|², so a non-unit normal still lands the
            // point on the plane. For example, with point (0,0,5), origin (0,0,0) and n=(0,0,2):
            // the dot product is −10, divided by 4 gives −2.5, so the offset is (0,0,−5) and the
            // result is (0,0,0).
            XYZ offset = normal.Multiply(toOrigin.DotProduct(normal) / (normalLength * normalLength));
            return point + offset;
        }
        #endregion
    }
}
