/*
 * Flattens data wrappers out of a tree. Each pass replaces every wrapped item by its contents and
 * grafts every item, wrapped or not, onto its own sub-branch. SolveInstance reads the tree and a
 * level count. It then runs UnwrapAndGraft either N times or, when N is zero or less, until no
 * top-level DataWrapper_Goo remains in the tree. The component is hidden and marked obsolete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace MetaHopper
{
    public class UnwrapDataN_Deprecated : GH_Component
    {
        public UnwrapDataN_Deprecated()
            : base("Unwrap List N Levels", "UnwrapN", "Unwraps data wrappers N levels (or all the way if N=0)", "MetaHopper", "Utility")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        public override Guid ComponentGuid => new Guid("{530E65B2-2F54-4778-A944-439F1823953A}");

        protected override Bitmap Icon => Properties.Resources.unwrapN;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "DataWrappers to unwrap", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Levels", "N", "Number of levels to unwrap. Use special value 0 to unwrap all levels.", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "Unwrapped Data", GH_ParamAccess.tree);
        }

        public override bool Obsolete => true;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var N = 0;
            if (!DA.GetDataTree("Data", out GH_Structure<IGH_Goo> tree)) return;
            if (!DA.GetData("Levels", ref N)) return;
            // Any value of zero or below selects the unwrap-everything mode, so a negative N
            // behaves the same as 0.
            if (N <= 0)
            {
                // repeat until all wrappers are gone.
                while (tree.AllData(true).Any(d => d is DataWrapper_Goo))
                {
                    tree = UnwrapAndGraft(tree);
                }
            }
            else
            {
                // repeat N times
                for (var i = 0; i < N; i++)
                {
                    // Each pass adds one path level even when nothing is wrapped. For example, a
                    // tree with no wrappers and N=2 comes out with every path two elements longer.
                    tree = UnwrapAndGraft(tree);
                }
            }
            DA.SetDataTree(0, tree);
        }

        /// <summary>
        /// Example: branch {0;1} holding [a, W(x, y)] becomes branch {0;1;0} holding a and branch
        /// {0;1;1} holding x and y. Contents of a wrapper that are not goo are boxed by ToGooTypes.
        /// </summary>
        private GH_Structure<IGH_Goo> UnwrapAndGraft(GH_Structure<IGH_Goo> data)
        {
            var output = new GH_Structure<IGH_Goo>();

            for (var i = 0; i < data.Branches.Count; ++i)
            {
                var branch = data.Branches[i];
                var path = data.Paths[i];

                for (var j = 0; j < branch.Count; j ++)
                {
                    IGH_Goo item = branch[j];
                    var newPath = path.AppendElement(j);

                    if (!(item is DataWrapper_Goo wrapper))
                    {
                        output.Append(item, newPath);
                        continue;
                    }

                    output.AppendRange(wrapper.Value.Values.ToGooTypes(), newPath);
                }
            }

            return output;
        }
    }
}
