/*
 * Lets a graph turn the canvas preview of other objects on or off by setting their Hidden flag.
 * HideShowObject takes its targets from the Objects input when that input has items, otherwise
 * from the base class's ActiveObjects, and cycles a list of booleans over them.
 * HideShowObject_Deprecated is the older version that takes one boolean and a data tree. It is
 * kept obsolete and hidden, and UpgradeHideShow swaps it for the current component and copies the
 * new list access onto the swapped inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace MetaHopper
{
    /// <summary>
    /// Both inputs use list access, so one solve handles a whole list of objects and visibilities
    /// instead of one solve per item.
    /// </summary>
    public class HideShowObject : MH_SelectButtonComponent, MH_Ignore
    {
        public HideShowObject() : base("Hide/Show Object Preview", "HideShow", "Programmatically control the preview visibility of specified objects", "MetaHopper", "Attributes") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Optional list of objects to modify. Use as an alternative to the select button.", GH_ParamAccess.list);
            pManager[0].Optional = true;
            pManager.AddBooleanParameter("Visible", "V", "Set to true to enable preview for all objects - set to false to disable preview.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<bool> visibilities = new List<bool>();
            List<IGH_DocumentObject> objs = new List<IGH_DocumentObject>();

            // Without any Visible value nothing is changed.
            if (!DA.GetDataList("Visible", visibilities)) return;

            // An unwired or empty Objects input falls through to the ActiveObjects branch.
            if(DA.GetDataList("Objects", objs) && objs.Count > 0)
            {
                int index = 0;
                // Items that are not preview objects are skipped and do not advance index, so the
                // Visible pattern lines up with previewable objects only. Example: Visible {true,
                // false} over three previewable objects gives visible, hidden, visible.
                foreach (IGH_PreviewObject obj in objs.OfType<IGH_PreviewObject>())
                {
                    // Hidden is the inverse of visibility, and a single Visible value applies to
                    // every object.
                    obj.Hidden = !visibilities[index % visibilities.Count];
                    index++;
                }
            }
            else
            {
                int index = 0;
                // Same cycling rule as above, applied to the base class's selection instead of the
                // input.
                foreach(var obj in ActiveObjects.OfType<IGH_PreviewObject>())
                {
                    obj.Hidden = !visibilities[index % visibilities.Count];
                    index++;
                }
            }
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.HideShow;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{F58BC08F-FFE5-4E61-8042-A4C21CD5D394}");
            }
        }
    }
    public class UpgradeHideShow : IGH_UpgradeObject
    {
        public Guid UpgradeFrom
        {
            get
            {
                return new HideShowObject_Deprecated().ComponentGuid;
            }
        }

        public Guid UpgradeTo
        {
            get
            {
                return new HideShowObject().ComponentGuid;
            }
        }
        public DateTime Version
        {
            get
            {
                return new DateTime(2016, 05, 11);
            }
        }
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            IGH_Component comp = target as IGH_Component;

            // SwapComponents replaces the old component with one of the UpgradeTo type, but the
            // carried-over inputs keep the old tree and item access, which is why access is reset
            // below.
            IGH_Component new_comp = GH_UpgradeUtil.SwapComponents(comp, UpgradeTo);
            var template = new HideShowObject();

            // Access is copied index by index from a freshly built HideShowObject, making both
            // Objects and Visible list inputs.
            for(int i = new_comp.Params.Input.Count - 1;  i >= 0; i--)
            {
                new_comp.Params.Input[i].Access = template.Params.Input[i].Access;
            }
            return new_comp;
        }
    }
    public class HideShowObject_Deprecated : MH_SelectButtonComponent, MH_Ignore
    {
        public HideShowObject_Deprecated() : base("Hide/Show Object Preview", "HideShow", "Programmatically control the preview visibility of specified objects", "MetaHopper", "Attributes") { }
        /// <summary>
        /// Obsolete together with the hidden exposure below keeps this component off the toolbar,
        /// while documents that already contain it still open.
        /// </summary>
        public override bool Obsolete
        {
            get
            {
                return true;
            }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Optional list of objects to modify. Use as an alternative to the select button.", GH_ParamAccess.tree);
            pManager[0].Optional = true;
            pManager.AddBooleanParameter("Visible", "V", "Set to true to enable preview for all objects - set to false to disable preview.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool visible = false;
            GH_Structure<IGH_Goo> objs = new GH_Structure<IGH_Goo>();

            if (!DA.GetData("Visible", ref visible)) return;

            // A wired Objects tree replaces the base class's ActiveObjects with every active
            // object wrapped in its data. AllData(true) skips null entries.
            if (DA.GetDataTree("Objects", out objs) && objs.DataCount > 0)
            {
                ActiveObjects.Clear();
                foreach (GH_ObjectWrapper item in objs.AllData(true).OfType<GH_ObjectWrapper>())
                {
                    if (item.Value is IGH_ActiveObject) ActiveObjects.Add(item.Value as IGH_ActiveObject);
                }
            }


            // The single Visible value is applied to every previewable object in ActiveObjects.
            ActiveObjects.Where(ao => ao is IGH_PreviewObject).Cast<IGH_PreviewObject>().ToList().ForEach(o => o.Hidden = !visible);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.HideShow;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{AB40A685-05FC-438E-A035-CFFA02262D55}");
            }
        }
    }
}
