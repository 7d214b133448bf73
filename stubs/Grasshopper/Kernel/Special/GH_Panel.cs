// Stand-in for the host's panel: written for this project, not the host's code.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public class GH_PanelProperties
    {
        public Color Colour { get; set; } = Color.FromArgb(255, 255, 250, 90);
        public Font Font { get; set; } = GH_FontServer.Standard;
        /// <summary>True: the text is one item; false: one item per line.</summary>
        public bool Multiline { get; set; } = true;
        public GH_Panel.Alignment Alignment { get; set; }
        public string StreamPath { get; set; } = "";
        public bool StreamContents { get; set; }
    }

    /// <summary>
    /// A text panel: without sources it outputs its own text; with sources it shows and passes on
    /// their data.
    /// </summary>
    public class GH_Panel : GH_Param<IGH_Goo>
    {
        public enum Alignment { Default = 0, Left = 1, Center = 2, Right = 3 }

        string m_text = "";
        readonly GH_PanelProperties m_properties = new GH_PanelProperties();

        public GH_Panel() : base("Panel", "Panel", "A panel for custom notes and text values", "Params", "Input", GH_ParamAccess.item) { }

        public override Guid ComponentGuid { get { return new Guid("2947ef47-21ef-55bb-8aec-2036f102f748"); } }
        public string UserText { get { return m_text; } }
        public GH_PanelProperties Properties { get { return m_properties; } }

        public void SetUserText(string text)
        {
            m_text = text ?? "";
            ExpireSolution(true);
        }

        internal override void CollectOwnData()
        {
            var path = new GH_Path(0);
            if (m_properties.Multiline)
            {
                m_data.Append(new GH_String(m_text), path);
                return;
            }
            foreach (var line in m_text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                m_data.Append(new GH_String(line), path);
        }

        /// <summary>The text the panel shows: its sources' data, or its own text.</summary>
        internal string ShownText()
        {
            if (SourceCount == 0) return m_text;
            return string.Join(Environment.NewLine, m_data.AllData(false).Select(g => g == null ? "<null>" : g.ToString()));
        }

        public override void AddedToDocument(GH_Document document) { document.SolutionEnd += Stream; }
        public override void RemovedFromDocument(GH_Document document) { document.SolutionEnd -= Stream; }

        void Stream(object sender, GH_SolutionEventArgs e)
        {
            if (m_properties.StreamContents && !string.IsNullOrEmpty(m_properties.StreamPath))
                File.WriteAllText(m_properties.StreamPath, ShownText());
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetString("UserText", m_text);
            writer.SetBoolean("Multiline", m_properties.Multiline);
            writer.SetDrawingColor("Colour", m_properties.Colour);
            writer.SetString("FontFamily", m_properties.Font.FontFamily.Name);
            writer.SetSingle("FontSize", m_properties.Font.Size);
            writer.SetInt32("Alignment", (int)m_properties.Alignment);
            writer.SetString("StreamPath", m_properties.StreamPath ?? "");
            writer.SetBoolean("StreamContents", m_properties.StreamContents);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            m_text = reader.GetString("UserText");
            m_properties.Multiline = reader.GetBoolean("Multiline");
            m_properties.Colour = reader.GetDrawingColor("Colour");
            m_properties.Font = GH_FontServer.NewFont(reader.GetString("FontFamily"), reader.GetSingle("FontSize"), FontStyle.Regular);
            m_properties.Alignment = (Alignment)reader.GetInt32("Alignment");
            m_properties.StreamPath = reader.GetString("StreamPath");
            m_properties.StreamContents = reader.GetBoolean("StreamContents");
            return true;
        }
    }
}
