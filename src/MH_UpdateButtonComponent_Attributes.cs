/*
 * Extends the standard component attributes with a 20-unit Update strip drawn below the component
 * body. Layout grows Bounds to take in the strip, and Render draws it on the Objects channel. The
 * mouse handlers set the two state flags that Render reads to show hover and press. A left press
 * on the strip at zoom 0.5 or more expires the owner's solution and captures the mouse, and the
 * next mouse-up releases it and clears the pressed look.
 */
using System.Drawing;
using System.Windows.Forms;

using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace MetaHopper
{
    /// <summary>
    /// Draws an Update strip under the component body; a left click on it re-solves the component.
    /// </summary>
    class MH_UpdateButtonComponent_Attributes : GH_ComponentAttributes
    {
        /// <summary>
        /// True while the pointer is over the strip with no button held; Render then lays a
        /// translucent blue tint over the strip.
        /// </summary>
        bool mouseOver;
        /// <summary>
        /// True from a press on the strip until the next mouse-up; while it is set, Render skips
        /// the highlight, so the button looks pressed.
        /// </summary>
        bool mouseDown;
        RectangleF buttonArea;
        RectangleF textArea;

        public MH_UpdateButtonComponent_Attributes(MH_UpdateButtonComponent owner) : base(owner)
        {
            mouseOver = false;
            mouseDown = false;
        }

        protected override void Layout()
        {
            Bounds = RectangleF.Empty;
            base.Layout();

            // The same full-width strip, 20 units tall, as the Select button.
            buttonArea = new RectangleF(Bounds.Left, Bounds.Bottom, Bounds.Width, 20);
            // The text gets the whole strip, so the label is placed within the full width.
            textArea = buttonArea;

            // The strip starts at the body's bottom edge, so it becomes part of the component's
            // bounds. For example, a 100 by 60 body at (0,0) gives a strip at (0,60,100,20) and
            // bounds of (0,0,100,80).
            Bounds = RectangleF.Union(Bounds, buttonArea);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            if (channel == GH_CanvasChannel.Objects)
            {
                // Takes its style from the Black palette with the owner's selected and locked
                // state, so the strip's look follows the component's state.
                GH_PaletteStyle stateStyle = GH_CapsuleRenderEngine.GetImpliedStyle(GH_Palette.Black, Selected, Owner.Locked, true);

                GH_Capsule updateButton = GH_Capsule.CreateTextCapsule(buttonArea, textArea, GH_Palette.Black, "Update", GH_FontServer.Small, 1, 9);
                updateButton.RenderEngine.RenderBackground(graphics, canvas.Viewport.Zoom, stateStyle);
                if (!mouseDown)
                {
                    updateButton.RenderEngine.RenderHighlight(graphics);
                }
                updateButton.RenderEngine.RenderOutlines(graphics, canvas.Viewport.Zoom, stateStyle);
                if (mouseOver)
                {
                    // A blue overlay with alpha 50 marks the hover state.
                    updateButton.RenderEngine.RenderBackground_Alternative(graphics, Color.FromArgb(50, Color.Blue), false);
                }
                updateButton.RenderEngine.RenderText(graphics, Color.White);
                // The capsule is built anew on every render and disposed here.
                updateButton.Dispose();
            }
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Only a left click inside the strip at zoom 0.5 or more updates.
            if (e.Button == MouseButtons.Left && sender.Viewport.Zoom >= 0.5f && buttonArea.Contains(e.CanvasLocation))
            {
                mouseDown = true;
                // Capture routes the matching mouse-up back to these attributes, so mouseDown gets
                // cleared.
                Owner.ExpireSolution(true);
                return GH_ObjectResponse.Capture;
            }
            // A right click, a press while zoomed out, or a press off the strip gets the base
            // component's behaviour.
            return base.RespondToMouseDown(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // A release away from the strip also drops the hover state.
            if (!buttonArea.Contains(e.CanvasLocation))
            {
                mouseOver = false;
            }
            // Only a press that began on the strip is released here; Invalidate repaints the
            // canvas so the highlight returns.
            if (mouseDown)
            {
                mouseDown = false;
                sender.Invalidate();
                return GH_ObjectResponse.Release;
            }
            return base.RespondToMouseUp(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            Point point = GH_Convert.ToPoint(e.CanvasLocation);
            // While a button is held, as in a drag, the base handles the move and the hover state
            // is left unchanged.
            if (e.Button != MouseButtons.None)
            {
                return base.RespondToMouseMove(sender, e);
            }
            // Hover is tested against the location rounded to an integer point, while a press
            // tests the exact canvas location.
            if (buttonArea.Contains(point))
            {
                if (!mouseOver)
                {
                    mouseOver = true;
                    sender.Invalidate();
                }
                // Repaints only when the hover state changes.
                return GH_ObjectResponse.Handled;
            }
            if (mouseOver)
            {
                mouseOver = false;
                sender.Invalidate();
            }
            return GH_ObjectResponse.Ignore;
        }
    }
}
