/*
 * Sets a scribble's text, font size and font family, then resizes its frame to fit the new text.
 * SolveInstance applies the inputs, rebuilds the font, calls RecomputeLayout to move the corners
 * and expires the attributes' layout. UpdateSelection fills the unwired Scribble input from the
 * base class's InactiveObjects, and isValidObject accepts only GH_Scribble instances.
 */
using System;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI;
using Grasshopper.Utility;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Parameters;

namespace MetaHopper
{
    public class SetScribble : MH_SelectButtonComponent
    {

        public SetScribble() : base("Set Scribble Properties", "SetScribble", "Set the text, size, and font of a Scribble.", "MetaHopper", "Attributes") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Scribble", "S", "The Scribble to modify", GH_ParamAccess.item);

            pManager.AddTextParameter("Scribble Text", "T", "The text content of the scribble", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddIntegerParameter("Scribble Size", "S", "The size of the scribble", GH_ParamAccess.item);
            pManager[2].Optional = true;


            pManager.AddTextParameter("Scribble Font", "F", "The font for the scribble text", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Scribble scribble = null;
            string text = "";
            int textSize = -1;
            string fontName = "";

            if (!DA.GetData("Scribble", ref scribble)) return;


            if (DA.GetData("Scribble Text", ref text))
            {
                scribble.Text = text;
            }

            // A missing size or font falls back to the current font's value. The size is
            // truncated, so a 14.5 point font becomes 14 even when no size is given.
            if (!DA.GetData("Scribble Size", ref textSize))
            {
                textSize = (int)scribble.Font.Size;
            }



            if (!DA.GetData("Scribble Font", ref fontName))
            {
                fontName = scribble.Font.FontFamily.Name;
            }




            // The font is always rebuilt here, so any bold or italic style is reset to Regular.
            scribble.Font = GH_FontServer.NewFont(fontName, textSize, System.Drawing.FontStyle.Regular);

            // This must run after the text and font change, because it measures s.Text in s.Font.
            RecomputeLayout(scribble);

            scribble.Attributes.ExpireLayout();
        }

        public override void UpdateSelection()
        {
            base.UpdateSelection();

            if (Params.Input[0].SourceCount == 0)
            {
                var input = Params.Input[0] as GH_PersistentParam<IGH_Goo>;
                input.PersistentData.Clear();
                input.SetPersistentData(InactiveObjects.Select(o => new GH_ObjectWrapper(o)));
            }
        }

        /// <summary>
        /// Measures the text outline at the font's point size and resizes the frame to its bounding
        /// box. The A-to-B and A-to-D directions are kept and scaled to the box's width and height.
        /// Corner 0 stays in place and corners 1 to 3 are rewritten from it. Example: with
        /// Corners[0] at (0,0), B along +X from A, D along +Y from A and bounds of 40 by 12, the
        /// corners become (40,0), (40,12) and (0,12).
        /// </summary>
        internal static void RecomputeLayout(GH_Scribble s)
        {
            using (var path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddString(
                    s.Text, s.Font.FontFamily, (int)s.Font.Style, s.Font.SizeInPoints,
                    new System.Drawing.PointF(), new StringFormat());
                var textBounds = path.GetBounds();

                var size = textBounds.Size;

                var w = new Vector3d(s.B.X - s.A.X, s.B.Y - s.A.Y, 0);
                var h = new Vector3d(s.D.X - s.A.X, s.D.Y - s.A.Y, 0);
                
                // Unitize keeps only the direction, so the old edge lengths have no effect on the
                // new size.
                w.Unitize();
                h.Unitize();

                w *= size.Width;
                h *= size.Height;

                s.Corners[1].X = Convert.ToSingle(s.Corners[0].X + w.X);
                s.Corners[1].Y = Convert.ToSingle(s.Corners[0].Y + w.Y);

                s.Corners[3].X = Convert.ToSingle(s.Corners[0].X + h.X);
                s.Corners[3].Y = Convert.ToSingle(s.Corners[0].Y + h.Y);

                s.Corners[2].X = Convert.ToSingle(s.Corners[0].X + h.X + w.X);
                s.Corners[2].Y = Convert.ToSingle(s.Corners[0].Y + h.Y + w.Y);
            }
        }
        public override bool isValidObject(object o)
        {
            return o is GH_Scribble;
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Scribble;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{7D2131A5-F711-43B4-AFAC-1547CA6CE166}");
            }
        }
    }
}
