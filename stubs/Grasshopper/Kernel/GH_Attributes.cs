// Stand-in for the host's object attributes: written for this project, not the host's code.
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Where an object sits on the canvas, how it draws itself and how it answers the mouse.
    /// </summary>
    public abstract class GH_Attributes<T> : IGH_Attributes where T : class, IGH_DocumentObject
    {
        bool m_layoutExpired = true;

        protected GH_Attributes(T owner) { Owner = owner; }

        public T Owner { get; private set; }
        public IGH_DocumentObject DocObject { get { return Owner; } }
        public virtual PointF Pivot { get; set; }
        public RectangleF Bounds { get; set; }
        public bool Selected { get; set; }

        public virtual bool HasInputGrip { get { return true; } }
        public virtual bool HasOutputGrip { get { return true; } }
        public virtual PointF InputGrip { get { return new PointF(Bounds.Left, Bounds.Top + Bounds.Height / 2); } }
        public virtual PointF OutputGrip { get { return new PointF(Bounds.Right, Bounds.Top + Bounds.Height / 2); } }
        public virtual bool AllowMessageBalloon { get { return true; } }
        public virtual bool TooltipEnabled { get { return true; } }

        public void ExpireLayout() { m_layoutExpired = true; }

        public void PerformLayout()
        {
            Layout();
            m_layoutExpired = false;
        }

        protected virtual void Layout() { }

        public void RenderToCanvas(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (m_layoutExpired) PerformLayout();
            Render(canvas, graphics, channel);
        }

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) { return GH_ObjectResponse.Ignore; }
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) { return GH_ObjectResponse.Ignore; }
        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) { return GH_ObjectResponse.Ignore; }

        /// <summary>A rough text width, so that layouts do not depend on the fonts installed.</summary>
        internal static float TextWidth(string text) { return 6f * (text ?? "").Length + 10f; }

        /// <summary>Draws the wires that come into a param, unless its wires are hidden.</summary>
        internal static void RenderIncomingWires(IGH_Param param, Graphics graphics)
        {
            if (param.WireDisplay == GH_ParamWireDisplay.hidden) return;
            using (var pen = new Pen(param.WireDisplay == GH_ParamWireDisplay.faint ? Color.FromArgb(60, Color.Black) : Color.Black, 2f))
                foreach (var source in param.Sources)
                    graphics.DrawLine(pen, source.Attributes.OutputGrip, param.Attributes.InputGrip);
        }
    }
}
