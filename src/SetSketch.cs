/*
 * Rewrites an existing canvas sketch so that its strokes follow the input curves. The sketch comes
 * either from the first input or, when that input has no wire, from objects picked with the select
 * button, which are stored as persistent data. Each solution empties the sketch's marks, turns
 * every curve into a polyline mark, and then asks the sketch to recompute its layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System.Drawing;

namespace MetaHopper
{
    public class SetSketch : MH_SelectButtonComponent
    {
        public SetSketch()
            : base("Set Sketch", "Set Sketch", "Modify the form of an existing sketch object.", "MetaHopper", "Attributes")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Sketch", "S", "The GH_Markup object(s) you want to modify. Alternately use the Select button.", GH_ParamAccess.item);
            pManager.AddCurveParameter("Sketch Shapes", "SS", "The curves you want to use to redefine the sketch object", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        public override bool isValidObject(object o)
        {
            return o is GH_Markup;
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Markup sketch = null;
            if (!DA.GetData("Sketch", ref sketch))
                return;

            List<Curve> shapes = new List<Curve>();
            DA.GetDataList("Sketch Shapes", shapes);

            GH_MarkupCollection markups = new GH_MarkupCollection();

            // Marks are cleared before any curve is read, so an empty curve list leaves the sketch
            // with no strokes.
            sketch.Marks.Clear();

            // Copies are changed, so the curves upstream stay as they are.
            foreach (Curve crv in shapes.Select(c => c.DuplicateCurve()))
            {
                // Mirroring across the world ZX plane negates Y, so (3, 5) becomes (3, -5); a
                // shape drawn with Y up then shows upright on the canvas, where Y grows downward.
                crv.Transform(Rhino.Geometry.Transform.Mirror(Plane.WorldZX));

                Polyline pl;
                // Segments may turn by at most PI/10 (18 degrees), with a tolerance of 0.5; the
                // start point is kept.
                PolylineCurve plcrv = crv.ToPolyline(0, 0, Math.PI / 10, 0.5, 0, 0.5, 0.5, 0, true);

                plcrv.TryGetPolyline(out pl);

                sketch.Marks.Add(pl);
            }

            // ExpireLayout makes the sketch recompute its bounds from the new marks before it is
            // next drawn.
            sketch.Attributes.ExpireLayout();

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.Sketch;
            }
        }

        public override void UpdateSelection()
        {
            base.UpdateSelection();

            if (Params.Input[0].SourceCount == 0)
            {
                var input = Params.Input[0] as GH_PersistentParam<IGH_Goo>;
                input.PersistentData.Clear(); //clear the persistent data

                
                // Each picked object is wrapped as generic goo, so the persistent data holds the
                // sketch objects themselves.
                input.SetPersistentData(InactiveObjects.Select(o => new GH_ObjectWrapper(o))); 
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7d26e591-de9e-4ea2-a1d4-6136f1a97118}"); }
        }
    }
}
