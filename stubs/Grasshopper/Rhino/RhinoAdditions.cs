// Stand-in additions to Rhino3dm for what the host's geometry library has and Rhino3dm lacks:
// written for this project, not the host's code.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public static class CurveExtensions
    {
        /// <summary>
        /// A polyline through the curve: a polyline curve is returned as it is; another curve is
        /// sampled ever finer until the turn between segments is at most maxAngleRadians.
        /// </summary>
        public static PolylineCurve ToPolyline(this Curve curve, int mainSegmentCount, int subSegmentCount, double maxAngleRadians,
            double maxChordLengthRatio, double maxAspectRatio, double tolerance, double minEdgeLength, double maxEdgeLength, bool keepStartPoint)
        {
            var polyline = curve as PolylineCurve;
            if (polyline != null) return polyline;
            var domain = curve.Domain;
            List<Point3d> points = null;
            for (int n = Math.Max(2, mainSegmentCount); n <= 4096; n *= 2)
            {
                points = new List<Point3d>();
                for (int i = 0; i <= n; i++) points.Add(curve.PointAt(domain.ParameterAt((double)i / n)));
                if (MaxTurn(points) <= maxAngleRadians) break;
            }
            return new PolylineCurve(points);
        }

        static double MaxTurn(List<Point3d> points)
        {
            double max = 0;
            for (int i = 1; i < points.Count - 1; i++)
            {
                var a = points[i] - points[i - 1];
                var b = points[i + 1] - points[i];
                if (a.IsTiny() || b.IsTiny()) continue;
                max = Math.Max(max, Vector3d.VectorAngle(a, b));
            }
            return max;
        }
    }
}

namespace Rhino.Graphics
{
    /// <summary>A colour with components from 0 to 1.</summary>
    public struct Color4f
    {
        public Color4f(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
        public float R { get; }
        public float G { get; }
        public float B { get; }
        public float A { get; }
    }
}
