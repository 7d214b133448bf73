/*
 * Selects a canvas object that is passed in as data by setting the Selected flag on its attributes
 * during each solve.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;

namespace MetaHopper
{
    public class SelectObject : GH_Component
    {      
        public SelectObject() : base("Select GH Object", "Select", "Select objects on the Grasshopper Canvas", "MetaHopper", "Utility") { }
        
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{273A04D4-A679-4601-AE6E-89289CC5C2D7}");
            }
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.SelectObject;
            }
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "The object to select", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_DocumentObject obj = null;
            // An unwired or empty input leaves the canvas untouched.
            if (!DA.GetData("Object", ref obj)) return;

            // This only turns selection on. The selection state of every other object is left as
            // it is, and nothing here deselects this one later.
            obj.Attributes.Selected = true;
        }
        
    }
}
