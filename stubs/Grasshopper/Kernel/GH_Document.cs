// Stand-in for the host's document and its solution: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Undo;

namespace Grasshopper.Kernel
{
    public class GH_SolutionEventArgs : EventArgs
    {
        internal GH_SolutionEventArgs(GH_Document document) { Document = document; }
        public GH_Document Document { get; private set; }
    }

    /// <summary>
    /// The objects of one definition, in order, and the solution that computes them.
    /// </summary>
    public class GH_Document
    {
        public delegate void GH_ScheduleDelegate(GH_Document doc);
        public delegate void SolutionEndEventHandler(object sender, GH_SolutionEventArgs e);

        /// <summary>How many solutions one run may chain, so that a loop cannot hang.</summary>
        const int SolutionBound = 50;

        readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
        readonly Queue<GH_ScheduleDelegate> m_scheduled = new Queue<GH_ScheduleDelegate>();
        readonly GH_UndoUtil m_undo = new GH_UndoUtil();
        bool m_solving;
        bool m_again;

        public event EventHandler ObjectsAdded;
        public event EventHandler ObjectsDeleted;
        public event SolutionEndEventHandler SolutionEnd;

        public IList<IGH_DocumentObject> Objects { get { return m_objects.AsReadOnly(); } }
        public int ObjectCount { get { return m_objects.Count; } }
        public string FilePath { get; set; }
        public IGH_DocumentOwner Owner { get; internal set; }
        public GH_UndoUtil UndoUtil { get { return m_undo; } }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(FilePath) ? "unnamed" : Path.GetFileNameWithoutExtension(FilePath); }
        }

        public TimeSpan ObjectSpan
        {
            get
            {
                var span = TimeSpan.Zero;
                foreach (var o in ActiveObjects()) span += o.ProcessorTime;
                return span;
            }
        }

        public void AddObject(IGH_DocumentObject obj, bool update, int index = -1)
        {
            if (obj == null || m_objects.Contains(obj)) return;
            if (index < 0 || index > m_objects.Count) m_objects.Add(obj);
            else m_objects.Insert(index, obj);
            var documentObject = obj as GH_DocumentObject;
            if (documentObject != null) documentObject.m_document = this;
            obj.Attributes.PerformLayout();
            obj.AddedToDocument(this);
            if (ObjectsAdded != null) ObjectsAdded(this, EventArgs.Empty);
            var active = obj as IGH_ActiveObject;
            if (active != null) active.ExpireSolution(false);
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Remove(obj)) return false;
            var active = obj as GH_ActiveObject;
            if (active != null)
            {
                foreach (var input in active.InputParams()) input.RemoveAllSources();
                foreach (var output in active.OutputParams())
                    foreach (var recipient in output.Recipients.ToList()) recipient.RemoveSource(output);
            }
            obj.RemovedFromDocument(this);
            var documentObject = obj as GH_DocumentObject;
            if (documentObject != null) documentObject.m_document = null;
            if (ObjectsDeleted != null) ObjectsDeleted(this, EventArgs.Empty);
            return true;
        }

        public List<IGH_ActiveObject> ActiveObjects()
        {
            return m_objects.OfType<IGH_ActiveObject>().ToList();
        }

        public List<IGH_DocumentObject> SelectedObjects()
        {
            return m_objects.Where(o => o.Attributes.Selected).ToList();
        }

        public void SelectAll()
        {
            foreach (var o in m_objects) o.Attributes.Selected = true;
        }

        public void DeselectAll()
        {
            foreach (var o in m_objects) o.Attributes.Selected = false;
        }

        public void TranslateObjects(Size offset, bool selectionOnly)
        {
            foreach (var o in m_objects)
            {
                if (selectionOnly && !o.Attributes.Selected) continue;
                var pivot = o.Attributes.Pivot;
                o.Attributes.Pivot = new PointF(pivot.X + offset.Width, pivot.Y + offset.Height);
                o.Attributes.ExpireLayout();
                o.Attributes.PerformLayout();
            }
        }

        /// <summary>Gives every object, and every param of a component, a new instance id.</summary>
        public void MutateAllIds()
        {
            foreach (var o in m_objects)
            {
                ((GH_DocumentObject)o).NewInstanceGuid(Guid.NewGuid());
                var component = o as IGH_Component;
                if (component == null) continue;
                foreach (var p in component.Params.Input.Concat(component.Params.Output))
                    ((GH_DocumentObject)p).NewInstanceGuid(Guid.NewGuid());
            }
        }

        public RectangleF BoundingBox(bool includeRuntimeMessages)
        {
            var box = RectangleF.Empty;
            foreach (var o in m_objects)
            {
                o.Attributes.PerformLayout();
                box = box.IsEmpty ? o.Attributes.Bounds : RectangleF.Union(box, o.Attributes.Bounds);
            }
            return box;
        }

        /// <summary>Marks every active object expired.</summary>
        public void ExpireSolution()
        {
            foreach (var o in m_objects.OfType<GH_ActiveObject>()) o.m_expired = true;
        }

        /// <summary>
        /// Solves every expired, unlocked object, sources before recipients, then raises SolutionEnd
        /// and runs the scheduled callbacks, each followed by a new solution.
        /// </summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects) ExpireSolution();
            if (m_solving)
            {
                m_again = true;
                return;
            }
            m_solving = true;
            try
            {
                int count = 0;
                do
                {
                    m_again = false;
                    var visited = new HashSet<GH_ActiveObject>();
                    foreach (var o in m_objects.OfType<GH_ActiveObject>().ToList()) SolveObject(o, visited);
                    if (SolutionEnd != null) SolutionEnd(this, new GH_SolutionEventArgs(this));
                    if (!m_again && m_scheduled.Count > 0)
                    {
                        var callback = m_scheduled.Dequeue();
                        if (callback != null) callback(this);
                        m_again = true;
                    }
                } while (m_again && ++count < SolutionBound);
                if (count >= SolutionBound) m_scheduled.Clear();
            }
            finally
            {
                m_solving = false;
            }
        }

        void SolveObject(GH_ActiveObject obj, HashSet<GH_ActiveObject> visited)
        {
            if (!obj.m_expired || !m_objects.Contains(obj) || !visited.Add(obj)) return;
            foreach (var input in obj.InputParams())
                foreach (var source in input.Sources)
                {
                    var upstream = TopLevel(source) as GH_ActiveObject;
                    if (upstream != null) SolveObject(upstream, visited);
                }
            obj.Solve();
        }

        public void ScheduleSolution(int delay)
        {
            ScheduleSolution(delay, null);
        }

        /// <summary>Queues a callback that runs after the running solution, or at once if none runs.</summary>
        public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
        {
            // The delay argument is ignored in this stub: the callback is queued and, when no
            // solution is running, a new one starts at once. In Grasshopper, a scheduled solution
            // starts only after the given number of milliseconds.
            m_scheduled.Enqueue(callback);
            if (!m_solving) NewSolution(false);
        }

        /// <summary>The document object a param belongs to: its component, or itself.</summary>
        internal static IGH_DocumentObject TopLevel(IGH_Param param)
        {
            var owner = ((IGH_ParamCore)param).Owner;
            return owner != null ? (IGH_DocumentObject)owner : param;
        }

        /// <summary>Finds a top-level object or a component's param by its instance id.</summary>
        internal IGH_DocumentObject FindObject(Guid id)
        {
            foreach (var o in m_objects)
            {
                if (o.InstanceGuid == id) return o;
                var component = o as IGH_Component;
                if (component == null) continue;
                foreach (var p in component.Params.Input.Concat(component.Params.Output))
                    if (p.InstanceGuid == id) return p;
            }
            return null;
        }
    }
}
