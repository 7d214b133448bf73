// Stand-in for the host's canvas viewport: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Grasshopper.GUI.Canvas
{
    /// <summary>
    /// The view of a canvas: control point = canvas point × zoom + pan, so
    /// canvas point = (control point − pan) / zoom.
    /// </summary>
    public class GH_Viewport
    {
        readonly Control m_control;
        float m_zoom = 1f;

        internal GH_Viewport(Control control) { m_control = control; }

        /// <summary>The scale from canvas to control (1 by default).</summary>
        public float Zoom
        {
            get { return m_zoom; }
            set { m_zoom = value; }
        }

        /// <summary>The length of the control's diagonal in pixels.</summary>
        public float Diagonal
        {
            get
            {
                var size = m_control.ClientSize;
                return (float)Math.Sqrt((double)size.Width * size.Width + (double)size.Height * size.Height);
            }
        }

        /// <summary>Where the canvas origin lies in control pixels.</summary>
        internal PointF Pan { get; set; }

        internal PointF ControlToCanvas(PointF control)
        {
            return new PointF((control.X - Pan.X) / m_zoom, (control.Y - Pan.Y) / m_zoom);
        }

        internal PointF CanvasToControl(PointF canvas)
        {
            return new PointF(canvas.X * m_zoom + Pan.X, canvas.Y * m_zoom + Pan.Y);
        }

        /// <summary>Moves the view so that a canvas point lies at the control's centre.</summary>
        internal void CenterOn(PointF canvasPoint)
        {
            var size = m_control.ClientSize;
            Pan = new PointF(size.Width / 2f - canvasPoint.X * m_zoom, size.Height / 2f - canvasPoint.Y * m_zoom);
        }

        /// <summary>Sets a graphics transform from canvas to control coordinates.</summary>
        internal void ApplyTransform(Graphics graphics)
        {
            graphics.TranslateTransform(Pan.X, Pan.Y);
            graphics.ScaleTransform(m_zoom, m_zoom);
        }
    }
}
