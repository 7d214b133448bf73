// Stand-in for the host's scribbles, sketches, groups and clusters: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Special
{
    public enum GH_GroupBorder { Box = 1, Blob = 2, Rectangles = 3 }

    /// <summary>
    /// Attributes of the objects that are not active: the bounds come from the owner, and moving
    /// the pivot moves the owner.
    /// </summary>
    internal class GH_AnnotationAttributes : GH_Attributes<IGH_DocumentObject>
    {
        readonly Func<RectangleF> m_bounds;
        readonly Action<SizeF> m_move;

        internal GH_AnnotationAttributes(IGH_DocumentObject owner, Func<RectangleF> bounds, Action<SizeF> move) : base(owner)
        {
            m_bounds = bounds;
            m_move = move;
        }

        public override PointF Pivot
        {
            get { return m_bounds().Location; }
            set
            {
                var old = m_bounds().Location;
                if (m_move != null) m_move(new SizeF(value.X - old.X, value.Y - old.Y));
            }
        }

        protected override void Layout() { Bounds = m_bounds(); }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel != GH_CanvasChannel.Objects) return;
            var group = Owner as GH_Group;
            var scribble = Owner as GH_Scribble;
            var markup = Owner as GH_Markup;
            // Every group is filled as one plain rectangle over its bounds, whatever its Border,
            // unlike Grasshopper, where the Blob and Rectangles borders draw other shapes.
            if (group != null)
                using (var brush = new SolidBrush(group.Colour)) graphics.FillRectangle(brush, Bounds);
            if (scribble != null)
                graphics.DrawString(scribble.Text ?? "", scribble.Font, Brushes.Black, scribble.A);
            if (markup != null)
                using (var pen = new Pen(Color.Black, 2f))
                    foreach (var mark in markup.Marks.Where(m => m != null && m.Count > 1))
                        graphics.DrawLines(pen, mark.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray());
        }
    }

    /// <summary>A text note on the canvas, placed by its four corners A, B, C, D.</summary>
    public class GH_Scribble : GH_DocumentObject
    {
        readonly PointF[] m_corners = { new PointF(0, 0), new PointF(100, 0), new PointF(100, 20), new PointF(0, 20) };

        public GH_Scribble() : base("Scribble", "Scribble", "A canvas scribble", "Params", "Util") { Text = "Double click to edit"; }

        public override Guid ComponentGuid { get { return new Guid("2afd190d-00af-508e-917b-6a01c9769ea4"); } }
        public string Text { get; set; }
        public Font Font { get; set; } = GH_FontServer.NewFont("Arial", 25f, FontStyle.Regular);
        public PointF[] Corners { get { return m_corners; } }
        public PointF A { get { return m_corners[0]; } }
        public PointF B { get { return m_corners[1]; } }
        public PointF C { get { return m_corners[2]; } }
        public PointF D { get { return m_corners[3]; } }

        public override void CreateAttributes()
        {
            m_attributes = new GH_AnnotationAttributes(this, CornerBounds, Move);
        }

        RectangleF CornerBounds()
        {
            float left = m_corners.Min(p => p.X), top = m_corners.Min(p => p.Y);
            return RectangleF.FromLTRB(left, top, m_corners.Max(p => p.X), m_corners.Max(p => p.Y));
        }

        void Move(SizeF offset)
        {
            for (int i = 0; i < 4; i++) m_corners[i] = new PointF(m_corners[i].X + offset.Width, m_corners[i].Y + offset.Height);
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetString("Text", Text ?? "");
            writer.SetString("FontFamily", Font.FontFamily.Name);
            writer.SetSingle("FontSize", Font.Size);
            for (int i = 0; i < 4; i++) writer.SetDrawingPointF("Corner", i, m_corners[i]);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            Text = reader.GetString("Text");
            Font = GH_FontServer.NewFont(reader.GetString("FontFamily"), reader.GetSingle("FontSize"), FontStyle.Regular);
            for (int i = 0; i < 4; i++) m_corners[i] = reader.GetDrawingPointF("Corner", i);
            return true;
        }
    }

    /// <summary>A sketch drawn on the canvas: polylines.</summary>
    public class GH_Markup : GH_DocumentObject
    {
        public GH_Markup() : base("Sketch", "Sketch", "A canvas sketch", "Params", "Util") { }

        public override Guid ComponentGuid { get { return new Guid("e460a7dc-029c-5085-bbd8-5f6c3438ce3b"); } }
        public List<Polyline> Marks { get; } = new List<Polyline>();

        public override void CreateAttributes()
        {
            m_attributes = new GH_AnnotationAttributes(this, MarkBounds, null);
        }

        RectangleF MarkBounds()
        {
            var points = Marks.Where(m => m != null).SelectMany(m => m).ToList();
            if (points.Count == 0) return RectangleF.Empty;
            return RectangleF.FromLTRB((float)points.Min(p => p.X), (float)points.Min(p => p.Y), (float)points.Max(p => p.X), (float)points.Max(p => p.Y));
        }
    }

    /// <summary>A set of sketches.</summary>
    public class GH_MarkupCollection : List<GH_Markup>
    {
    }

    /// <summary>A coloured group of objects, kept by their instance ids.</summary>
    public class GH_Group : GH_DocumentObject
    {
        readonly List<Guid> m_ids = new List<Guid>();
        RectangleF m_bounds;

        public GH_Group() : base("Group", "Group", "A group of objects", "Params", "Util")
        {
            NickName = "";
            Colour = Color.FromArgb(150, 170, 135, 255);
            Border = GH_GroupBorder.Box;
        }

        public override Guid ComponentGuid { get { return new Guid("b2abbca9-a6e6-5612-bc0f-8e923fc3008b"); } }
        public GH_GroupBorder Border { get; set; }
        public Color Colour { get; set; }

        public void AddObject(Guid id)
        {
            if (!m_ids.Contains(id)) m_ids.Add(id);
        }

        /// <summary>The members, resolved in the group's document.</summary>
        public List<IGH_DocumentObject> Objects()
        {
            var doc = OnPingDocument();
            if (doc == null) return new List<IGH_DocumentObject>();
            return m_ids.Select(id => doc.FindObject(id)).Where(o => o != null).ToList();
        }

        /// <summary>The members, and the members of groups among them, at any depth.</summary>
        public List<IGH_DocumentObject> ObjectsRecursive()
        {
            var all = new List<IGH_DocumentObject>();
            var todo = new Queue<GH_Group>();
            todo.Enqueue(this);
            var seen = new HashSet<GH_Group> { this };
            while (todo.Count > 0)
                foreach (var o in todo.Dequeue().Objects())
                {
                    var group = o as GH_Group;
                    if (group != null) { if (seen.Add(group)) todo.Enqueue(group); }
                    else if (!all.Contains(o)) all.Add(o);
                }
            return all;
        }

        /// <summary>Recomputes the bounds around the members.</summary>
        public void ExpireCaches()
        {
            var members = Objects();
            m_bounds = RectangleF.Empty;
            foreach (var o in members)
            {
                o.Attributes.PerformLayout();
                m_bounds = m_bounds.IsEmpty ? o.Attributes.Bounds : RectangleF.Union(m_bounds, o.Attributes.Bounds);
            }
            if (!m_bounds.IsEmpty) m_bounds.Inflate(6f, 6f);
            Attributes.PerformLayout();
        }

        public override void CreateAttributes()
        {
            // No move action is given, so setting a group's pivot moves neither the group nor its
            // members, unlike Grasshopper, where dragging a group drags the objects in it.
            m_attributes = new GH_AnnotationAttributes(this, () => m_bounds, null);
        }

        public override void AddedToDocument(GH_Document document) { ExpireCaches(); }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetInt32("Border", (int)Border);
            writer.SetDrawingColor("Colour", Colour);
            writer.SetInt32("ID_Count", m_ids.Count);
            for (int i = 0; i < m_ids.Count; i++) writer.SetGuid("ID", i, m_ids[i]);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            Border = (GH_GroupBorder)reader.GetInt32("Border");
            Colour = reader.GetDrawingColor("Colour");
            m_ids.Clear();
            int count = reader.GetInt32("ID_Count");
            for (int i = 0; i < count; i++) m_ids.Add(reader.GetGuid("ID", i));
            return true;
        }
    }

    /// <summary>A component that holds a document of its own.</summary>
    public class GH_Cluster : GH_Component, IGH_DocumentOwner
    {
        readonly GH_Document m_inner = new GH_Document();

        public GH_Cluster() : base("Cluster", "Cluster", "Contains a cluster of objects", "Params", "Util")
        {
            m_inner.Owner = this;
        }

        public override Guid ComponentGuid { get { return new Guid("fbea00b5-0b9c-58a1-8494-a163e4930780"); } }

        /// <summary>
        /// The password is ignored and the inner document is always returned, whereas Grasshopper's
        /// cluster gives no document when the password of a locked cluster is wrong.
        /// </summary>
        public GH_Document Document(string password) { return m_inner; }

        public GH_Document OwnerDocument() { return OnPingDocument(); }

        /// <summary>
        /// No params are registered and SolveInstance does nothing, so the inner document is never
        /// solved here, unlike a Grasshopper cluster, which runs its inner document between its
        /// input and output params.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager) { }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
        protected override void SolveInstance(IGH_DataAccess DA) { }
    }
}
