// Stand-in for the host's conversions: written for this project, not the host's code.
using System;
using System.Drawing;

namespace Grasshopper.Kernel
{
    public static class GH_Convert
    {
        /// <summary>
        /// The smallest integer rectangle that holds the given one (edges rounded outwards; an edge
        /// within 0.0001 of an integer counts as on it).
        /// </summary>
        public static Rectangle ToRectangle(RectangleF rectangle)
        {
            const double tolerance = 1e-4;
            int left = (int)Math.Floor(rectangle.Left + tolerance);
            int top = (int)Math.Floor(rectangle.Top + tolerance);
            int right = (int)Math.Ceiling(rectangle.Right - tolerance);
            int bottom = (int)Math.Ceiling(rectangle.Bottom - tolerance);
            return Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
        }

        /// <summary>The nearest integer point (halves round away from zero).</summary>
        public static Point ToPoint(PointF point)
        {
            return new Point((int)Math.Round(point.X, MidpointRounding.AwayFromZero), (int)Math.Round(point.Y, MidpointRounding.AwayFromZero));
        }
    }
}
