// Stand-in for the host's canvas mouse events: written for this project, not the host's code.
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.GUI
{
    /// <summary>A mouse event on a canvas, in canvas coordinates.</summary>
    public class GH_CanvasMouseEvent
    {
        internal GH_CanvasMouseEvent(MouseButtons button, PointF canvasLocation)
        {
            Button = button;
            CanvasLocation = canvasLocation;
        }

        public MouseButtons Button { get; private set; }
        public PointF CanvasLocation { get; private set; }
    }
}
