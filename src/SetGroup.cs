/*
 * Changes a canvas group's border style, nickname and colour from inputs, and only the Group input
 * is required. The group comes either from a wire or, when the input is unwired, from the
 * persistent data that UpdateSelection fills from the base class's InactiveObjects. isValidObject
 * accepts only GH_Group instances.
 */
using System;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Parameters;


namespace MetaHopper
{
    public class SetGroup : MH_SelectButtonComponent
    {

        public SetGroup() : base("Set Group Properties", "SetGroup", "Set the name, color, and style of a group.", "MetaHopper", "Attributes") { }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Group", "G", "The group to modify", GH_ParamAccess.item);

            pManager.AddIntegerParameter("Style", "S", "The style to assign the group", GH_ParamAccess.item);
            var style_param = pManager[1] as Param_Integer;
            // SolveInstance casts these named values straight to GH_GroupBorder, so they must
            // match that enum's integer values. Any other integer is cast as well.
            style_param.AddNamedValue("Box", 1);
            style_param.AddNamedValue("Blob", 2);
            style_param.AddNamedValue("Rectangles", 3);
            style_param.Optional = true;

            pManager.AddTextParameter("NickName", "N", "The name to assign the group", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddColourParameter("Color", "C", "The color to assign the group", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Group group = null;
            int style = -1;
            string name = "";
            System.Drawing.Color color = System.Drawing.Color.Transparent;

            // A Group input that holds no data ends the solve with no change.
            if (!DA.GetData("Group", ref group))
                return;

            // Each property is set only when its optional input supplied a value, so the -1, empty
            // and Transparent defaults are never written to the group.
            if (DA.GetData("Style", ref style))
            {
                group.Border = (GH_GroupBorder)style;
            }

            if (DA.GetData("NickName", ref name))
            {
                group.NickName = name;
            }

            if (DA.GetData("Color", ref color))
            {
                group.Colour = color;
            }
        }

        public override void UpdateSelection()
        {
            base.UpdateSelection();

            // Only an unwired input is overwritten, and a wired one keeps its sources. The data is
            // cleared first so earlier picks are replaced rather than added to.
            if (Params.Input[0].SourceCount == 0)
            {
                var input = Params.Input[0] as GH_PersistentParam<IGH_Goo>;
                input.PersistentData.Clear();
                input.SetPersistentData(InactiveObjects.Select(o => new GH_ObjectWrapper(o)));
            }
        }

        public override bool isValidObject(object o)
        {
            return o is GH_Group;
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.Groups;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{7ec00919-cbfc-4e01-b700-17a4853915df}"); }
        }
    }
}
