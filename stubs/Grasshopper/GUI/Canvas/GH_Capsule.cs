// Stand-in for the host's capsules (rounded boxes): written for this project, not the host's code.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grasshopper.GUI.Canvas
{
    /// <summary>The fill, edge and text colours a capsule is drawn with.</summary>
    public class GH_PaletteStyle
    {
        internal GH_PaletteStyle(Color fill, Color edge, Color text)
        {
            Fill = fill;
            Edge = edge;
            Text = text;
        }

        public Color Fill { get; set; }
        public Color Edge { get; set; }
        public Color Text { get; set; }
    }

    /// <summary>A rounded box, optionally with centred text, drawn with System.Drawing.</summary>
    public class GH_Capsule : IDisposable
    {
        GH_CapsuleRenderEngine m_engine;
        GraphicsPath m_path;

        GH_Capsule(RectangleF box, RectangleF textBox, GH_Palette palette, string text, Font font, int radius, int highlight)
        {
            Box = box;
            TextBox = textBox;
            Palette = palette;
            Text = text;
            Font = font;
            Radius = Math.Max(0, radius);
            Highlight = Math.Max(0, highlight);
        }

        internal RectangleF Box { get; private set; }
        internal RectangleF TextBox { get; private set; }
        internal GH_Palette Palette { get; private set; }
        internal string Text { get; private set; }
        internal Font Font { get; private set; }
        internal int Radius { get; private set; }
        internal int Highlight { get; private set; }
        internal bool IsDisposed { get; private set; }

        /// <summary>A capsule with corner radius 3 and no highlight.</summary>
        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette)
        {
            return CreateCapsule(box, palette, 3, 0);
        }

        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette, int radius, int highlight)
        {
            return new GH_Capsule(box, box, palette, null, null, radius, highlight);
        }

        /// <summary>A capsule whose text is drawn centred in textbox.</summary>
        public static GH_Capsule CreateTextCapsule(RectangleF box, RectangleF textbox, GH_Palette palette, string text, Font font, int radius, int highlight)
        {
            return new GH_Capsule(box, textbox, palette, text, font, radius, highlight);
        }

        /// <summary>The drawing steps one at a time.</summary>
        public GH_CapsuleRenderEngine RenderEngine
        {
            get
            {
                if (m_engine == null) m_engine = new GH_CapsuleRenderEngine(this);
                return m_engine;
            }
        }

        /// <summary>Background, highlight, outline and text in the implied style of the palette.</summary>
        public void Render(Graphics g, bool selected, bool locked, bool hidden)
        {
            var style = GH_CapsuleRenderEngine.GetImpliedStyle(Palette, selected, locked, false);
            if (hidden) style.Fill = GH_CapsuleRenderEngine.Blend(style.Fill, Color.Black, 0.15f);
            var engine = RenderEngine;
            engine.RenderBackground(g, 1f, style);
            if (Highlight > 0) engine.RenderHighlight(g);
            engine.RenderOutlines(g, 1f, style);
            engine.RenderText(g, style.Text);
        }

        /// <summary>The rounded outline of the box (made once).</summary>
        internal GraphicsPath Path
        {
            get
            {
                if (m_path == null) m_path = RoundedPath(Box, Radius);
                return m_path;
            }
        }

        internal static GraphicsPath RoundedPath(RectangleF box, float radius)
        {
            var path = new GraphicsPath();
            float r = Math.Min(radius, Math.Min(box.Width, box.Height) / 2f);
            if (r <= 0.01f)
            {
                path.AddRectangle(box);
                return path;
            }
            float d = 2f * r;
            path.AddArc(box.Left, box.Top, d, d, 180f, 90f);
            path.AddArc(box.Right - d, box.Top, d, d, 270f, 90f);
            path.AddArc(box.Right - d, box.Bottom - d, d, d, 0f, 90f);
            path.AddArc(box.Left, box.Bottom - d, d, d, 90f, 90f);
            path.CloseFigure();
            return path;
        }

        internal bool Drawable
        {
            get { return !IsDisposed && Box.Width > 0 && Box.Height > 0; }
        }

        public void Dispose()
        {
            if (m_path != null) m_path.Dispose();
            m_path = null;
            IsDisposed = true;
        }
    }

    /// <summary>Draws the parts of one capsule.</summary>
    public class GH_CapsuleRenderEngine
    {
        readonly GH_Capsule m_capsule;

        internal GH_CapsuleRenderEngine(GH_Capsule capsule) { m_capsule = capsule; }

        /// <summary>
        /// The colours of a palette: selected tints the fill green, locked fades it towards grey.
        /// The warnings flag is accepted and has no effect in this stand-in.
        /// </summary>
        public static GH_PaletteStyle GetImpliedStyle(GH_Palette palette, bool selected, bool locked, bool warnings)
        {
            GH_PaletteStyle style;
            switch (palette)
            {
                case GH_Palette.Black: style = new GH_PaletteStyle(Color.FromArgb(40, 40, 40), Color.Black, Color.White); break;
                case GH_Palette.Grey: style = new GH_PaletteStyle(Color.FromArgb(150, 150, 150), Color.FromArgb(60, 60, 60), Color.Black); break;
                case GH_Palette.Locked: style = new GH_PaletteStyle(Color.FromArgb(190, 190, 190), Color.FromArgb(110, 110, 110), Color.FromArgb(90, 90, 90)); break;
                default: style = new GH_PaletteStyle(Color.FromArgb(220, 220, 220), Color.FromArgb(50, 50, 50), Color.Black); break;
            }
            if (selected)
            {
                style.Fill = Blend(style.Fill, Color.FromArgb(110, 200, 40), 0.5f);
                style.Edge = Blend(style.Edge, Color.FromArgb(0, 90, 0), 0.6f);
            }
            if (locked)
            {
                style.Fill = Blend(style.Fill, Color.FromArgb(180, 180, 180), 0.5f);
                style.Text = Blend(style.Text, Color.FromArgb(120, 120, 120), 0.5f);
            }
            return style;
        }

        internal static Color Blend(Color a, Color b, float t)
        {
            Func<int, int, int> mix = (x, y) => Math.Max(0, Math.Min(255, (int)Math.Round(x + (y - x) * t)));
            return Color.FromArgb(mix(a.A, b.A), mix(a.R, b.R), mix(a.G, b.G), mix(a.B, b.B));
        }

        /// <summary>Fills the rounded box with the style's fill colour.</summary>
        public void RenderBackground(Graphics g, float zoom, GH_PaletteStyle style)
        {
            if (!m_capsule.Drawable || style == null) return;
            using (var brush = new SolidBrush(style.Fill)) g.FillPath(brush, m_capsule.Path);
        }

        /// <summary>A translucent white band over the top of the box, as high as the highlight.</summary>
        public void RenderHighlight(Graphics g)
        {
            if (!m_capsule.Drawable || m_capsule.Highlight <= 0) return;
            var box = m_capsule.Box;
            var band = new RectangleF(box.Left, box.Top, box.Width, Math.Min(box.Height, m_capsule.Highlight));
            var state = g.Save();
            try
            {
                g.SetClip(m_capsule.Path, CombineMode.Intersect);
                using (var brush = new SolidBrush(Color.FromArgb(70, Color.White))) g.FillRectangle(brush, band);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>Draws the rounded outline, at least one screen pixel wide.</summary>
        public void RenderOutlines(Graphics g, float zoom, GH_PaletteStyle style)
        {
            if (!m_capsule.Drawable || style == null) return;
            float width = zoom > 0 ? Math.Max(1f, 1f / zoom) : 1f;
            using (var pen = new Pen(style.Edge, width)) g.DrawPath(pen, m_capsule.Path);
        }

        /// <summary>Fills the box with a colour: a plain rectangle when drawAsBox, else rounded.</summary>
        public void RenderBackground_Alternative(Graphics g, Color colour, bool drawAsBox)
        {
            if (!m_capsule.Drawable) return;
            using (var brush = new SolidBrush(colour))
            {
                if (drawAsBox) g.FillRectangle(brush, m_capsule.Box);
                else g.FillPath(brush, m_capsule.Path);
            }
        }

        /// <summary>Draws the capsule's text centred in its text box (nothing if it has none).</summary>
        public void RenderText(Graphics g, Color colour)
        {
            if (m_capsule.IsDisposed || string.IsNullOrEmpty(m_capsule.Text)) return;
            var font = m_capsule.Font ?? Grasshopper.Kernel.GH_FontServer.Standard;
            using (var brush = new SolidBrush(colour))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None })
            {
                format.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                g.DrawString(m_capsule.Text, font, brush, m_capsule.TextBox, format);
            }
        }
    }
}
