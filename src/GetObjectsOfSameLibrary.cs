using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper;

namespace MetaHopper
{
    /// <summary>
    /// Collects every active object in the document that comes from the same assembly as any object
    /// wired upstream of this one.
    /// </summary>
    public class GetObjectsOfSameLibrary : GH_Component, MH_Ignore
    {
        /// <summary>
        /// Initializes a new instance of the GetObjectsOfSameLibrary class.
        /// </summary>
        public GetObjectsOfSameLibrary() : base("Get Objects of Same Library", "SameLib", "Gets all components and params that are from the same library as the attached.", "MetaHopper", "Object Retrieval")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "All the objects you want to match", GH_ParamAccess.tree);
            // Optional so the component can run with nothing attached. The input data is never
            // read; only the wiring matters.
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
            // The sources are every active object this component depends on, so indirect upstream
            // objects count as well as the direct ones.
            List<IGH_ActiveObject> origObjs = doc.ActiveObjects().Where(ao => DependsOn(ao)).ToList();
            List<IGH_ActiveObject> matching = new List<IGH_ActiveObject>();
            // Matches are gathered per source without removing duplicates. For example, two
            // sources from one assembly that holds five objects give ten entries. This component
            // can match itself.
            origObjs.ForEach(a => matching.AddRange(doc.ActiveObjects().Where(ao => Assembly.GetAssembly(ao.GetType()) == Assembly.GetAssembly(a.GetType())).ToList()));
            DA.SetDataList("Objects", matching);
        }

        protected override Bitmap Icon
        {
            get
            {
                    return Properties.Resources.SameLibrary;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{71F366D6-674F-419F-9159-66EE4A9C335E}"); }
        }
    }
}
