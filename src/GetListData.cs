/*
 * Reads the nickname, item names, item values and selected positions from a value-list param
 * passed in as input. The param's exact runtime type picks the path: GH_ValueList is read through
 * its typed members, while a type whose full name is "Human.GH_ValueList" is read by looking up
 * its properties by name. For any other param only the nickname is taken from the object, and the
 * three list variables keep their null start values.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using System.Linq;
using Rhino.Geometry;


namespace MetaHopper
{
    public class GetListData : GH_Component
    {
        public GetListData()
          : base("Get List Data", "ListData", "Gets data from the Value List, Item Selector, etc components", "MetaHopper", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object to Set", "O", "The Value List or Item Selector object whose value list you wish to retrieve", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("NickName", "N", "The object label / nickname", GH_ParamAccess.item);
            pManager.AddTextParameter("Keys", "K", "The object keys", GH_ParamAccess.list);
            pManager.AddTextParameter("Values", "V", "The object values", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Selected Index", "I", "The selected indices", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Param objToSet = null;
            // Returns with no outputs set when nothing usable is connected.
            if (!DA.GetData<IGH_Param>("Object to Set", ref objToSet)) return;

            string name = "";
            IEnumerable<string> keys = null;
            IEnumerable<IGH_Goo> values = null;
            IEnumerable<int> selIndex = null;
            name = objToSet.NickName;
            // Compares exact types, so a subclass of GH_ValueList does not take this branch.
            if (objToSet.GetType() == typeof(GH_ValueList))
            {
                GH_ValueList valueList = objToSet as GH_ValueList;
                var listItems =
                    valueList.ListItems;
                keys =
                    listItems.Select(i => i.Name);
                values =
                    listItems.Select(i => i.Value);
                // Selected positions come from each item's flag, e.g. items A (selected), B, C
                // (selected) give indices 0 and 2.
                selIndex =
                    Enumerable.Range(0, listItems.Count).Where(
                        i => listItems[i].Selected);
            }
            else if (objToSet.GetType().ToString() == "Human.GH_ValueList")
            {
                var listItems = objToSet.GetPropertyValue("ListItems") as System.Collections.IList;
                keys = listItems.Cast<object>().Select(o => (string)o.GetPropertyValue("Name"));
                values = listItems.Cast<object>().Select(o => (IGH_Goo)o.GetPropertyValue("Value"));
                // The flags are copied to a list so the index filter can read them by position;
                // each cast throws if a property holds a value of another type.
                var isSelected = listItems.Cast<object>().Select(o => (bool)o.GetPropertyValue("Selected")).ToList();
                selIndex = Enumerable.Range(0, listItems.Count).Where(i => isSelected[i]);
            }

            DA.SetData("NickName", name);
            DA.SetDataList("Keys", keys);
            DA.SetDataList("Values", values);
            DA.SetDataList("Selected Index", selIndex);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetListData;

        public override Guid ComponentGuid => new Guid("{924eecfc-1f66-4666-b895-d2c22ed6c8f8}");
    }
}
