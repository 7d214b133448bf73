// Stand-in for the host's undo records: a plain recorder, written for this project, not the host's code.
using System.Collections.Generic;
using GH_IO.Serialization;

namespace Grasshopper.Kernel.Undo
{
    public interface IGH_UndoAction
    {
    }

    /// <summary>A named set of actions that one undo reverts.</summary>
    public class GH_UndoRecord
    {
        readonly List<IGH_UndoAction> m_actions = new List<IGH_UndoAction>();

        public GH_UndoRecord(string name) { Name = name; }

        public GH_UndoRecord(string name, IGH_UndoAction action) : this(name) { AddAction(action); }

        internal string Name { get; private set; }
        internal IList<IGH_UndoAction> Actions { get { return m_actions; } }

        public void AddAction(IGH_UndoAction action) { m_actions.Add(action); }
    }

    /// <summary>Keeps the records of one document, newest last.</summary>
    public class GH_UndoUtil
    {
        internal readonly List<GH_UndoRecord> Records = new List<GH_UndoRecord>();

        public void RecordEvent(GH_UndoRecord record) { Records.Add(record); }
    }
}

namespace Grasshopper.Kernel.Undo.Actions
{
    /// <summary>Keeps the archive of an object as it was when the action was made.</summary>
    public class GH_GenericObjectAction : IGH_UndoAction
    {
        internal readonly GH_Chunk State = new GH_Chunk("Object");

        public GH_GenericObjectAction(IGH_DocumentObject obj)
        {
            Object = obj;
            obj.Write(State);
        }

        internal IGH_DocumentObject Object { get; private set; }
    }

    public class GH_AddObjectAction : IGH_UndoAction
    {
        public GH_AddObjectAction(IGH_DocumentObject obj) { Object = obj; }
        internal IGH_DocumentObject Object { get; private set; }
    }

    /// <summary>Keeps the sources a param had when the action was made.</summary>
    public class GH_WireAction : IGH_UndoAction
    {
        public GH_WireAction(IGH_Param param)
        {
            Param = param;
            Sources = new List<IGH_Param>(param.Sources);
        }

        internal IGH_Param Param { get; private set; }
        internal List<IGH_Param> Sources { get; private set; }
    }
}
