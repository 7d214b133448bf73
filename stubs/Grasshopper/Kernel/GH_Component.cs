// Stand-in for the host's components: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>The inputs and outputs of a component.</summary>
    public class GH_ComponentParamServer
    {
        readonly IGH_Component m_owner;
        readonly List<IGH_Param> m_input = new List<IGH_Param>();
        readonly List<IGH_Param> m_output = new List<IGH_Param>();

        internal GH_ComponentParamServer(IGH_Component owner) { m_owner = owner; }

        public List<IGH_Param> Input { get { return m_input; } }
        public List<IGH_Param> Output { get { return m_output; } }

        public bool RegisterInputParam(IGH_Param param)
        {
            return Register(param, m_input, GH_ParamKind.input);
        }

        public bool RegisterOutputParam(IGH_Param param)
        {
            return Register(param, m_output, GH_ParamKind.output);
        }

        bool Register(IGH_Param param, List<IGH_Param> list, GH_ParamKind kind)
        {
            if (param == null || list.Contains(param)) return false;
            var core = (IGH_ParamCore)param;
            core.Owner = m_owner;
            core.Kind = kind;
            list.Add(param);
            param.Attributes = new GH_LinkedParamAttributes(param, m_owner);
            return true;
        }
    }

    /// <summary>
    /// A component: inputs, outputs and a SolveInstance that the solution calls once per iteration.
    /// </summary>
    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        readonly GH_ComponentParamServer m_params;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            m_params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get { return m_params; } }
        public bool Hidden { get; set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }

        public override void CreateAttributes()
        {
            m_attributes = new GH_ComponentAttributes(this);
        }

        internal override IEnumerable<IGH_Param> InputParams() { return m_params.Input; }
        internal override IEnumerable<IGH_Param> OutputParams() { return m_params.Output; }

        internal override void ClearData()
        {
            foreach (var p in m_params.Input.Concat(m_params.Output))
                ((IGH_ParamCore)p).ClearData();
        }

        /// <summary>
        /// Collects the inputs, then runs the iterations: item inputs item by item (a shorter input
        /// repeats its last item), list inputs per branch, tree inputs once.
        /// </summary>
        internal override void ComputeData()
        {
            foreach (var p in m_params.Output) ((IGH_ParamCore)p).ClearData();
            foreach (var p in m_params.Input)
            {
                ((IGH_ParamCore)p).ClearRuntimeMessages();
                ((IGH_ParamCore)p).CollectData();
                foreach (var message in p.RuntimeMessages(GH_RuntimeMessageLevel.Error))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
            }
            foreach (var p in m_params.Input)
            {
                if (!p.Optional && p.VolatileData.DataCount == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("Input parameter {0} failed to collect data", p.NickName));
                    return;
                }
            }

            var access = new GH_DataAccess(this);
            var iterated = m_params.Input.Where(p => p.Access != GH_ParamAccess.tree && p.VolatileData.PathCount > 0).ToList();
            int branchCount = iterated.Count == 0 ? 1 : iterated.Max(p => p.VolatileData.PathCount);
            var master = iterated.FirstOrDefault(p => p.VolatileData.PathCount == branchCount);

            BeforeSolveInstance();
            for (int b = 0; b < branchCount; b++)
            {
                var path = master == null ? new GH_Path(0) : master.VolatileData.Paths[b];
                var items = iterated.Where(p => p.Access == GH_ParamAccess.item)
                    .Select(p => BranchOf(p, b).Count).DefaultIfEmpty(1).Max();
                int itemCount = Math.Max(1, items);
                for (int i = 0; i < itemCount; i++)
                {
                    access.Begin(b, i, path, itemCount > 1);
                    try
                    {
                        SolveInstance(access);
                    }
                    catch (Exception e)
                    {
                        // Only the exception's message is recorded, without the "Solution
                        // exception:" prefix that the host puts in front of it; the remaining
                        // iterations still run.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                    }
                    access.m_iteration++;
                }
            }
            AfterSolveInstance();
        }

        /// <summary>The branch an input offers for branch number b: its last one when it has fewer.</summary>
        internal static System.Collections.IList BranchOf(IGH_Param p, int b)
        {
            var data = p.VolatileData;
            if (data.PathCount == 0) return new object[0];
            return data.get_Branch(data.Paths[Math.Min(b, data.PathCount - 1)]);
        }

        /// <summary>Also restores the inputs that a variable-parameter component had added.</summary>
        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            var data = writer.CreateChunk("ParameterData");
            data.SetInt32("InputCount", m_params.Input.Count);
            data.SetInt32("OutputCount", m_params.Output.Count);
            for (int i = 0; i < m_params.Input.Count; i++)
                m_params.Input[i].Write(data.CreateChunk("InputParam", i));
            for (int i = 0; i < m_params.Output.Count; i++)
                m_params.Output[i].Write(data.CreateChunk("OutputParam", i));
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            var data = reader.FindChunk("ParameterData");
            if (data == null) return true;
            int inputs = data.GetInt32("InputCount");
            var variable = this as IGH_VariableParameterComponent;
            if (variable != null)
            {
                for (int i = m_params.Input.Count; i < inputs; i++)
                    m_params.RegisterInputParam(variable.CreateParameter(GH_ParameterSide.Input, i));
                variable.VariableParameterMaintenance();
            }
            for (int i = 0; i < Math.Min(inputs, m_params.Input.Count); i++)
            {
                var chunk = data.FindChunk("InputParam", i);
                if (chunk != null) m_params.Input[i].Read(chunk);
            }
            for (int i = 0; i < m_params.Output.Count; i++)
            {
                var chunk = data.FindChunk("OutputParam", i);
                if (chunk != null) m_params.Output[i].Read(chunk);
            }
            return true;
        }

        /// <summary>
        /// Offers fewer param types than the host's manager, which also adds meshes, breps, vectors
        /// and others.
        /// </summary>
        public class GH_InputParamManager
        {
            protected readonly GH_Component m_owner;
            internal GH_InputParamManager(GH_Component owner) { m_owner = owner; }

            public IGH_Param this[int index] { get { return Params[index]; } }
            public int ParamCount { get { return Params.Count; } }
            protected virtual List<IGH_Param> Params { get { return m_owner.Params.Input; } }

            protected int Add(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access, object defaultValue)
            {
                param.Name = name;
                param.NickName = nickname;
                param.Description = description;
                param.Access = access;
                if (defaultValue != null) ((IGH_ParamCore)param).SetDefault(defaultValue);
                Register(param);
                return Params.Count - 1;
            }

            protected virtual void Register(IGH_Param param) { m_owner.Params.RegisterInputParam(param); }

            public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
            { return Add(param, name, nickname, description, access, null); }
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_GenericObject(), name, nickname, description, access, null); }
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_String(), name, nickname, description, access, null); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Integer(), name, nickname, description, access, null); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default)
            { return Add(new Param_Integer(), name, nickname, description, access, @default); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Number(), name, nickname, description, access, null); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            { return Add(new Param_Number(), name, nickname, description, access, @default); }
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Boolean(), name, nickname, description, access, null); }
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default)
            { return Add(new Param_Boolean(), name, nickname, description, access, @default); }
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Colour(), name, nickname, description, access, null); }
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default)
            { return Add(new Param_Colour(), name, nickname, description, access, @default); }
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Point(), name, nickname, description, access, null); }
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Interval(), name, nickname, description, access, null); }
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Curve(), name, nickname, description, access, null); }
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Plane(), name, nickname, description, access, null); }
            public int AddRectangleParameter(string name, string nickname, string description, GH_ParamAccess access)
            { return Add(new Param_Rectangle(), name, nickname, description, access, null); }
        }

        /// <summary>
        /// Inherits the input manager's overloads that take a default value, so outputs can be
        /// given one here; the host's output manager has no such overloads.
        /// </summary>
        public class GH_OutputParamManager : GH_InputParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner) { }
            protected override List<IGH_Param> Params { get { return m_owner.Params.Output; } }
            protected override void Register(IGH_Param param) { m_owner.Params.RegisterOutputParam(param); }
        }
    }
}
