using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel;
using System.Linq;
using Grasshopper.Kernel.Special;

namespace MetaHopper
{
    /// <summary>
    /// Outputs the current canvas selection, split into components, params and non-active objects.
    /// </summary>
    public class GetSelectedObjects : MH_SelectButtonComponent,MH_Ignore
    {
        /// <summary>
        /// Initializes a new instance of the GetSelectedObjects class.
        /// Gets all the objects currently selected on the canvas.
        /// </summary>
        public GetSelectedObjects()
          : base("Get Selected Objects", "SelObj",
              "Get the objects currently selected on the canvas",
              "MetaHopper", "Object Retrieval")
        {
        }
        /// <summary>
        /// No inputs. The selection is read from ActiveObjects and InactiveObjects, which the base
        /// class supplies.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Component Objects", "C", "The selected components", GH_ParamAccess.list);
            pManager.AddGenericParameter("Param Objects", "P", "Selected Params", GH_ParamAccess.list);
            pManager.AddGenericParameter("Other Objects", "OO", "The non-active objects, like groups, scribbles, etc.", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Active objects that are neither components nor params are not output anywhere.
            DA.SetDataList("Component Objects", ActiveObjects.Where(ao => ao is IGH_Component));
            DA.SetDataList("Param Objects", ActiveObjects.Where(ao => ao is IGH_Param));
            // The third output is filled only from InactiveObjects, never from ActiveObjects.
            DA.SetDataList("Other Objects", InactiveObjects);
        }

        protected override Bitmap Icon
        {
            get
            {
                    return Properties.Resources.GetSelected;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{B8ADF334-7BD5-486E-9DC5-5718D3202E0A}"); }
        }
    }
}
