/*
 * Changes a number slider that is already on the canvas: its domain, its current value and its
 * accuracy type. Only the slider input is required. Each other input is applied only when it has
 * data, in the fixed order range, value, type.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;
using System.Drawing;

namespace MetaHopper
{
    public class SetSliderProperties : GH_Component
    {
        public SetSliderProperties() : base("Set Slider Properties", "Set Slider", "Modify the properties of a slider object", "Metahopper", "Attributes")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Slider", "S", "The slider to modify", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value", "V", "The value to set the slider", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Range", "R", "The domain of the slider", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "The slider type", GH_ParamAccess.item);

            // The named values let the integer input offer the four accuracy types by name; later
            // their numbers are cast straight to the slider's accuracy enum.
            var param = pManager[3] as Param_Integer;

            param.AddNamedValue("Float", 0);
            param.AddNamedValue("Integer", 1);
            param.AddNamedValue("Even", 2);
            param.AddNamedValue("Odd", 3);

            // The loop starts at 1, so every input except the slider is optional.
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
            GH_NumberSlider slider = null;
            double value = double.NaN;
            Interval range = Interval.Unset;
            int type = -1;

            // Without a slider nothing is changed; the three flags below record which optional
            // inputs actually had data.
            if (!DA.GetData("Slider", ref slider)) return;
            var hasValue = DA.GetData("Value", ref value);
            var hasRange = DA.GetData("Range", ref range);
            var hasType = DA.GetData("Type", ref type);

            if (hasRange)
            {
                slider.Slider.Maximum = (Decimal)range.Max;
                slider.Slider.Minimum = (Decimal)range.Min;
                slider.Slider.FixDomain();
                // A value left outside the new domain is moved to the nearest end of that domain
                // before FixValue runs.
                if (!range.IncludesParameter((double)slider.Slider.Value))
                {
                    slider.TrySetSliderValue(Clip(range, slider.Slider.Value));
                }


                slider.Slider.FixValue();


            }

            if (hasValue)
            {
                // Because the range was applied first, the value is set against the new domain.
                slider.TrySetSliderValue((decimal)value);
            }

            if (hasType)
            {
                slider.Slider.Type = (Grasshopper.GUI.Base.GH_SliderAccuracy)type;
            }

        }

        private Decimal Clip(Interval range, decimal value)
        {
            // Max raises a low value to range.Min and Min caps a high one at range.Max; for
            // example, range 0 to 10 with value 12 gives 10.
            return Math.Min(Math.Max((decimal)range.Min, value), (decimal)range.Max);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.SetSlider;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{aeefe31c-16c7-4926-b9e7-8084ccf6f9b1}"); }
        }
    }
}
