/*
 * Edits a canvas panel's nickname, colour, font, text, size, line mode, alignment and file-stream
 * settings from inputs. Only the Panel input is required. Each other property changes only when
 * its input has data, and properties without input keep the panel's current value. When the Panel
 * input is unwired, UpdateSelection fills it from the base class's ActiveObjects, and
 * isValidObject accepts only GH_Panel instances.
 */
using System;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI;
using Grasshopper.Utility;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Parameters;

namespace MetaHopper
{
    public class SetPanel : MH_SelectButtonComponent
    {
        public SetPanel() : base("Set Panel Properties", "SetPanel", "Modify the properties of a panel object", "Metahopper", "Attributes") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Panel", "P", "The Panel to modify", GH_ParamAccess.item);

            pManager.AddTextParameter("NickName", "NN", "The nickname of the panel (the title at the top)", GH_ParamAccess.item);
            pManager.AddColourParameter("Color", "C", "The color to set the panel", GH_ParamAccess.item);
            pManager.AddTextParameter("Font", "F", "Font for the panel text", GH_ParamAccess.item);
            pManager.AddTextParameter("Content", "Cn", "The text inside the panel.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Font Size", "FS", "The size of the text", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Multiline", "ML", "Set to true to make the panel multi-line.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Justification", "J", "The justification of the text inside the panel", GH_ParamAccess.item);

            // SolveInstance adds one to these values when it casts them to GH_Panel.Alignment.
            Param_Integer justification = pManager[7] as Param_Integer;
            justification.AddNamedValue("Left", 0);
            justification.AddNamedValue("Center", 1);
            justification.AddNamedValue("Right", 2);


            pManager.AddTextParameter("Stream Destination", "SD", "The file path to stream panel contents", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Stream", "St", "Set to true to stream contents to specified destination", GH_ParamAccess.item);

            // Marks every input except Panel optional.
            for (int i = 1; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Panel panel = null;

            // Without a panel nothing is changed.
            if (!DA.GetData("Panel", ref panel)) return;

            string nickname = "";
            Color col = Color.Transparent;
            string font = "";
            string content = "";
            double fontsize = double.NaN;
            bool multiline = false;
            int justification = -1;
            string stream_destination = "";
            bool stream = false;


            // Each has-flag records whether that optional input supplied data, so the placeholder
            // defaults above are never applied to the panel.
            bool hasNickname = DA.GetData("NickName", ref nickname);
            bool hasCol = DA.GetData("Color", ref col);
            bool hasFont = DA.GetData("Font", ref font);
            bool hasContent = DA.GetData("Content", ref content);
            bool hasFontSize = DA.GetData("Font Size", ref fontsize);
            bool hasMultiline = DA.GetData("Multiline", ref multiline);
            bool hasJustification = DA.GetData("Justification", ref justification);
            bool hasDestination = DA.GetData("Stream Destination", ref stream_destination);
            bool hasStream = DA.GetData("Stream", ref stream);

            if (hasNickname) panel.NickName = nickname;
            if (hasCol) panel.Properties.Colour = col;
            // A new font name keeps the panel's current size and resets the style to Regular.
            if (hasFont) panel.Properties.Font = GH_FontServer.NewFont(font, panel.Properties.Font.Size, System.Drawing.FontStyle.Regular);
            if (hasContent) panel.SetUserText(content);
            // This runs after the font line and reads the family from panel.Properties.Font, so
            // giving both Font and Font Size yields the new family at the new size.
            if (hasFontSize) panel.Properties.Font = GH_FontServer.NewFont(panel.Properties.Font.FontFamily, (float)fontsize);
            // True makes the panel multi-line.
            if (hasMultiline) panel.Properties.Multiline = multiline;
            // Example: Center is 1, so the panel gets (GH_Panel.Alignment)2; Left (0) becomes 1
            // and Right (2) becomes 3.
            if (hasJustification) panel.Properties.Alignment = (GH_Panel.Alignment)(justification + 1);
            // The destination and the stream flag are set independently, so either one can change
            // without the other.
            if (hasDestination) panel.Properties.StreamPath = stream_destination;
            if (hasStream) panel.Properties.StreamContents = stream;
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SetPanel;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{737ab534-e39f-456f-b2d3-be7d0d82aa81}"); }
        }

        public override void UpdateSelection()
        {
            base.UpdateSelection();

                
            // Only an unwired input is rewritten. Its existing persistent data is cleared first so
            // the current selection replaces it.
            if (Params.Input[0].SourceCount == 0)
            {
                var input = Params.Input[0] as GH_PersistentParam<IGH_Goo>;
                input.PersistentData.Clear();
                input.SetPersistentData(ActiveObjects.Select(o => new GH_ObjectWrapper(o)));
            }
        }

        public override bool isValidObject(object o)
        {
            return o is GH_Panel;
        }
    }
}
