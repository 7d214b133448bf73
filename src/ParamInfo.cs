/*
 * Reports facts about one parameter: its names, data type, canvas pivot and bounds, the params
 * wired into it and out of it, and its kind. The component starts with Hidden set and reads
 * everything from the single Param input.
 */
using System;
using System.Drawing;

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
    public class ParamInfo : GH_Component, MH_Ignore
    {
        public ParamInfo() : base("Param Info", "Param Info", "Gets information about param objects", "MetaHopper", "Document")
		{
            // Hidden is the preview flag that IGH_PreviewObject exposes, set here when the
            // component is constructed.
            Hidden = true;
		}

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Param", "P", "The param to investigate", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "The name of the param", GH_ParamAccess.item);
            pManager.AddTextParameter("NickName", "NN", "The nickname of the param", GH_ParamAccess.item);
            pManager.AddTextParameter("Data Type", "DT", "The type of data contained in this parameter", GH_ParamAccess.item);
            pManager.AddPointParameter("Pivot", "P", "The location of the param on canvas", GH_ParamAccess.item);
            pManager.AddRectangleParameter("Bounds", "B", "The bounds of the param object on canvas", GH_ParamAccess.item);
            pManager.AddGenericParameter("Sources", "S", "The other params feeding into this one", GH_ParamAccess.list);
            pManager.AddGenericParameter("Recipients", "R", "The other params this component feeds into, if any." , GH_ParamAccess.list);
            pManager.AddTextParameter("Kind", "K", "The kind of param - floating (i.e. not part of a component), Input, or output.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Param param = null;

            // If the input is empty or cannot be read as an IGH_Param, nothing is output.
            if (!DA.GetData("Param", ref param)) return;

            DA.SetData("Name", param.Name);
            DA.SetData("NickName", param.NickName);
            // Type is the System.Type of the data this param holds, passed to a text output.
            DA.SetData("Data Type", param.Type);
            DA.SetData("Pivot", param.Attributes.Pivot.PointFToPoint3d());
            DA.SetData("Bounds", param.Attributes.Bounds.BoundsToRect());
            // Sources and Recipients are lists of other params, in the order the param stores
            // them. Either list can be empty.
            DA.SetDataList("Sources", param.Sources);
            DA.SetDataList("Recipients", param.Recipients);
            // The Kind enum is output as its name, for example floating, input or output as the
            // output description lists.
            DA.SetData("Kind", param.Kind.ToString());
        }

        protected override System.Drawing.Bitmap Icon => MetaHopper.Properties.Resources.ParamInfo;

        public override Guid ComponentGuid => new Guid("{7eadc843-5666-4224-bdd4-43161c4ca1d8}");
    }
}
