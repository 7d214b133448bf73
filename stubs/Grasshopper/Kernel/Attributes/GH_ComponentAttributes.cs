// Stand-in for the host's component and param attributes: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>A body laid out from the pivot, with its params' own attributes along its edges.</summary>
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        const float Row = 20f;

        public GH_ComponentAttributes(IGH_Component owner) : base(owner) { }

        protected override void Layout()
        {
            var inputs = Owner.Params.Input;
            var outputs = Owner.Params.Output;
            // Widths come from TextWidth's estimate of 6 units per character plus 10, not from
            // measuring text in a font as the host does. A nickname "abc" gives 6*3+10 = 28, and a
            // side with no params is 6 wide.
            float inWidth = inputs.Count == 0 ? 6f : inputs.Max(p => TextWidth(p.NickName));
            float outWidth = outputs.Count == 0 ? 6f : outputs.Max(p => TextWidth(p.NickName));
            float nameWidth = Math.Max(24f, TextWidth(Owner.NickName));
            float height = Row * Math.Max(1, Math.Max(inputs.Count, outputs.Count));
            var body = new RectangleF(Pivot.X, Pivot.Y, inWidth + nameWidth + outWidth, height);
            PlaceParams(inputs, body.Left, inWidth, body);
            PlaceParams(outputs, body.Right - outWidth, outWidth, body);
            Bounds = body;
        }

        static void PlaceParams(System.Collections.Generic.List<IGH_Param> list, float x, float width, RectangleF body)
        {
            for (int i = 0; i < list.Count; i++)
            {
                float h = body.Height / list.Count;
                var box = new RectangleF(x, body.Top + i * h, width, h);
                list[i].Attributes.Pivot = new PointF(box.Left + box.Width / 2, box.Top + box.Height / 2);
                list[i].Attributes.Bounds = box;
            }
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                // Wires come out as straight lines from each source's output grip, where the host
                // draws them as curves.
                foreach (var input in Owner.Params.Input) RenderIncomingWires(input, graphics);
                return;
            }
            if (channel != GH_CanvasChannel.Objects) return;
            // Only the locked and normal palettes are used, so warnings and errors leave the body
            // uncoloured, unlike the host, which shows them orange and red.
            var capsule = GH_Capsule.CreateCapsule(Bounds, Owner.Locked ? GH_Palette.Locked : GH_Palette.Normal);
            capsule.Render(graphics, Selected, Owner.Locked, Owner.Hidden);
            capsule.Dispose();
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.DrawString(Owner.NickName ?? "", GH_FontServer.Standard, Brushes.Black, Bounds, format);
                foreach (var p in Owner.Params.Input.Concat(Owner.Params.Output))
                    graphics.DrawString(p.NickName ?? "", GH_FontServer.Small, Brushes.Black, p.Attributes.Bounds, format);
            }
        }
    }

    /// <summary>A free-standing param: a box around its nickname.</summary>
    public class GH_FloatingParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_FloatingParamAttributes(IGH_Param owner) : base(owner) { }

        protected override void Layout()
        {
            float width = Math.Max(50f, TextWidth(Owner.NickName));
            Bounds = new RectangleF(Pivot.X - width / 2, Pivot.Y - 10f, width, 20f);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                RenderIncomingWires(Owner, graphics);
                return;
            }
            if (channel != GH_CanvasChannel.Objects) return;
            var capsule = GH_Capsule.CreateTextCapsule(Bounds, Bounds, Owner.Locked ? GH_Palette.Locked : GH_Palette.Normal, Owner.NickName ?? "", GH_FontServer.Standard, 3, 0);
            capsule.Render(graphics, Selected, Owner.Locked, false);
            capsule.Dispose();
        }
    }

    /// <summary>A param that is an input or output of a component; its component lays it out.</summary>
    internal class GH_LinkedParamAttributes : GH_Attributes<IGH_Param>
    {
        readonly IGH_Component m_parent;

        internal GH_LinkedParamAttributes(IGH_Param owner, IGH_Component parent) : base(owner) { m_parent = owner == null ? null : parent; }

        protected override void Layout()
        {
            if (m_parent != null) m_parent.Attributes.PerformLayout();
        }
    }
}
