// Stand-in for the host's document reading and writing: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using GH_IO.Types;
using Grasshopper.Kernel.Special;

namespace Grasshopper.Kernel
{
    public enum GH_ClipboardType { System = 0, Local = 1 }

    /// <summary>
    /// Opens and saves documents as archives, and copies and pastes objects through the system
    /// clipboard as archive XML.
    /// </summary>
    public class GH_DocumentIO
    {
        public GH_DocumentIO() { }
        public GH_DocumentIO(GH_Document document) { Document = document; }

        public GH_Document Document { get; private set; }

        /// <summary>Builds a document from a file, then runs the upgraders on its old objects.</summary>
        public bool Open(string path)
        {
            var archive = new GH_Archive();
            if (!archive.ReadFromFile(path)) return false;
            var definition = archive.GetRootNode.FindChunk("Definition");
            if (definition == null) return false;
            Document = ReadDocument(definition);
            Document.FilePath = path;
            foreach (var obj in Document.Objects.ToList())
            {
                var upgrader = Instances.ComponentServer.Upgraders.FirstOrDefault(u => u.UpgradeFrom == obj.ComponentGuid);
                if (upgrader != null) upgrader.Upgrade(obj, Document);
            }
            return true;
        }

        /// <summary>Writes the document to its FilePath: XML for .ghx, binary otherwise.</summary>
        public bool Save()
        {
            if (Document == null || string.IsNullOrEmpty(Document.FilePath)) return false;
            var archive = new GH_Archive();
            WriteObjects(archive.CreateTopLevelNode("Definition"), Document.Objects);
            return archive.WriteToFile(Document.FilePath, true, false);
        }

        /// <summary>Puts the objects with these ids on the clipboard as archive XML.</summary>
        public bool Copy(GH_ClipboardType type, IEnumerable<Guid> ids)
        {
            // The clipboard type is ignored in this stub, so every copy goes to the system
            // clipboard. In Grasshopper, GH_ClipboardType.Local keeps the copy on a clipboard
            // inside the application instead.
            var wanted = new HashSet<Guid>(ids);
            var archive = new GH_Archive();
            WriteObjects(archive.CreateTopLevelNode("Clipboard"), Document.Objects.Where(o => wanted.Contains(o.InstanceGuid)));
            Clipboard.SetText(archive.Serialize_Xml());
            return true;
        }

        /// <summary>Makes a new document from the archive XML on the clipboard.</summary>
        public bool Paste(GH_ClipboardType type)
        {
            var archive = new GH_Archive();
            if (!archive.Deserialize_Xml(Clipboard.GetText())) return false;
            var chunk = archive.GetRootNode.FindChunk("Clipboard");
            if (chunk == null) return false;
            Document = ReadDocument(chunk);
            return true;
        }

        public void ClearClipboard(GH_ClipboardType type)
        {
            // Here the system clipboard is cleared for either clipboard type, whereas Grasshopper
            // clears only the clipboard that the type names.
            Clipboard.Clear();
        }

        internal static void WriteObjects(GH_IWriter writer, IEnumerable<IGH_DocumentObject> objects)
        {
            var list = objects.ToList();
            var definition = writer.CreateChunk("DefinitionObjects");
            definition.SetInt32("ObjectCount", list.Count);
            for (int i = 0; i < list.Count; i++)
                WriteObject(definition.CreateChunk("Object", i), list[i]);
        }

        internal static void WriteObject(GH_IWriter chunk, IGH_DocumentObject obj)
        {
            chunk.SetGuid("GUID", obj.ComponentGuid);
            chunk.SetString("Name", obj.Name ?? "");
            obj.Write(chunk.CreateChunk("Container"));
        }

