// Stand-in for the host's colour gradients: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Grasshopper.GUI.Gradient
{
    /// <summary>One stop of a gradient: a parameter with the colours to its left and right.</summary>
    public class GH_Grip
    {
        internal GH_Grip(double parameter, Color colour)
        {
            Parameter = parameter;
            ColourLeft = colour;
            ColourRight = colour;
        }

        public double Parameter { get; set; }
        public Color ColourLeft { get; set; }
        public Color ColourRight { get; set; }
    }

    /// <summary>Colours along a parameter, interpolated linearly between grips kept sorted by parameter.</summary>
    public class GH_Gradient
    {
        readonly List<GH_Grip> m_grips = new List<GH_Grip>();

        public GH_Gradient() { }

        /// <summary>A grip for each pair of parameter and colour (extra items of the longer list are ignored).</summary>
        public GH_Gradient(IEnumerable<double> parameters, IEnumerable<Color> colours)
        {
            using (var p = parameters.GetEnumerator())
            using (var c = colours.GetEnumerator())
                while (p.MoveNext() && c.MoveNext()) AddGrip(p.Current, c.Current);
        }

        /// <summary>Adds a grip with both colours c, after any grips with the same parameter.</summary>
        public void AddGrip(double t, Color c)
        {
            int index = m_grips.Count;
            while (index > 0 && m_grips[index - 1].Parameter > t) index--;
            m_grips.Insert(index, new GH_Grip(t, c));
        }

        /// <summary>
        /// The colour at t: linear ARGB interpolation between the right colour of the grip at or
        /// before t and the left colour of the next; before the first grip its colour, after the
        /// last its colour; black when there are no grips.
        /// </summary>
        public Color ColourAt(double t)
        {
            if (m_grips.Count == 0) return Color.Black;
            if (double.IsNaN(t) || t <= m_grips[0].Parameter)
                return t < m_grips[0].Parameter || double.IsNaN(t) ? m_grips[0].ColourLeft : LastAt(t).ColourRight;
            var last = m_grips[m_grips.Count - 1];
            if (t >= last.Parameter) return last.ColourRight;
            int i = m_grips.Count - 1;
            while (m_grips[i].Parameter > t) i--;
            var a = m_grips[i];
            var b = m_grips[i + 1];
            double span = b.Parameter - a.Parameter;
            double f = span <= 0 ? 0 : (t - a.Parameter) / span;
            return Mix(a.ColourRight, b.ColourLeft, f);
        }

        GH_Grip LastAt(double t)
        {
            int i = 0;
            while (i + 1 < m_grips.Count && m_grips[i + 1].Parameter <= t) i++;
            return m_grips[i];
        }

        static Color Mix(Color a, Color b, double f)
        {
            Func<int, int, int> channel = (x, y) => Math.Max(0, Math.Min(255, (int)Math.Round(x + (y - x) * f, MidpointRounding.AwayFromZero)));
            return Color.FromArgb(channel(a.A, b.A), channel(a.R, b.R), channel(a.G, b.G), channel(a.B, b.B));
        }
    }
}
