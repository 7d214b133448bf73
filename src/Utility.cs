using System.Collections.Generic;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;

namespace MetaHopper
{
    static class Utility
    {
        /// <summary>
        /// Output keeps input order and count, one goo per object.
        /// </summary>
        public static List<IGH_Goo> ToGooTypes(this IEnumerable<object> data)
        {
            var ghGooTypes = new List<IGH_Goo>();

            foreach (var o in data)
            {
                if (o is IGH_Goo)
                {
                    // It's already a goo, just add it.
                    ghGooTypes.Add(o as IGH_Goo);
                }
                else
                {
                    // Not Goo? Wrap it.
                    ghGooTypes.Add(new GH_ObjectWrapper(o));
                }
            }
            return ghGooTypes;
        }

        /// <summary>
        /// Wildcard match of text against a pattern such as "Slider*" or "Pt?", case-insensitive.
        /// </summary>
        public static bool LikeOperator(string text, string pattern)
        {
            return Microsoft.VisualBasic.CompilerServices.LikeOperator.LikeString(text, pattern, Microsoft.VisualBasic.CompareMethod.Text);
        }
    }
}
