/*
 * Outputs every object in this component's document whose nickname matches a wildcard pattern. It
 * uses the update-button attributes inherited from MH_UpdateButtonComponent.
 */
using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Rhino;

namespace MetaHopper
{
    public class ObjectByNickname : MH_UpdateButtonComponent
    {
        public ObjectByNickname()
          : base("Get Object By Nickname", "ObjByNN",
              "Retrieves all objects matching the specified nickname. Wildcard patterns accepted.",
              "MetaHopper", "Object Retrieval")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("NickName", "N", "The nickname to search for. Wildcards like * will be processed.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "The objects matching the search query", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string nickName="";
            // With no nickname supplied, the solution stops and nothing is written to the output.
            if (!DA.GetData("NickName", ref nickName)) return;

            // The search covers all document objects, including this component itself when its
            // nickname matches. The query runs when SetDataList enumerates it, so the output
            // follows document order.
            var selected = OnPingDocument().Objects.Where(o => Utility.LikeOperator(o.NickName, nickName));
            DA.SetDataList("Objects", selected);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.ObjectByNickname;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7d4c5b91-22a1-4e6f-8bf6-fe78a9afbe9e}"); }
        }
    }
}
