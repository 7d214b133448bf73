/*
 * Sets the pivot of canvas objects to supplied points and lays them out again. Targets come from
 * the Objects input when it holds at least one item. Otherwise they come from the ActiveObjects
 * collection inherited from MH_SelectButtonComponent, the same set the Select button outlines on
 * hover. Positions are reused in a cycle when there are fewer points than objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using Rhino;
using Rhino.Geometry;

namespace MetaHopper
{
    public class MoveObject : MH_SelectButtonComponent, MH_Ignore
    {
        public MoveObject()
          : base("Move Object", "Move",
              "Reposition an object on the GH canvas",
              "MetaHopper", "Attributes")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Optional list of objects to move. Use as an alternative to the select button.", GH_ParamAccess.list);
            pManager[0].Optional = true;
            pManager.AddPointParameter("Positions", "P", "Provide the new pivot positions for these objects.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> positions = new List<Point3d>();
            List<IGH_DocumentObject> objs = new List<IGH_DocumentObject>();
            if (!DA.GetDataList("Positions", positions)) return;
            // An unconnected or empty Objects input falls back to the button-driven selection.
            bool manualobjects = DA.GetDataList("Objects", objs) && objs.Count > 0;

            if (manualobjects)
            {
                int i = 0;
                var pivotedobjs = objs.OfType<IGH_DocumentObject>();
                foreach (var obj in pivotedobjs)
                {
                    // Points repeat by index modulo count: five objects with two positions get
                    // points 0, 1, 0, 1, 0.
                    obj.Attributes.Pivot = positions[i % positions.Count].ToPointF();
                    // Expiring the layout makes the attributes recompute their bounds around the
                    // new pivot.
                    obj.Attributes.ExpireLayout();
                    i++;
                }
            }
            else
            {
                int i = 0;
                var pivotedobjs = ActiveObjects.OfType<IGH_DocumentObject>();
                foreach(var obj in pivotedobjs)
                {
                    obj.Attributes.Pivot = positions[i % positions.Count].ToPointF();
                    obj.Attributes.ExpireLayout();
                    i++;
                }
            }
        }

        protected override System.Drawing.Bitmap Icon => MetaHopper.Properties.Resources.Move;

        public override Guid ComponentGuid
        {
            // Fixed identity used to recognise this component in saved files.
            get { return new Guid("{956AAC76-A2F5-4B2D-80AE-FE5D59F81758}"); }
        }
    }
}
