using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel.Special;

namespace MetaHopper
{
    /// <summary>
    /// Labels groups with scribbles of their nicknames.
    /// </summary>
    internal static class LabelGroups
    {
        /// <summary>
        /// Adds, for each group, a scribble holding its nickname just above its top left corner.
        /// </summary>
        internal static void LabelGroupsFunction(List<GH_Group> groups)
        {
            var doc = Instances.ActiveCanvas.Document;
            foreach (var group in groups)
            {
                var scribble = new GH_Scribble();
                scribble.Text = group.NickName;
                SetScribble.RecomputeLayout(scribble);
                var bounds = group.Attributes.Bounds;
                scribble.Attributes.Pivot = new PointF(bounds.Left, bounds.Top - (scribble.D.Y - scribble.A.Y));
                scribble.Attributes.ExpireLayout();
                doc.AddObject(scribble, false);
            }
            Instances.ActiveCanvas.Refresh();
        }
    }
}
