// Stand-in for the host's data access: written for this project, not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// What SolveInstance reads and writes in one iteration: the current branch, and within it the
    /// current item for item-access inputs.
    /// </summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        readonly GH_Component m_component;
        internal int m_iteration;
        int m_branch;
        int m_item;
        GH_Path m_path;
        bool m_itemwise;

        internal GH_DataAccess(GH_Component component) { m_component = component; }

        internal void Begin(int branch, int item, GH_Path path, bool itemwise)
        {
            m_branch = branch;
            m_item = item;
            m_path = path;
            m_itemwise = itemwise;
        }

        public int Iteration { get { return m_iteration; } }

        static int Find(List<IGH_Param> list, string name)
        {
            int index = list.FindIndex(p => p.Name == name);
            return index >= 0 ? index : list.FindIndex(p => p.NickName == name);
        }

        int In(string name) { return Find(m_component.Params.Input, name); }
        int Out(string name) { return Find(m_component.Params.Output, name); }

        bool Convert<T>(object item, out T value)
        {
            value = default(T);
            if (item == null) return false;
            object result;
            if (!GH_GooConvert.TryRead(item, typeof(T), out result))
            {
                m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    string.Format("Data conversion failed from {0} to {1}", ((IGH_Goo)item).TypeName, typeof(T).Name));
                return false;
            }
            // Geometry is handed out as a copy, so a component may change what it reads.
            var geometry = result as Rhino.Geometry.GeometryBase;
            value = (T)(geometry != null ? geometry.Duplicate() : result);
            return true;
        }

        public bool GetData<T>(string name, ref T destination) { return GetData(In(name), ref destination); }

        public bool GetData<T>(int index, ref T destination)
        {
            if (index < 0 || index >= m_component.Params.Input.Count) return false;
            var param = m_component.Params.Input[index];
            var branch = GH_Component.BranchOf(param, m_branch);
            if (branch.Count == 0) return false;
            var item = param.Access == GH_ParamAccess.item ? branch[Math.Min(m_item, branch.Count - 1)] : branch[0];
            T value;
            if (!Convert(item, out value)) return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list) { return GetDataList(In(name), list); }

        public bool GetDataList<T>(int index, List<T> list)
        {
            if (index < 0 || index >= m_component.Params.Input.Count) return false;
            var branch = GH_Component.BranchOf(m_component.Params.Input[index], m_branch);
            if (branch.Count == 0) return false;
            list.Clear();
            foreach (var item in branch)
            {
                T value;
                if (item == null) continue;
                if (!Convert(item, out value)) return false;
                list.Add(value);
            }
            return true;
        }

        public bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : IGH_Goo { return GetDataTree(In(name), out tree); }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = new GH_Structure<T>();
            if (index < 0 || index >= m_component.Params.Input.Count) return false;
            var data = m_component.Params.Input[index].VolatileData;
            foreach (var path in data.Paths)
            {
                var items = new List<T>();
                foreach (var item in data.get_Branch(path))
                {
                    T value = default(T);
                    if (item != null && !Convert(item, out value)) return false;
                    items.Add(value);
                }
                tree.AppendRange(items, path);
            }
            return data.PathCount > 0;
        }

        GH_Path OutputPath(IGH_Param param)
        {
            return param.Access == GH_ParamAccess.list && m_itemwise ? m_path.AppendElement(m_item) : m_path;
        }

        IGH_ParamCore Output(int index)
        {
            if (index < 0 || index >= m_component.Params.Output.Count)
            {
                m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Output parameter index out of range");
                return null;
            }
            return (IGH_ParamCore)m_component.Params.Output[index];
        }

        public bool SetData(string name, object data) { return SetData(Out(name), data); }

        public bool SetData(int index, object data)
        {
            var output = Output(index);
            if (output == null) return false;
            return output.AddValue(data, OutputPath((IGH_Param)output));
        }

        public bool SetDataList(string name, IEnumerable data) { return SetDataList(Out(name), data); }

        public bool SetDataList(int index, IEnumerable data)
        {
            var output = Output(index);
            if (output == null || data == null) return false;
            var path = OutputPath((IGH_Param)output);
            output.EnsureBranch(path);
            foreach (var item in data) output.AddValue(item, path);
            return true;
        }

        public bool SetDataTree(int index, IGH_Structure tree)
        {
            var output = Output(index);
            if (output == null || tree == null) return false;
            foreach (var path in tree.Paths)
            {
                output.EnsureBranch(path);
                foreach (var item in tree.get_Branch(path)) output.AddValue(item, path);
            }
            return true;
        }
    }
}
