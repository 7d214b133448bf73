/*
 * Packs a whole input list into one DataWrapper and outputs it as a single DataWrapper_Goo item,
 * which is the form UnwrapList reads back into a list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace MetaHopper
{
    public class WrapList_Deprecated : GH_Component
    {
        public WrapList_Deprecated() : base("Wrap List", "Wrap", "Converts a list of data into a single object", "MetaHopper", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "Data to wrap", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Wrapped Data", "W", "The list converted to an object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var input = new List<Object>();
            // When the list cannot be read, no wrapper is produced and the output stays unset.
            if (DA.GetDataList("Data", input))
            {
                // The list is read as plain objects, so items of mixed types go into the same
                // wrapper.
                var wrapper = new DataWrapper(input);
                DA.SetData("Wrapped Data", new DataWrapper_Goo(wrapper));
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        override protected Bitmap Icon => Properties.Resources.Wrap;

        public override Guid ComponentGuid => new Guid("{2f8e9d7c-7529-401a-8c77-3cfea6f10cb8}");
    }
}
