/*
 * Takes a data tree, replaces each data wrapper in it with the items the wrapper holds, and
 * outputs the new tree. One pass grafts every item onto its own branch, so a wrapper's contents
 * end up together in that branch. A positive level count runs that many passes; zero or less
 * repeats passes until no wrapper is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Attributes;

namespace MetaHopper
{
    public class UnwrapDataN : GH_Component
    {
        public UnwrapDataN() : base("Unwrap List N Levels", "UnwrapN", "Unwraps data wrappers N levels (or all the way if N=0)", "MetaHopper", "Utility")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        public override Guid ComponentGuid
        {
            get { return new Guid("{C44A44D2-C60C-4B8F-9962-AF57573CE260}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.unwrapN;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "DataWrappers to unwrap", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Levels", "N", "Number of levels to unwrap. Use special value 0 to unwrap all levels.", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "Unwrapped Data", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int levels = 0;
            GH_Structure<IGH_Goo> data;

            if (!DA.GetDataTree("Data", out data)) return;
            if (!DA.GetData("Levels", ref levels)) return;

            // A negative count is treated like zero. AllData(true) skips nulls, so only wrappers
            // that are actually present keep the loop going.
            if (levels <= 0)
            {
                while (data.AllData(true).Any(d => d is DataWrapper_Goo)) data = UnwrapAndGraft(data);
            }
            else
            {
                // Every pass grafts even when no wrappers remain, so N = 3 on plain data still
                // adds three path levels.
                for (int i = 0; i < levels; i++) data = UnwrapAndGraft(data);
            }

            DA.SetDataTree(0, data);            
        }

        private GH_Structure<IGH_Goo> UnwrapAndGraft(GH_Structure<IGH_Goo> data)
        {
            GH_Structure<IGH_Goo> ndata = new GH_Structure<IGH_Goo>();

            // Example pass: branch {0} holding a and W(x, y) becomes {0;0} holding a and {0;1}
            // holding x and y.
            for (int i = 0; i < data.Branches.Count; i++)
            {
                var b = data.Branches[i];
                var p = data.Paths[i];

                // An empty branch is kept as an empty branch at its path with 0 appended, so
                // grafting does not drop it.
                if (b.Count == 0)
                {
                    var np = p.AppendElement(0);
                    ndata.AppendRange(new List<IGH_Goo>(), np);
                }

                for (int j = 0; j < b.Count; j++)
                {
                    var d = b[j];
                    var np = p.AppendElement(j);

                    DataWrapper_Goo w = d as DataWrapper_Goo;

                    if (w == null)
                    {
                        ndata.Append(d, np);
                        continue;

                    }

                    // The wrapper's Values are turned into goo and all land on this item's branch,
                    // one path level deeper than before.
                    ndata.AppendRange(Utility.ToGooTypes(w.Value.Values), np);
                }
            }

            return ndata;
        }

    }
}
