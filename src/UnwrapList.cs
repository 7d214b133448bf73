/*
 * Turns one wrapped value back into a list. SolveInstance reads a single item as a plain object
 * and looks for a DataWrapper, carried either inside a GH_ObjectWrapper or as DataWrapper_Goo, and
 * outputs its Values. Anything else passes through as a one-element list, so input that is not
 * wrapped still reaches the output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace MetaHopper
{
    public class UnwrapList : GH_Component
    {
        public UnwrapList() : base("Unwrap List", "Unwrap", "Converts a data wrapper into a list", "MetaHopper", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Wrapped Data", "WD", "Wrapper to Unwrap", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Unwrapped Data", "D", "The wrapper converted to a list", GH_ParamAccess.list);
        }

        /// <summary>
        /// The solve loop here uses the "object" type, allowing this same
        /// solve instance to be used for deprecated and String Utility ObjectWrappers,
        /// and, most importantly, a new DataWrapper
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object data = null;
            DataWrapper wrapper = null;
            if (DA.GetData("Wrapped Data", ref data))
            {
                // This case is checked before the DataWrapper_Goo case. A GH_ObjectWrapper whose
                // Value is not a DataWrapper falls through to the final branch and is output
                // unchanged.
                if (data is GH_ObjectWrapper && (data as GH_ObjectWrapper).Value is DataWrapper)
                {
                    wrapper = (data as GH_ObjectWrapper).Value as DataWrapper;
                    DA.SetDataList("Unwrapped Data", wrapper.Values);
                }
                else if (data is DataWrapper_Goo)
                {
                    wrapper = (data as DataWrapper_Goo).Value;
                    DA.SetDataList("Unwrapped Data", wrapper.Values);
                }
                else
                {
                    // Plain data is put into a single-item list so that the list output still
                    // receives it. When no input is read at all, no output is set.
                    DA.SetDataList("Unwrapped Data", new List<Object>() { data });
                }
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon => Properties.Resources.Unwrap;

        public override Guid ComponentGuid => new Guid("{91D37FB5-4095-4FE2-9592-4A5D8293F1E8}");
    }
}
