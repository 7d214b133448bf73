// Stand-in for the host's parameters: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// A parameter: floating on the document, or an input or output of a component. Its data are
    /// its sources' data converted to its type.
    /// </summary>
    /// <summary>What the stand-in's solution and archive need of every param.</summary>
    internal interface IGH_ParamCore
    {
        IGH_Component Owner { get; set; }
        GH_ParamKind Kind { set; }
        List<Guid> PendingSources { get; set; }
        void ClearData();
        void CollectData();
        void ClearRuntimeMessages();
        void SetDefault(object value);
        bool AddValue(object value, GH_Path path);
        void EnsureBranch(GH_Path path);
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_PreviewObject, IGH_ParamCore where T : class, IGH_Goo
    {
        internal IGH_Component m_owner;
        internal GH_ParamKind m_kind = GH_ParamKind.floating;
        readonly List<IGH_Param> m_sources = new List<IGH_Param>();
        readonly List<IGH_Param> m_recipients = new List<IGH_Param>();
        internal GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param() { }
        protected GH_Param(string name, string nickname, string description, string category, string subCategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subCategory)
        {
            Access = access;
        }

        public Type Type { get { return typeof(T); } }
        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public bool Hidden { get; set; }
        public GH_ParamKind Kind { get { return m_kind; } }
        public IList<IGH_Param> Sources { get { return m_sources; } }
        public IList<IGH_Param> Recipients { get { return m_recipients; } }
        public int SourceCount { get { return m_sources.Count; } }
        public IGH_Structure VolatileData { get { return m_data; } }
        public GH_ParamWireDisplay WireDisplay { get; set; }

        public override GH_Document OnPingDocument()
        {
            return m_owner != null ? m_owner.OnPingDocument() : base.OnPingDocument();
        }

        public override void CreateAttributes()
        {
            m_attributes = new GH_FloatingParamAttributes(this);
        }

        public void AddSource(IGH_Param source)
        {
            if (source == null || m_sources.Contains(source)) return;
            m_sources.Add(source);
            source.Recipients.Add(this);
            ExpireSolution(false);
        }

        public void RemoveSource(IGH_Param source)
        {
            if (m_sources.Remove(source)) source.Recipients.Remove(this);
            ExpireSolution(false);
        }

        public void RemoveSource(Guid sourceId)
        {
            var source = m_sources.FirstOrDefault(s => s.InstanceGuid == sourceId);
            if (source != null) RemoveSource(source);
        }

        public void RemoveAllSources()
        {
            foreach (var source in m_sources.ToList()) RemoveSource(source);
        }

        /// <summary>Puts newSource where the source with oldSourceId stands in the list of sources.</summary>
        public void ReplaceSource(Guid oldSourceId, IGH_Param newSource)
        {
            int index = m_sources.FindIndex(s => s.InstanceGuid == oldSourceId);
            if (index < 0) return;
            m_sources[index].Recipients.Remove(this);
            m_sources[index] = newSource;
            newSource.Recipients.Add(this);
            ExpireSolution(false);
        }

        IGH_Component IGH_ParamCore.Owner { get { return m_owner; } set { m_owner = value; } }
        GH_ParamKind IGH_ParamCore.Kind { set { m_kind = value; } }
        void IGH_ParamCore.ClearData() { ClearData(); }
        void IGH_ParamCore.CollectData() { CollectData(); }
        void IGH_ParamCore.ClearRuntimeMessages() { ClearRuntimeMessages(); }
        void IGH_ParamCore.SetDefault(object value) { SetDefault(value); }
        bool IGH_ParamCore.AddValue(object value, GH_Path path) { return AddValue(value, path); }
        void IGH_ParamCore.EnsureBranch(GH_Path path) { EnsureBranch(path); }
        internal virtual void SetDefault(object value) { }

        internal override IEnumerable<IGH_Param> InputParams() { return new IGH_Param[] { this }; }
        internal override IEnumerable<IGH_Param> OutputParams() { return new IGH_Param[] { this }; }
        internal override void ClearData() { m_data.Clear(); }
        internal override void ComputeData() { CollectData(); }

        /// <summary>Fills the volatile data from the sources, or from what the param holds itself.</summary>
        internal void CollectData()
        {
            m_data.Clear();
            if (m_sources.Count == 0)
            {
                CollectOwnData();
                return;
            }
            // No data mapping (flatten or graft), reverse or simplify step follows the collection
            // here. The host's params apply these to the collected data.
            foreach (var source in m_sources)
            {
                var data = source.VolatileData;
                foreach (var path in data.Paths)
                {
                    var converted = new List<T>();
                    foreach (var item in data.get_Branch(path))
                    {
                        IGH_Goo goo = null;
                        if (item != null && !GH_GooConvert.TryWrap(item, typeof(T), out goo))
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Data conversion failed from {0} to {1}", ((IGH_Goo)item).TypeName, typeof(T).Name));
                        converted.Add(goo as T);
                    }
                    m_data.AppendRange(converted, path);
                }
            }
        }

        /// <summary>The data a param without sources holds; none for a plain param.</summary>
        internal virtual void CollectOwnData() { }

        /// <summary>Adds a value given by a component to this (output) param, converted to its type.</summary>
        internal bool AddValue(object value, GH_Path path)
        {
            IGH_Goo goo = null;
            if (value != null && !GH_GooConvert.TryWrap(value, typeof(T), out goo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Data conversion failed from {0} to {1}", value.GetType().Name, typeof(T).Name));
                return false;
            }
            m_data.Append(goo as T, path);
            return true;
        }

        internal void EnsureBranch(GH_Path path)
        {
            if (m_data.get_Branch(path) == null) m_data.AppendRange(new T[0], path);
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetInt32("Access", (int)Access);
            writer.SetBoolean("Optional", Optional);
            writer.SetInt32("WireDisplay", (int)WireDisplay);
            writer.SetInt32("SourceCount", m_sources.Count);
            for (int i = 0; i < m_sources.Count; i++)
                writer.SetGuid("Source", i, m_sources[i].InstanceGuid);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            int number = 0;
            if (reader.TryGetInt32("Access", ref number)) Access = (GH_ParamAccess)number;
            bool flag = false;
            if (reader.TryGetBoolean("Optional", ref flag)) Optional = flag;
            if (reader.TryGetInt32("WireDisplay", ref number)) WireDisplay = (GH_ParamWireDisplay)number;
            int count = 0;
            reader.TryGetInt32("SourceCount", ref count);
            m_pendingSources = new List<Guid>();
            for (int i = 0; i < count; i++)
                m_pendingSources.Add(reader.GetGuid("Source", i));
            return true;
        }

        /// <summary>Source ids read from an archive, wired once every object is read.</summary>
        List<Guid> IGH_ParamCore.PendingSources { get { return m_pendingSources; } set { m_pendingSources = value; } }
        List<Guid> m_pendingSources;
    }

    /// <summary>
    /// A parameter that can hold data of its own (persistent data), used when it has no sources.
    /// </summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        readonly GH_Structure<T> m_persistent = new GH_Structure<T>();

        protected GH_PersistentParam() { }
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory, GH_ParamAccess.item) { }

        public GH_Structure<T> PersistentData { get { return m_persistent; } }

        public void SetPersistentData(IEnumerable<T> data)
        {
            m_persistent.Clear();
            foreach (var item in data) m_persistent.Append(item, new GH_Path(0));
            ExpireSolution(false);
        }

        /// <summary>Sets a default value given when the param is registered.</summary>
        internal override void SetDefault(object value)
        {
            IGH_Goo goo;
            m_persistent.Clear();
            if (GH_GooConvert.TryWrap(value, typeof(T), out goo)) m_persistent.Append((T)goo, new GH_Path(0));
        }

        internal override void CollectOwnData()
        {
            foreach (var path in m_persistent.Paths)
                m_data.AppendRange(m_persistent.get_Branch(path), path);
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            var chunk = writer.CreateChunk("PersistentData");
            // Only goo whose ScriptVariable is a bool, int, double, string, colour or guid is
            // written, and the items go in flat with no paths, so on Read every kept item lands on
            // path {0}. The host's persistent params keep every kind of goo, such as internalised
            // points or curves, and keep their branches.
            var items = m_persistent.AllData(false).ToList();
            chunk.SetInt32("Count", items.Count);
            for (int i = 0; i < items.Count; i++)
                GH_GooArchive.Write(chunk, i, items[i]);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            var chunk = reader.FindChunk("PersistentData");
            if (chunk == null) return true;
            m_persistent.Clear();
            int count = chunk.GetInt32("Count");
            for (int i = 0; i < count; i++)
            {
                IGH_Goo goo = GH_GooArchive.Read(chunk, i);
                if (goo != null && GH_GooConvert.TryWrap(goo, typeof(T), out goo)) m_persistent.Append((T)goo, new GH_Path(0));
            }
            return true;
        }
    }

    /// <summary>Writes and reads the plain kinds of goo that persistent data may hold.</summary>
    internal static class GH_GooArchive
    {
        internal static void Write(GH_IWriter chunk, int i, IGH_Goo goo)
        {
            object value = goo == null ? null : goo.ScriptVariable();
            if (value is bool) chunk.SetBoolean("Item", i, (bool)value);
            else if (value is int) chunk.SetInt32("Item", i, (int)value);
            else if (value is double) chunk.SetDouble("Item", i, (double)value);
            else if (value is string) chunk.SetString("Item", i, (string)value);
            else if (value is System.Drawing.Color) chunk.SetDrawingColor("Item", i, (System.Drawing.Color)value);
            else if (value is Guid) chunk.SetGuid("Item", i, (Guid)value);
        }

        internal static IGH_Goo Read(GH_IReader chunk, int i)
        {
            var item = chunk.Items.FirstOrDefault(it => it.Name == "Item" && it.Index == i);
            if (item == null) return null;
            var value = item.Value;
            if (value is bool) return new GH_Boolean((bool)value);
            if (value is int) return new GH_Integer((int)value);
            if (value is double) return new GH_Number((double)value);
            if (value is string) return new GH_String((string)value);
            if (value is System.Drawing.Color) return new GH_Colour((System.Drawing.Color)value);
            if (value is Guid) return new GH_Guid((Guid)value);
            return null;
        }
    }
}
