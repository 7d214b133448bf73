/*
 * Marks a document object on the canvas by wrapping it in a new coloured, unnamed group, and
 * removes those groups again when Activate is false. The groups this component creates are kept in
 * an in-memory list. Each active solution empties that list at its first iteration and then
 * refills it with one group per item, so highlights from an earlier solution do not pile up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Rhino;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using Grasshopper.Kernel.Special;

namespace MetaHopper
{
    public class HighlightObjects : GH_Component
    {
        /// <summary>
        /// Groups this component has added and not yet removed; ClearGroups is the only place they
        /// are taken out of the document.
        /// </summary>
        internal List<GH_Group> groups; 
        public HighlightObjects()
          : base("Highlight Objects", "Hilite",
              "Highlight objects by adding them a new group ",
              "MetaHopper", "Utility")
        {
            this.groups = new List<GH_Group>();
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects to Highlight", "O", "Objects to highlight", GH_ParamAccess.item);
            pManager.AddColourParameter("Highlight Color", "C", "The color to highlight with.", GH_ParamAccess.item, Color.Aquamarine);
            pManager.AddBooleanParameter("Activate", "A", "Set to true to highlight the objects, and false to hide the highlights.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_DocumentObject obj = null;
            Color col = Color.Transparent;
            bool active = false;
            // Any missing input returns early without touching the existing highlights.
            if (!DA.GetData("Objects to Highlight", ref obj)) return;
            if (!DA.GetData("Highlight Color", ref col)) return;
            if (!DA.GetData("Activate", ref active)) return;

            if (active)
            {
                GH_Document doc = OnPingDocument();
                // Clearing only on iteration 0 keeps the groups made earlier in the same solution.
                // With three objects, iteration 0 clears and adds one group, and iterations 1 and
                // 2 each add one, leaving three.
                if (DA.Iteration == 0)
                {
                    ClearGroups();
                }
                GH_Group group = new GH_Group();
                group.AddObject(obj.InstanceGuid);
                group.Colour = col;
                group.NickName = "";
                doc.AddObject(group, false, doc.ObjectCount + 1);
                this.groups.Add(group);

            }
            else
            {
                ClearGroups();
            }
        }

        private void ClearGroups()
        {
            GH_Document doc = OnPingDocument();
            foreach(GH_Group grp in groups)
            {
                doc.RemoveObject(grp, false);
            }
            groups.Clear();
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.Hilite;
            }
        }

        public override Guid ComponentGuid
        {
            // Fixed identity Grasshopper uses to recognise this component in saved files.
            get { return new Guid("{f975150e-ada5-4936-b256-d40c79a7179d}"); }
        }
    }
}
