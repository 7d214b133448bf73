// Stand-in for the host's font server: written for this project, not the host's code.
using System;
using System.Drawing;

namespace Grasshopper.Kernel
{
    /// <summary>Fonts for the canvas, in the generic sans serif family unless asked otherwise.</summary>
    public static class GH_FontServer
    {
        static Font s_small, s_standard, s_standardBold;

        public static Font Small { get { return s_small ?? (s_small = new Font(FontFamily.GenericSansSerif, 6f, FontStyle.Regular)); } }
        public static Font Standard { get { return s_standard ?? (s_standard = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular)); } }
        public static Font StandardBold { get { return s_standardBold ?? (s_standardBold = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold)); } }

        /// <summary>A font of the named family; a family that cannot be made gives the generic sans serif.</summary>
        public static Font NewFont(string family, float size, FontStyle style)
        {
            if (!string.IsNullOrEmpty(family))
            {
                try { return new Font(family, size, style); }
                catch (ArgumentException) { }
            }
            return new Font(FontFamily.GenericSansSerif, size, style);
        }

        /// <summary>A regular font of the family (the generic sans serif when the family is null or fails).</summary>
        public static Font NewFont(FontFamily family, float size)
        {
            if (family != null)
            {
                try { return new Font(family, size, FontStyle.Regular); }
                catch (ArgumentException) { }
            }
            return new Font(FontFamily.GenericSansSerif, size, FontStyle.Regular);
        }
    }
}
