// Stand-in for the host's named views: written for this project, not the host's code.
using System.Drawing;

namespace Grasshopper.GUI.Canvas
{
    /// <summary>A canvas point (and zoom) to move a canvas view to.</summary>
    public class GH_NamedView
    {
        public GH_NamedView() { Zoom = 1f; }

        public PointF Point { get; set; }
        public GH_NamedViewType Type { get; set; }
        public float Zoom { get; set; }

        /// <summary>
        /// Centres the canvas view on Point; PivotOnly keeps the zoom, otherwise the view takes Zoom.
        /// The move is immediate: duration (milliseconds of animation in a real host) is ignored.
        /// </summary>
        public void SetToViewport(GH_Canvas canvas, int duration)
        {
            if (canvas == null) return;
            if (Type != GH_NamedViewType.PivotOnly) canvas.Viewport.Zoom = Zoom;
            canvas.Viewport.CenterOn(Point);
            canvas.Invalidate();
        }
    }
}
