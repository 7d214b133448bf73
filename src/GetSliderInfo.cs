/*
 * Reads a number slider passed in as input and outputs its nickname, current value, domain, a type
 * code and its number of decimal places.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;


namespace MetaHopper
{
    public class GetSliderInfo : GH_Component
    {
        public GetSliderInfo()
          : base("Get Slider Properties", "SliderInfo", "Gets the properties of the slider", "MetaHopper", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Slider", "S", "The Slider object in question", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("NickName", "N", "The slider label / nickname", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "The value to set the slider", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Range", "R", "The domain of the slider", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "The slider type. 0=Float, 1=Integer, 2=Even, 3=Odd", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Decimal Places", "D", "The number of decimal places on the slider (0-12)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_NumberSlider slider = null;
            // Returns with no outputs set when GetData reports no slider.
            if (!DA.GetData<GH_NumberSlider>("Slider", ref slider)) return;
            DA.SetData("NickName", slider.NickName);
            DA.SetData("Value", slider.Slider.Value);
            // Interval takes doubles, so the slider bounds are cast, e.g. bounds 0 and 10 give the
            // interval 0 to 10.
            DA.SetData("Range", new Interval((double)slider.Slider.Minimum, (double)slider.Slider.Maximum));
            List<string> sliderTypes = new List<string> { "Float", "Integer", "Even", "Odd" };
            // The type code is the position of the type's name in this list: Float 0, Integer 1,
            // Even 2, Odd 3; a name not in the list gives -1 from IndexOf.
            DA.SetData("Type", sliderTypes.IndexOf(slider.Slider.Type.ToString()));
            // Passed through as the slider holds it, with no rounding or clamping here.
            DA.SetData("Decimal Places", slider.Slider.DecimalPlaces);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.slider_properties;

        public override Guid ComponentGuid => new Guid("{9f2f9040-e876-4161-bf2c-6563989a5e28}");
    }
}
