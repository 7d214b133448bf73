/*
 * Packs tree branches into wrapper objects, one level at a time, as a hidden and obsolete
 * component. Each of the N passes wraps every branch as one DataWrapper_Goo and appends it at the
 * parent path. Unlike WrapDataN, it assigns no names to the wrappers before outputting the tree.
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
    public class WrapDataN_Deprecated : GH_Component
    {
        public WrapDataN_Deprecated()
            : base("Wrap List N Levels", "WrapN", "Wraps and Path-shifts a list by N levels", "MetaHopper", "Utility")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        public override bool Obsolete => true;

        public override Guid ComponentGuid => new Guid("{DEB89CD3-B685-45B1-BE1F-16BBFF6BA0C6}");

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

            // When N is zero or less, wrapping is skipped entirely. With N=2, branch {0;0;0}
            // becomes a wrapper at {0;0}, and that branch then becomes a wrapper at {0}.
            for (var i=0; i< N; ++i)
            {
                try
                {
                    tree = WrapAndShift(tree);
                }
                catch
                {
                    // The tree from before the failing pass is kept, and the remaining passes
                    // still run on it.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Hmm, something didn't work. Maybe you shifted some paths out of existence?");
                }
            }

            DA.SetDataTree(0, tree);
        }

        private static GH_Structure<IGH_Goo> WrapAndShift(GH_Structure<IGH_Goo> data)
        {
            var output = new GH_Structure<IGH_Goo>();
            for(var i=0; i < data.Branches.Count; ++i)
            {
                var o = new DataWrapper_Goo(data.Branches[i]);
                var path = data.Paths[i];
                // Single-element paths have nothing to cull, so they map to {0}. For example, {3}
                // and {5} both land on {0}, giving one branch that holds two wrappers.
                var NewPath = path.Length > 1? path.CullElement() : new GH_Path(0);

                output.Append(o, NewPath);
            }

            return output;
        }
    }
}
