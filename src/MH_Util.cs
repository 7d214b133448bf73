/*
 * Helper and extension methods that turn canvas coordinates into Rhino geometry, find connected
 * objects, pan the canvas to an object and convert colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper;

namespace MetaHopper
{
    public static class MH_Util
    {
        internal static GH_Rectangle BoundsToRect(this RectangleF bounds)
        {
            // Canvas y grows downward, so y is negated and the height made negative. Bounds (10,
            // 20, 30, 40) give a rectangle starting at (10, -20), 30 wide, reaching down to y -60.
            return new GH_Rectangle(new Rhino.Geometry.Rectangle3d(new Plane(new Point3d(bounds.Left, -bounds.Top, 0), Vector3d.ZAxis), bounds.Width, -bounds.Height));          
        }

        internal static Point3d PointFToPoint3d(this PointF pointf)
        {
            return new Point3d(pointf.X, -pointf.Y, 0);
        }

        internal static Plane planeFromCorners(PointF[] corners)
        {
            // Needs at least four corners: corners[3] is the origin, the x axis points toward
            // corners[2], and the plane passes through corners[0].
            return new Plane(PointFToPoint3d(corners[3]), PointFToPoint3d(corners[2]), PointFToPoint3d(corners[0]));
        }

        internal static T GetConnected<T>(int iteration, IGH_Param p)
        {
            GH_Document doc = Instances.ActiveCanvas.Document;
            T connectedComponent = default(T);
            List<T> connectedComponents =
            doc.ActiveObjects().Where(ao => p.DependsOn(ao) && ao is T).Cast<T>().ToList();
            if (connectedComponents.Count > iteration)
            {
                connectedComponent = connectedComponents[iteration];
            }
            return connectedComponent;
        }

        internal static void JumpToTarget(IGH_DocumentObject target)
        {
            GH_Canvas canvas = Instances.ActiveCanvas;
            Interval range = new Interval(0, 500);
            // ParameterAt scales 0..500 by 300 / (4 × diagonal). A diagonal of 1000 gives 37.5,
            // which the clamps raise to 150; the result always stays between 150 and 2000.
            double duration = range.ParameterAt(300.0 / (4f * canvas.Viewport.Diagonal));
            duration = Math.Max(duration, 150.0);
            duration = Math.Min(duration, 2000.0);
            GH_NamedView view = new GH_NamedView();
            view.Point = target.Attributes.Pivot;
            view.Type = GH_NamedViewType.PivotOnly;
            view.Zoom = canvas.Viewport.Zoom;
            view.SetToViewport(canvas, Convert.ToInt32(duration));
        }

        /// <summary>
        /// Converts system.Drawing.Color to system.windows.media.color
        /// </summary>
        internal static System.Windows.Media.Color ToMediaColor(System.Drawing.Color col)
        {
            return System.Windows.Media.Color.FromArgb(col.A, col.R, col.G, col.B);
        }
    }
}
