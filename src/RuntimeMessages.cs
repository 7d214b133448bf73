/*
 * Outputs the current error and warning messages of one active object, such as a param or a
 * component, as two text lists. Messages at other levels are not output.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using Rhino;

//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using System.Security.Cryptography;
namespace MetaHopper
{
    public class RuntimeMessages : GH_Component
    {
        public RuntimeMessages() : base("Get Runtime Messages", "Msgs", "Gets errors and warnings from selected objects", "MetaHopper", "Utility") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "The active objects (params and components) you want to retrieve messages from", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Errors", "E", "The error messages for each object", GH_ParamAccess.list);
            pManager.AddTextParameter("Warnings", "W", "The warning messages for each object", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_ActiveObject obj = null;

            // If the input cannot be read as an IGH_ActiveObject, both outputs stay empty.
            if (!DA.GetData("Objects", ref obj)) return;

            // Each call returns only the messages at the level it is given.
            IEnumerable<string> errors = obj.RuntimeMessages(GH_RuntimeMessageLevel.Error);
            IEnumerable<string> warnings = obj.RuntimeMessages(GH_RuntimeMessageLevel.Warning);

            DA.SetDataList("Errors", errors);
            DA.SetDataList("Warnings", warnings);
        }

        protected override Bitmap Icon => MetaHopper.Properties.Resources.RuntimeMessages;

        public override Guid ComponentGuid => new Guid("{485acad3-1207-42d6-87e7-76b83a424218}");
    }
}
