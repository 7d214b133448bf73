/*
 * Draws a floating parameter as a small square button with no text. The layout is anchored on the
 * pivot instead of on the base layout, and the active flag picks the button colour. Mouse handling
 * matches the text button: a left press inside the button at 50 percent zoom or more runs the
 * owner's PerformButtonAction. The hover and press flags change only how the button is drawn.
 */
using System;
using System.Linq;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Canvas;
using System.Windows.Forms;
using Grasshopper.GUI;

namespace MetaHopper
{
    public class TinyButton_Attributes : GH_FloatingParamAttributes
    {
        private bool mouseOver;
        private bool mouseDown;
        private RectangleF buttonArea;
        private SingleButtonParam ownerParam;
        /// <summary>
        /// Changes only the palette in Render, black when true and grey when false; clicks run the
        /// action either way.
        /// </summary>
        internal bool active = true;

        public TinyButton_Attributes(SingleButtonParam owner) : base(owner)
        {
            ownerParam = owner;
            mouseOver = false;
            mouseDown = false;
        }

        public override bool HasInputGrip
        {
            get
            {
                return false;
            }
        }

        public override bool HasOutputGrip
        {
            get
            {
                return false;
            }
        }

        protected override void Layout()
        {
            // Starts from a 2 by 2 box centred on the pivot's X and 9 units above it. With the
            // pivot at (100, 100), the box is (99, 90, 2, 2), the button becomes (89, 80, 22, 22)
            // and the outer bounds become (79, 70, 42, 42).
            RectangleF rect = new RectangleF(Pivot.X - 1, Pivot.Y - 10, 2, 2);

            Bounds = rect;

            // Converting to an integer rectangle before inflating keeps every edge on whole canvas
            // units.
            Bounds = GH_Convert.ToRectangle(Bounds);

            rect = Bounds;

            rect.Inflate(10, 10);

            buttonArea = rect;

            rect.Inflate(10, 10);

            Bounds = rect;
        }

        public override bool AllowMessageBalloon
        {
            get
            {
                return false;
            }
        }

        public override bool TooltipEnabled
        {
            get
            {
                return false;
            }
        }

        protected override void Render(GH_Canvas canvas, System.Drawing.Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Objects)
            {
                GH_Capsule frame = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Grey);
                frame.Render(graphics, base.Owner.Attributes.Selected, false, false);
                frame.Dispose();


                var palette = active ? GH_Palette.Black : GH_Palette.Grey;
                var buttonStyle = GH_CapsuleRenderEngine.GetImpliedStyle(palette, Selected, false, true);

                // Unlike the text button, this capsule is created without any text or text box.
                var button = GH_Capsule.CreateCapsule(buttonArea, palette, 1, 9);
                button.RenderEngine.RenderBackground(graphics, canvas.Viewport.Zoom, buttonStyle);
                // No highlight is drawn while the button is pressed, so it looks pushed in; the
                // hover overlay is blue at alpha 50.
                if (!(this.mouseDown))
                {
                    button.RenderEngine.RenderHighlight(graphics);
                }
                button.RenderEngine.RenderOutlines(graphics, canvas.Viewport.Zoom, buttonStyle);
                if (this.mouseOver)
                {
                    button.RenderEngine.RenderBackground_Alternative(graphics, Color.FromArgb(50, Color.Blue), false);
                }
                button.RenderEngine.RenderText(graphics, Color.White);
                button.Dispose();
            }
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // At less than 50 percent zoom the press goes to the base handler instead.
            if (e.Button == MouseButtons.Left && sender.Viewport.Zoom >= 0.5f && buttonArea.Contains(e.CanvasLocation))
            {
                mouseDown = true;
                ownerParam.PerformButtonAction();

                return GH_ObjectResponse.Handled;
            }
            return base.RespondToMouseDown(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Moves are not tracked while a mouse button is held, so hover is cleared here on a
            // release outside the button.
            if (!(buttonArea.Contains(e.CanvasLocation)))
            {
                mouseOver = false;
            }
            if (mouseDown)
            {
                mouseDown = false;
                sender.Invalidate();
                // Release returns mouse control to the canvas after the press; Invalidate redraws
                // the square with its highlight.
                return GH_ObjectResponse.Release;
            }
            return base.RespondToMouseUp(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            Point canvasLocation = GH_Convert.ToPoint(e.CanvasLocation);
            if (e.Button != MouseButtons.None)
            {
                return base.RespondToMouseMove(sender, e);
            }
            if (buttonArea.Contains(canvasLocation))
            {
                if (!(this.mouseOver))
                {
                    this.mouseOver = true;
                    // The canvas is redrawn only when hover changes, not on every move over the
                    // button.
                    sender.Invalidate();
                }
                return GH_ObjectResponse.Handled;
            }
            if (this.mouseOver)
            {
                this.mouseOver = false;
                sender.Invalidate();
            }
            return GH_ObjectResponse.Ignore;
        }
    }
}
