/*
 * Reports basic facts about one document object: its names, full type name, canvas pivot and
 * bounds, and a value read through GetValue. It also reports enabled and preview states when the
 * object supports them.
 */
using System;
using System.Drawing;
using System.Linq;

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
    public class ObjectInfo : MH_UpdateButtonComponent, MH_Ignore
    {
        public ObjectInfo() : base("Object Info", "Object Info", "Gets basic information from any DocumentObject", "MetaHopper", "Document") {}

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Any document object to analyze", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "The name of the object", GH_ParamAccess.item);
            pManager.AddTextParameter("NickName", "NN", "The nickname of the object", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "T", "The type of object", GH_ParamAccess.item);
            pManager.AddPointParameter("Pivot", "P", "The location of the object on canvas", GH_ParamAccess.item);
            pManager.AddRectangleParameter("Bounds", "B", "The bounds of the object on canvas", GH_ParamAccess.item);
            pManager.AddGenericParameter("Value", "V", "Where applicable, the value of this object", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enabled", "E", "For an active object, true if the object is enabled", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Preview", "Pr", "For a preview-aware object, true if the object's preview is visible", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_DocumentObject obj = null;

            // With no input, the component sets no outputs.
            if (!DA.GetData("Objects", ref obj)) return;

            DA.SetData("Name", obj.Name);
            DA.SetData("NickName", obj.NickName);
            // This is the full type name that GetValue switches on, so it shows which case a value
            // comes from.
            DA.SetData("Type", obj.GetType().ToString());
            DA.SetData("Pivot", obj.Attributes.Pivot.PointFToPoint3d());
            DA.SetData("Bounds", obj.Attributes.Bounds.BoundsToRect());
            // This is null for any type GetValue does not list.
            DA.SetData("Value", obj.GetValue());

            var activeObj = obj as IGH_ActiveObject;

            // Enabled is the inverse of Locked. For objects that are not active objects, the
            // Enabled output is never set.
            if (activeObj != null) DA.SetData("Enabled", !activeObj.Locked);

            var previewObj = obj as IGH_PreviewObject;

            // Preview is the inverse of Hidden, and it is set only for objects that implement
            // IGH_PreviewObject.
            if (previewObj != null) DA.SetData("Preview", !previewObj.Hidden);
        }

        protected override System.Drawing.Bitmap Icon => MetaHopper.Properties.Resources.ObjectInfo;

        public override Guid ComponentGuid => new Guid("{d71c2aa3-8ae5-4529-895f-57345601d748}");
    }
}
