// Stand-in for the host's number slider: written for this project, not the host's code.
using System;
using GH_IO.Serialization;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.GUI.Base
{
    public enum GH_SliderAccuracy { Float = 0, Integer = 1, Even = 2, Odd = 3 }

    /// <summary>The domain, value and rounding of a slider.</summary>
    public class GH_SliderBase
    {
        public decimal Minimum { get; set; } = 0m;
        public decimal Maximum { get; set; } = 1m;
        public decimal Value { get; set; } = 0.25m;
        GH_SliderAccuracy m_type;
        internal Action ValueChanged;

        /// <summary>The accuracy; a new one re-rounds the value, and a changed value is reported.</summary>
        public GH_SliderAccuracy Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                var fixedValue = Fixed(Value);
                if (fixedValue == Value) return;
                Value = fixedValue;
                if (ValueChanged != null) ValueChanged();
            }
        }
        public int DecimalPlaces { get; set; } = 3;

        /// <summary>Puts the bounds in order.</summary>
        public void FixDomain()
        {
            if (Minimum > Maximum)
            {
                var swap = Minimum;
                Minimum = Maximum;
                Maximum = swap;
            }
        }

        /// <summary>Clamps the value into the domain and rounds it by type and decimal places.</summary>
        public void FixValue()
        {
            Value = Fixed(Value);
        }

        internal decimal Fixed(decimal value)
        {
            value = Math.Min(Math.Max(value, Minimum), Maximum);
            switch (Type)
            {
                case GH_SliderAccuracy.Integer:
                    return Math.Round(value, MidpointRounding.AwayFromZero);
                case GH_SliderAccuracy.Even:
                    return 2 * Math.Round(value / 2, MidpointRounding.AwayFromZero);
                case GH_SliderAccuracy.Odd:
                    return 2 * Math.Round((value - 1) / 2, MidpointRounding.AwayFromZero) + 1;
                default:
                    return Math.Round(value, Math.Max(0, Math.Min(DecimalPlaces, 12)), MidpointRounding.AwayFromZero);
            }
        }
    }
}

namespace Grasshopper.Kernel.Special
{
    /// <summary>A number slider: outputs its current value.</summary>
    public class GH_NumberSlider : GH_Param<GH_Number>
    {
        readonly GH_SliderBase m_slider = new GH_SliderBase();

        public GH_NumberSlider() : base("Number Slider", "Slider", "Numeric slider for single values", "Params", "Input", GH_ParamAccess.item)
        {
            m_slider.ValueChanged = () => ExpireSolution(true);
        }

        public override Guid ComponentGuid { get { return new Guid("8142dec2-bbe5-53e2-8e0f-e5307088c57c"); } }
        public GH_SliderBase Slider { get { return m_slider; } }
        public decimal CurrentValue { get { return m_slider.Value; } }

        /// <summary>Clamps and rounds the value as the slider does, then expires.</summary>
        public bool TrySetSliderValue(decimal value)
        {
            m_slider.Value = m_slider.Fixed(value);
            ExpireSolution(true);
            return true;
        }

        internal override void CollectOwnData()
        {
            m_data.Append(new GH_Number((double)m_slider.Value), new GH_Path(0));
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetString("Minimum", m_slider.Minimum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.SetString("Maximum", m_slider.Maximum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.SetString("Value", m_slider.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.SetInt32("Type", (int)m_slider.Type);
            writer.SetInt32("DecimalPlaces", m_slider.DecimalPlaces);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            m_slider.Minimum = decimal.Parse(reader.GetString("Minimum"), culture);
            m_slider.Maximum = decimal.Parse(reader.GetString("Maximum"), culture);
            m_slider.Type = (GH_SliderAccuracy)reader.GetInt32("Type");
            m_slider.DecimalPlaces = reader.GetInt32("DecimalPlaces");
            m_slider.Value = decimal.Parse(reader.GetString("Value"), culture);
            return true;
        }
    }
}
