/*
 * Outputs every group object in the document that holds this component, as four index-aligned
 * lists: the groups themselves, their border styles, their nicknames and their colours. It takes
 * no inputs and rebuilds all four lists from the document's object list on each solve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;


namespace MetaHopper
{
    public class GetGroups : MH_UpdateButtonComponent
    {
        /// <summary>
        /// Initializes a new instance of the GetGroups class.
        /// </summary>
        public GetGroups()
          : base("Get Groups", "Groups",              "Get all groups in the document",               "MetaHopper",   "Object Retrieval")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // No inputs are registered, so the outputs depend only on the document's contents at
            // solve time.
            return;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter    ("Groups",          "G",    "The groups in this document",                  GH_ParamAccess.list);
            pManager.AddGenericParameter    ("Group Styles",    "S",    "The group border style for each group",        GH_ParamAccess.list);
            pManager.AddTextParameter       ("Nickname",        "N",    "The name given to each group",                 GH_ParamAccess.list);
            pManager.AddColourParameter     ("Color",           "C",    "The color of each group",                      GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The Where/Cast query is deferred, so each of the four SetDataList calls below walks
            // the document's objects again; the lists stay aligned by index because, while the
            // object list is unchanged, each walk visits the same groups in the same order.
            IEnumerable<GH_Group> allGroups = OnPingDocument().Objects.Where(o => o is GH_Group).Cast<GH_Group>();
            DA.SetDataList("Groups", allGroups);
            DA.SetDataList("Group Styles", allGroups.Select(g => g.Border));
            DA.SetDataList("Nickname", allGroups.Select(g => g.NickName));
            DA.SetDataList("Color", allGroups.Select(g => g.Colour));
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetGroups;
        public override Guid ComponentGuid => new Guid("{c2178341-ec4a-49cd-b019-1e6e60346a47}");
    }
}
