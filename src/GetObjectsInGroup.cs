/*
 * Collects the document objects that belong to a group: either the group given as input, or, when
 * none is given, every group whose members include this component. Members implementing MH_Ignore
 * are skipped, which also leaves this component out, since it implements that interface. An object
 * found through several groups is output only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;


namespace MetaHopper
{
    public class GetObjectsInGroup : MH_UpdateButtonComponent, MH_Ignore
    {
        public GetObjectsInGroup()
          : base("Get Objects in Group", "ObjFromGroup", "Gets all components and params in the same group as this component (or the specified group if supplied)",
                "MetaHopper", "Object Retrieval")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Group", "G", "The group you want to retrieve objects from. If blank, the group(s) this component is in will be used instead."
                , GH_ParamAccess.item);
            // Optional, so the component still solves with nothing connected and falls back to
            // searching for its own groups.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "The data objects for these components and params", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Document doc = OnPingDocument();
            var groupsToCheck = new List<GH_Group>();
            // This placeholder is replaced when GetData succeeds and is otherwise unused.
            var group = new GH_Group();
            if (DA.GetData<GH_Group>("Group", ref group))
            {
                groupsToCheck.Add(group);
            }
            else
            {
                var allGroups = doc.Objects.Where(o => o is GH_Group).Cast<GH_Group>();
                // Several groups may hold this component, and all of them are checked; if none do,
                // the output list is empty.
                var groupsThatHaveMe = allGroups.Where(g => g.Objects().Contains(this));
                groupsToCheck.AddRange(groupsThatHaveMe);
            }

            var objectsToReturn = new List<IGH_DocumentObject>();
            foreach (var g in groupsToCheck)
                objectsToReturn.AddRange(g.Objects().Where(ob => !(ob is MH_Ignore)).Cast<IGH_DocumentObject>());

            DA.SetDataList("Objects", objectsToReturn.Distinct());
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetSameGroup;
        public override Guid ComponentGuid => new Guid("{64DD2BCA-3F0C-47B2-8630-5E7752D22B5F}");
    }
}
