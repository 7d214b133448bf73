// Stand-in for the host's document objects: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Undo;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Base of everything that sits on a document: names, ids, attributes and its archive.
    /// </summary>
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        internal GH_Document m_document;
        Guid m_instanceGuid = Guid.NewGuid();

        protected GH_DocumentObject() { }

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; set; }
        public virtual string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public Guid InstanceGuid { get { return m_instanceGuid; } }
        internal void NewInstanceGuid(Guid id) { m_instanceGuid = id; }

        public abstract Guid ComponentGuid { get; }
        public virtual bool Obsolete { get { return false; } }
        public virtual GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected virtual Bitmap Icon { get { return null; } }
        public GH_IconDisplayMode IconDisplayMode { get; set; }

        public IGH_Attributes Attributes
        {
            get
            {
                if (m_attributes == null) CreateAttributes();
                return m_attributes;
            }
            set { m_attributes = value; }
        }

        public abstract void CreateAttributes();

        public virtual GH_Document OnPingDocument()
        {
            return m_document;
        }

        public void ExpirePreview(bool redraw)
        {
            if (redraw) Instances.RedrawAll();
        }

        public void RecordUndoEvent(string name, IGH_UndoAction action)
        {
            var doc = OnPingDocument();
            if (doc != null) doc.UndoUtil.RecordEvent(new GH_UndoRecord(name, action));
        }

        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }

        public virtual bool AppendMenuItems(ToolStripDropDown menu)
        {
            // Adds no items and returns false in this stub. In Grasshopper the base method fills
            // the object's standard context menu items.
            return false;
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click)
        {
            var item = new ToolStripMenuItem(text, null, click);
            menu.Items.Add(item);
            return item;
        }

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetGuid("InstanceGuid", InstanceGuid);
            writer.SetString("Name", Name ?? "");
            writer.SetString("NickName", NickName ?? "");
            writer.SetString("Description", Description ?? "");
            var attributes = writer.CreateChunk("Attributes");
            attributes.SetDrawingPointF("Pivot", Attributes.Pivot);
            attributes.SetDrawingRectangleF("Bounds", Attributes.Bounds);
            attributes.SetBoolean("Selected", Attributes.Selected);
            return true;
        }

        public virtual bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("InstanceGuid")) m_instanceGuid = reader.GetGuid("InstanceGuid");
            string text = null;
            if (reader.TryGetString("Name", ref text)) Name = text;
            if (reader.TryGetString("NickName", ref text)) NickName = text;
            if (reader.TryGetString("Description", ref text)) Description = text;
            var attributes = reader.FindChunk("Attributes");
            if (attributes != null)
            {
                if (attributes.ItemExists("Pivot")) Attributes.Pivot = attributes.GetDrawingPointF("Pivot");
                bool selected = false;
                if (attributes.TryGetBoolean("Selected", ref selected)) Attributes.Selected = selected;
                Attributes.ExpireLayout();
            }
            return true;
        }
    }

    /// <summary>
    /// An object that takes part in solutions: it can be locked, expired, and carries messages.
    /// </summary>
    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        bool m_locked;
        readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> m_messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
        internal bool m_expired = true;
        internal TimeSpan m_processorTime;

        protected GH_ActiveObject() { }
        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public virtual bool Locked
        {
            get { return m_locked; }
            set { m_locked = value; }
        }

        public TimeSpan ProcessorTime { get { return m_processorTime; } }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            var list = new List<string>();
            foreach (var m in m_messages)
                if (m.Key == level) list.Add(m.Value);
            return list;
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            m_messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        internal void ClearRuntimeMessages() { m_messages.Clear(); }

        /// <summary>Expires this object and everything downstream; with recompute, a solution follows.</summary>
        public virtual void ExpireSolution(bool recompute)
        {
            ExpireDownstream(new HashSet<IGH_ActiveObject>());
            var doc = OnPingDocument();
            if (recompute && doc != null) doc.NewSolution(false);
        }

        /// <summary>Expires this object and its recipients' objects; an input param expires its component.</summary>
        internal void ExpireDownstream(HashSet<IGH_ActiveObject> seen)
        {
            var input = this as IGH_Param;
            if (input != null && input.Kind == GH_ParamKind.input)
            {
                ((GH_ActiveObject)GH_Document.TopLevel(input)).ExpireDownstream(seen);
                return;
            }
            if (!seen.Add(this)) return;
            m_expired = true;
            foreach (var param in OutputParams())
                foreach (var recipient in param.Recipients)
                {
                    var target = GH_Document.TopLevel(recipient) as GH_ActiveObject;
                    if (target != null) target.ExpireDownstream(seen);
                }
        }

        /// <summary>True when potentialSource lies upstream of this object through wires.</summary>
        public bool DependsOn(IGH_ActiveObject potentialSource)
        {
            var seen = new HashSet<IGH_ActiveObject>();
            var todo = new Stack<IGH_ActiveObject>();
            todo.Push(this);
            while (todo.Count > 0)
            {
                var current = todo.Pop() as GH_ActiveObject;
                if (current == null || !seen.Add(current)) continue;
                foreach (var input in current.InputParams())
                    foreach (var source in input.Sources)
                    {
                        var owner = GH_Document.TopLevel(source);
                        if (source == potentialSource || owner == potentialSource) return true;
                        todo.Push(owner as IGH_ActiveObject);
                    }
            }
            return false;
        }

        internal abstract IEnumerable<IGH_Param> InputParams();
        internal abstract IEnumerable<IGH_Param> OutputParams();
        internal abstract void ComputeData();
        internal abstract void ClearData();

        internal void Solve()
        {
            m_expired = false;
            ClearRuntimeMessages();
            if (Locked)
            {
                ClearData();
                return;
            }
            var watch = System.Diagnostics.Stopwatch.StartNew();
            ComputeData();
            m_processorTime = watch.Elapsed;
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetBoolean("Locked", Locked);
            var preview = this as IGH_PreviewObject;
            if (preview != null) writer.SetBoolean("Hidden", preview.Hidden);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            bool flag = false;
            if (reader.TryGetBoolean("Locked", ref flag)) Locked = flag;
            var preview = this as IGH_PreviewObject;
            if (preview != null && reader.TryGetBoolean("Hidden", ref flag)) preview.Hidden = flag;
            return true;
        }
    }
}
