/*
 * Draws a component with an extra Select strip under its normal body and handles clicks on that
 * strip. Layout appends the strip, and Render paints it. While the pointer hovers over the strip,
 * Render also outlines every object in the owner's ActiveObjects and InactiveObjects. A left click
 * records undo, calls UpdateSelection and re-solves the owner; a right click only calls
 * SelectSelected. The mouseDown and mouseOver flags carry state between mouse events and drawing,
 * and each change to them triggers a canvas redraw.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Undo.Actions;

using Rhino;
using Rhino.Geometry;
namespace MetaHopper
{
    /// <summary>
    /// Provides a visible but ignorable button that triggers a solution when clicked.
    /// </summary>
    class MH_ButtonObject_Attributes : GH_ComponentAttributes
    {
        /// <summary>
        /// True while the pointer is over the strip with no button held; it switches on the hover
        /// tint and the object outlines.
        /// </summary>
        bool mouseOver;
        /// <summary>
        /// Set when a click on the strip is captured and cleared on the next mouse-up; while it is
        /// set, the capsule highlight is skipped so the button looks pressed.
        /// </summary>
        bool mouseDown;
        System.Drawing.RectangleF buttonArea;
        System.Drawing.RectangleF textArea;
        public MH_ButtonObject_Attributes(MH_SelectButtonComponent owner) : base(owner)
        {
            mouseOver = false;
            mouseDown = false;
        }

        protected override void Layout()
        {
            Bounds = RectangleF.Empty;
            base.Layout();

            // A 20-unit strip, as wide as the component, hung from its bottom edge. For example,
            // bounds (0, 0, 100, 60) give a strip (0, 60, 100, 20) and combined bounds (0, 0, 100,
            // 80).
            buttonArea = new RectangleF(Bounds.Left, Bounds.Bottom, Bounds.Width, 20);
            textArea = buttonArea;

            Bounds = RectangleF.Union(Bounds, buttonArea);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            if (channel == GH_CanvasChannel.Objects)
            {
                GH_PaletteStyle stateStyle = GH_CapsuleRenderEngine.GetImpliedStyle(GH_Palette.Black, Selected, Owner.Locked, true);

                GH_Capsule selectButton = GH_Capsule.CreateTextCapsule(buttonArea, textArea, GH_Palette.Black, "Select", GH_FontServer.Small, 1, 9);
                selectButton.RenderEngine.RenderBackground(graphics, canvas.Viewport.Zoom, stateStyle);
                if (!mouseDown)
                {
                    selectButton.RenderEngine.RenderHighlight(graphics);
                }
                selectButton.RenderEngine.RenderOutlines(graphics, canvas.Viewport.Zoom, stateStyle);

                if (mouseOver)
                {
                    selectButton.RenderEngine.RenderBackground_Alternative(graphics, Color.FromArgb(50, Color.Blue), false);
                    MH_SelectButtonComponent owner = Owner as MH_SelectButtonComponent;
                    Pen pen = new Pen(Color.Blue, 4);
                    // Union drops objects that appear in both sets, and each outline is inflated
                    // by 4 units on every side so it sits clear of the object's own border.
                    foreach(IGH_DocumentObject iao in owner.ActiveObjects.Union(owner.InactiveObjects))
                    {
                        RectangleF rect = iao.Attributes.Bounds;
                        rect.Inflate(4, 4);
                        graphics.DrawRectangle(pen, GH_Convert.ToRectangle(rect));
                    }
                    pen.Dispose();
                }

                selectButton.RenderEngine.RenderText(graphics, Color.White);
                selectButton.Dispose();
            }
        }

        public override Grasshopper.GUI.Canvas.GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {

            // Both clicks need a zoom of at least 0.5 and a point inside the strip; a right click
            // selects without an undo record or a new solution.
            if(e.Button == MouseButtons.Right && sender.Viewport.Zoom >= 0.5f && buttonArea.Contains(e.CanvasLocation))
            {
                mouseDown = true;
                (Owner as MH_SelectButtonComponent).SelectSelected();
                return GH_ObjectResponse.Capture;
            }

            if(e.Button == MouseButtons.Left && sender.Viewport.Zoom >= 0.5f && buttonArea.Contains(e.CanvasLocation))
            {
                mouseDown = true;
                // Undo is recorded before UpdateSelection so that undoing restores the owner's
                // earlier state.
                Owner.RecordUndoEvent("Update Selection", new GH_GenericObjectAction(Owner));
                (Owner as MH_SelectButtonComponent).UpdateSelection();

                Owner.ExpireSolution(true);
                return GH_ObjectResponse.Capture;
            }
            return base.RespondToMouseDown(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (!buttonArea.Contains(e.CanvasLocation))
            {
                mouseOver = false;
            }


            // Releases only the capture taken on mouse-down, and redraws so the highlight returns.
            if(mouseDown)
            {
                mouseDown = false;
                sender.Invalidate();
                return GH_ObjectResponse.Release;
            }

            return base.RespondToMouseUp(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            System.Drawing.Point point = GH_Convert.ToPoint(e.CanvasLocation);

            // While any button is held, hover is not tracked and the event goes to the base
            // attributes.
            if (e.Button != MouseButtons.None)
            {
                return base.RespondToMouseMove(sender, e);
            }
            else
            {
                if (buttonArea.Contains(point))
                {
                    if (!mouseOver)
                    {
                        mouseOver = true;
                        sender.Invalidate();
                    }
                    return GH_ObjectResponse.Handled;
                }
                else
                {
                    if (mouseOver)
                    {
                        this.mouseOver = false;
                        sender.Invalidate();
                    }
                    // Returning Ignore outside the strip lets the rest of the component and the
                    // canvas handle the move.
                    return GH_ObjectResponse.Ignore;
                }
            }
            
        }
    }
}
