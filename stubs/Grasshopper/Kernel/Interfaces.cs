// Stand-in for the host's kernel interfaces: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Undo;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item = 0, list = 1, tree = 2 }
    /// <summary>
    /// Only hidden, primary and secondary exist in this stub. The host's enumeration has further
    /// levels, such as tertiary.
    /// </summary>
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4 }
    public enum GH_RuntimeMessageLevel { Blank = 0, Remark = 1, Warning = 10, Error = 20 }
    public enum GH_ParameterSide { Input = 0, Output = 1 }
    public enum GH_ParamKind { floating, input, output }
    public enum GH_ParamWireDisplay { @default = 0, faint = 1, hidden = 2 }
    public enum GH_IconDisplayMode { application = 0, icon = 1, name = 2 }
    public enum GH_LoadingInstruction { Proceed = 0, Abort = 1 }
    public enum GH_DocumentContext { None, Loaded, Unloaded, Open, Close, Lock, Unlock }

    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        Guid InstanceGuid { get; }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription, GH_ISerializable
    {
        Guid ComponentGuid { get; }
        IGH_Attributes Attributes { get; set; }
        void CreateAttributes();
        GH_Document OnPingDocument();
        bool Obsolete { get; }
        GH_Exposure Exposure { get; }
        GH_IconDisplayMode IconDisplayMode { get; set; }
        void ExpirePreview(bool redraw);
        void RecordUndoEvent(string name, IGH_UndoAction action);
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        void DocumentContextChanged(GH_Document document, GH_DocumentContext context);
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        bool Locked { get; set; }
        TimeSpan ProcessorTime { get; }
        void ExpireSolution(bool recompute);
        bool DependsOn(IGH_ActiveObject potentialSource);
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
    }

    /// <summary>
    /// Only Hidden is declared here. The host's preview interface also has a clipping box and the
    /// methods that draw in the viewport.
    /// </summary>
    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
    }

    public interface IGH_Param : IGH_ActiveObject
    {
        Type Type { get; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_ParamKind Kind { get; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        int SourceCount { get; }
        IGH_Structure VolatileData { get; }
        GH_ParamWireDisplay WireDisplay { get; set; }
        void AddSource(IGH_Param source);
        void RemoveSource(IGH_Param source);
        void RemoveSource(Guid sourceId);
        void RemoveAllSources();
        void ReplaceSource(Guid oldSourceId, IGH_Param newSource);
    }

    /// <summary>
    /// Only Params is declared here. The host's component interface has many more members.
    /// </summary>
    public interface IGH_Component : IGH_ActiveObject, IGH_PreviewObject
    {
        GH_ComponentParamServer Params { get; }
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public interface IGH_UpgradeObject
    {
        Guid UpgradeFrom { get; }
        Guid UpgradeTo { get; }
        DateTime Version { get; }
        IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document);
    }

    public interface IGH_DocumentOwner
    {
        GH_Document OwnerDocument();
    }

    public interface IGH_Attributes
    {
        IGH_DocumentObject DocObject { get; }
        PointF Pivot { get; set; }
        RectangleF Bounds { get; set; }
        bool Selected { get; set; }
        bool HasInputGrip { get; }
        bool HasOutputGrip { get; }
        PointF InputGrip { get; }
        PointF OutputGrip { get; }
        void ExpireLayout();
        void PerformLayout();
        void RenderToCanvas(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e);
    }

    public interface IGH_DataAccess
    {
        int Iteration { get; }
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : Types.IGH_Goo;
        bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : Types.IGH_Goo;
        bool SetData(int index, object data);
        bool SetData(string name, object data);
        bool SetDataList(int index, System.Collections.IEnumerable data);
        bool SetDataList(string name, System.Collections.IEnumerable data);
        bool SetDataTree(int index, IGH_Structure tree);
    }
}
