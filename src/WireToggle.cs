/*
 * Switches wire display across the whole document. SolveInstance gathers every active parameter
 * plus the input parameters of every active component. It then sets each one's wire display to
 * faint when the input is true, or to hidden when it is false. Wires left at default display are
 * never changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;

namespace MetaHopper
{
    public class WireToggle : GH_Component, MH_Ignore
    {
        public WireToggle() : base("Wire Display Toggle", "WireToggle", "Switch all document wires between hidden and faint.", "MetaHopper", "Attributes")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Show Hidden Wires", "S", "Set to true to switch all wires from hidden to faint.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // no output
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var shouldDisplay = false;

            if (!DA.GetData("Show Hidden Wires", ref shouldDisplay)) return;
            // Graph elements are a mixture of both params and components. We need
            // to get a hold of both so we can toggle their wires.

            var elements = OnPingDocument().ActiveObjects();
            var display = shouldDisplay ? GH_ParamWireDisplay.faint : GH_ParamWireDisplay.hidden;

            var Params = elements.Where(ao => ao is IGH_Param).Cast<IGH_Param>().ToList();
            // Component outputs are not added. Only the inputs of components join the standalone
            // parameters collected above.
            elements.Where(ao => ao is IGH_Component).Cast<IGH_Component>().ToList().ForEach((comp) => Params.AddRange(comp.Params.Input));
            Params.ForEach((p) => toggleWire(p, display));

        }

        // helper function for readability
        private void toggleWire(IGH_Param p, GH_ParamWireDisplay setting)
        {
            // Parameters at default display are skipped, so the toggle moves wires only between
            // faint and hidden. For example, a faint wire with input false becomes hidden, while a
            // default wire stays as it is.
            if (p.WireDisplay != GH_ParamWireDisplay.@default)
                p.WireDisplay = setting;
        }

        protected override System.Drawing.Bitmap Icon => MetaHopper.Properties.Resources.WireToggle;

        public override Guid ComponentGuid => new Guid("{0956881E-AE71-4CA1-B634-7744DF59DA0D}");
    }
}