        /// <summary>Reads the objects of an archive chunk into a new document and rewires them.</summary>
        internal static GH_Document ReadDocument(GH_IReader reader)
        {
            var document = new GH_Document();
            var definition = reader.FindChunk("DefinitionObjects");
            int count = definition == null ? 0 : definition.GetInt32("ObjectCount");
            for (int i = 0; i < count; i++)
            {
                var chunk = definition.FindChunk("Object", i);
                var id = chunk.GetGuid("GUID");
                var obj = Instances.ComponentServer.EmitObject(id) ?? new GH_Placeholder(id);
                obj.Read(chunk.FindChunk("Container"));
                document.AddObject(obj, false);
            }
            foreach (var obj in document.Objects.ToList())
            {
                var component = obj as IGH_Component;
                var parameters = component != null ? component.Params.Input.Concat(component.Params.Output) : new[] { obj as IGH_Param };
                foreach (var param in parameters.OfType<IGH_ParamCore>())
                {
                    if (param.PendingSources == null) continue;
                    foreach (var sourceId in param.PendingSources)
                        ((IGH_Param)param).AddSource(document.FindObject(sourceId) as IGH_Param);
                    param.PendingSources = null;
                }
            }
            foreach (var group in document.Objects.OfType<GH_Group>()) group.ExpireCaches();
            return document;
        }
    }

    /// <summary>
    /// An object whose component id no loaded library knows: it keeps what it read and writes it
    /// back, with its current instance id, lock state and place.
    /// </summary>
    internal class GH_Placeholder : GH_ActiveObject
    {
        readonly Guid m_componentId;
        GH_IReader m_stored;

        internal GH_Placeholder(Guid componentId) { m_componentId = componentId; }

        public override Guid ComponentGuid { get { return m_componentId; } }

        public override void CreateAttributes() { m_attributes = new GH_PlainAttributes(this); }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            m_stored = reader;
            return true;
        }

        public override bool Write(GH_IWriter writer)
        {
            if (m_stored == null) return base.Write(writer);
            CopyChunk(m_stored, writer, "Attributes");
            writer.SetGuid("InstanceGuid", InstanceGuid);
            if (m_stored.ItemExists("Locked")) writer.SetBoolean("Locked", Locked);
            var attributes = writer.CreateChunk("Attributes");
            attributes.SetDrawingPointF("Pivot", Attributes.Pivot);
            attributes.SetDrawingRectangleF("Bounds", Attributes.Bounds);
            return true;
        }

        static void CopyChunk(GH_IReader from, GH_IWriter to, string skipChunk = null)
        {
            foreach (var item in from.Items)
            {
                string n = item.Name;
                int i = item.Index;
                object v = item.Value;
                switch (item.TypeCode)
                {
                    case 1: to.SetBoolean(n, i, (bool)v); break;
                    case 3: to.SetInt32(n, i, (int)v); break;
                    case 5: to.SetSingle(n, i, (float)v); break;
                    case 6: to.SetDouble(n, i, (double)v); break;
                    case 8: to.SetDate(n, i, (DateTime)v); break;
                    case 9: to.SetGuid(n, i, (Guid)v); break;
                    case 10: to.SetString(n, i, (string)v); break;
                    case 30: to.SetDrawingPoint(n, i, (Point)v); break;
                    case 31: to.SetDrawingPointF(n, i, (PointF)v); break;
                    case 35: to.SetDrawingRectangleF(n, i, (RectangleF)v); break;
                    case 36: to.SetDrawingColor(n, i, (Color)v); break;
                    case 37: to.SetDrawingBitmap(n, i, (Bitmap)v); break;
                    case 80: to.SetVersion(n, i, (GH_Version)v); break;
                }
            }
            foreach (var chunk in from.Chunks)
                if (chunk.ChunkName != skipChunk) CopyChunk(chunk, to.CreateChunk(chunk.ChunkName, chunk.ChunkIndex));
        }

        internal override IEnumerable<IGH_Param> InputParams() { return new IGH_Param[0]; }
        internal override IEnumerable<IGH_Param> OutputParams() { return new IGH_Param[0]; }
        internal override void ComputeData() { }
        internal override void ClearData() { }
    }

    /// <summary>A plain box at the pivot.</summary>
    internal class GH_PlainAttributes : GH_Attributes<IGH_DocumentObject>
    {
        internal GH_PlainAttributes(IGH_DocumentObject owner) : base(owner) { }
        protected override void Layout() { Bounds = new RectangleF(Pivot.X, Pivot.Y, 100f, 40f); }
    }
}
