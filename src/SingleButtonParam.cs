/*
 * Draws a floating parameter as a single clickable button and runs a subclass's action when the
 * button is pressed. The abstract param supplies the attributes and stays locked. The attributes
 * lay out a text button inside a grey frame, track hover and press state from mouse events, and
 * call PerformButtonAction on a left-button press. The hover and press flags change only the
 * appearance, and the move and up handlers reset them.
 */
using System;
using System.Linq;
using Grasshopper.Kernel.Parameters;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using System.Windows.Forms;

namespace MetaHopper
{
    public abstract class SingleButtonParam : Param_GenericObject, MH_Ignore
    {
        public override void CreateAttributes()
        {
            m_attributes = new SingleButtonParam_Attributes(this);
        }
        /// <summary>
        /// Runs directly inside the mouse-down handler, so the action fires on the press and not on
        /// the release.
        /// </summary>
        internal abstract void PerformButtonAction();

        /// <summary>
        /// Both the getter and the setter pin Locked to true, so the param stays disabled and takes
        /// no part in solutions, whatever value is assigned.
        /// </summary>
        public override bool Locked
        {
            get
            {
                return true;
            }
            set
            {
                base.Locked = true;
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
    }

    public class SingleButtonParam_Attributes : GH_FloatingParamAttributes
    {
        private bool mouseOver;
        private bool mouseDown;
        /// <summary>
        /// The button rectangle in canvas units; the mouse handlers hit-test against it, not
        /// against the larger outer bounds.
        /// </summary>
        private RectangleF buttonArea;
        private SingleButtonParam ownerParam;
        /// <summary>
        /// The bounds from the base layout as an integer rectangle, used to place the nickname
        /// text.
        /// </summary>
        Rectangle m_textBounds;

        public SingleButtonParam_Attributes(SingleButtonParam owner) : base(owner)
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
            base.Layout();

            // Layout grows the base bounds twice, by 10 on each side each time. A 50 by 20 base
            // box gives a 70 by 40 button and 90 by 60 outer bounds, leaving a 10-unit frame
            // around the button.
            m_textBounds = GH_Convert.ToRectangle(Bounds);

            RectangleF rect = Bounds;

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

                var buttonStyle = GH_CapsuleRenderEngine.GetImpliedStyle(GH_Palette.Black, Selected, false, true);

                var button = GH_Capsule.CreateTextCapsule(buttonArea, m_textBounds, GH_Palette.Black, ownerParam.NickName, GH_FontServer.StandardBold, 1, 9);

                button.RenderEngine.RenderBackground(graphics, canvas.Viewport.Zoom, buttonStyle);
                // The highlight is skipped while the button is pressed, so it looks pushed in; on
                // hover a blue overlay at alpha 50 of 255 is drawn over the background.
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
            // Presses at less than 50 percent zoom fall through to the base handler, so the button
            // cannot be clicked when zoomed out that far.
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
            // Hover is cleared here on a release outside the button, because moves made while a
            // mouse button is held go to the base handler and never update it.
            if (!(buttonArea.Contains(e.CanvasLocation)))
            {
                mouseOver = false;
            }
            if (mouseDown)
            {
                mouseDown = false;
                sender.Invalidate();
                // Returning Release after a press hands mouse control back to the canvas;
                // Invalidate redraws the button with its highlight back on.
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
                if (!(mouseOver))
                {
                    mouseOver = true;
                    // The canvas is invalidated only when the hover flag changes, not on every
                    // move.
                    sender.Invalidate();
                }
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
