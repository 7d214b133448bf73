using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper;

namespace MetaHopper
{
    /// <summary>
    /// Collects every active object in the document whose runtime type equals that of any object
    /// wired upstream of this one.
    /// </summary>
    public class GetObjectsOfSameType : GH_Component, MH_Ignore
    {
        /// <summary>
        /// Initializes a new instance of the GetObjectsOfSameType class.
        /// </summary>
        public GetObjectsOfSameType() : base("Get Objects of Same Type", "SameType", "Gets all components and params that are of the same type as the attached.", "MetaHopper", "Object Retrieval")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "All the objects you want to match", GH_ParamAccess.tree);
            // Optional so the component can run unconnected. Only the wiring is used, never the
            // data.
            pManager[0].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "The data objects for these components and params", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Document doc = OnPingDocument();
            // The sources include indirect upstream objects, not only those wired straight into
            // the input.
            List<IGH_ActiveObject> origObjs = doc.ActiveObjects().Where(ao => DependsOn(ao)).ToList();
            List<IGH_ActiveObject> matching = new List<IGH_ActiveObject>();
            // Exact type match: subclasses and base classes do not match. Sources of the same type
            // add each match again, so three sources of one type output every match three times.
            origObjs.ForEach(a => matching.AddRange(doc.ActiveObjects().Where(ao => ao.GetType() == a.GetType()).ToList()));
            DA.SetDataList("Objects", matching);
        }

        protected override Bitmap Icon
        {
            get
            {
                    return Properties.Resources.GetSameType;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{EC67115C-2EDC-46B6-90E6-903A5CD1266F}"); }
        }
    }
}
