/*
 * Packs tree branches into wrapper objects, one level at a time. Each of the N passes turns every
 * branch into one DataWrapper_Goo and moves it up to its parent path. Afterwards SetName,
 * inherited from InputNameComponent, is called for each wrapper at the top level of the result.
 * The tree is output after that.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;


namespace MetaHopper
{
    public class WrapDataN : InputNameComponent
    {
        public WrapDataN()
            : base("Wrap List N Levels", "WrapN", "Wraps and Path-shifts a list by N levels", "MetaHopper", "Utility")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        public override Guid ComponentGuid => new Guid("{C3999D41-E840-43DD-A900-79446F43A992}");

        protected override Bitmap Icon => Properties.Resources.wrapN;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "The data to wrap", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Levels", "N", "How many tree levels to wrap", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "The wrapped data", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!DA.GetDataTree("Data", out GH_Structure<IGH_Goo> tree)) return;
            var N = 1;
            if (!DA.GetData("Levels", ref N)) return;

            // When N is zero or below, the loop does not run and the input tree is output
            // unchanged.
            for (var i = 0; i < N; ++i)
            {
                try
                {
                    tree = WrapAndShift(tree);
                }
                catch
                {
                    // A failed pass reports an error but keeps the tree from the pass before it,
                    // and any later passes still run on that tree.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Hmm, something didn't work. Maybe you shifted some paths out of existence?");
                }
            }

            foreach (var w in tree.AllData(true).OfType<DataWrapper_Goo>())
            {
                SetName(w.Value, DA);
            }

            DA.SetDataTree(0, tree);
        }

        private static GH_Structure<IGH_Goo> WrapAndShift(GH_Structure<IGH_Goo> data)
        {
            var output = new GH_Structure<IGH_Goo>();
            for (var i = 0; i < data.Branches.Count; ++i)
            {
                var o = new DataWrapper_Goo(data.Branches[i]);
                var path = data.Paths[i];
                // Paths of length one collapse to {0}. Example: branches {0;0} and {0;1} both map
                // to {0}, so that branch receives two wrappers, one for each original branch.
                var NewPath = path.Length > 1 ? path.CullElement() : new GH_Path(0);

                output.Append(o, NewPath);
            }

            return output;
        }
    }
}
