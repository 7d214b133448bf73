// Stand-in for the host's value list: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    /// <summary>One named entry of a value list. A numeric expression gives a number, any other a text.</summary>
    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }
        internal string Expression { get; private set; }
        public bool Selected { get; set; }

        public IGH_Goo Value
        {
            get
            {
                double number;
                // Only a plain number is parsed, and quotes are trimmed from anything else, so an
                // expression such as 1+1 gives the text "1+1" here, whereas Grasshopper evaluates
                // each expression.
                if (double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return new GH_Number(number);
                return new GH_String(Expression.Trim('"'));
            }
        }
    }

    /// <summary>A list of named values; it outputs the values of the selected items.</summary>
    public class GH_ValueList : GH_Param<IGH_Goo>
    {
        readonly List<GH_ValueListItem> m_items = new List<GH_ValueListItem>();

        public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from", "Params", "Input", GH_ParamAccess.item) { }

        public override Guid ComponentGuid { get { return new Guid("50378c53-e449-5cc4-8c64-aa6d4fff0c88"); } }
        public List<GH_ValueListItem> ListItems { get { return m_items; } }
        public GH_ValueListItem FirstSelectedItem { get { return m_items.FirstOrDefault(i => i.Selected); } }

        /// <summary>Selects that item alone.</summary>
        public void SelectItem(int index)
        {
            var item = m_items[index];
            foreach (var i in m_items) i.Selected = false;
            item.Selected = true;
            ExpireSolution(true);
        }

        public void ToggleItem(int index)
        {
            m_items[index].Selected = !m_items[index].Selected;
            ExpireSolution(true);
        }

        internal override void CollectOwnData()
        {
            foreach (var item in m_items.Where(i => i.Selected)) m_data.Append(item.Value, new GH_Path(0));
        }

        public override bool Write(GH_IWriter writer)
        {
            base.Write(writer);
            writer.SetInt32("ListCount", m_items.Count);
            for (int i = 0; i < m_items.Count; i++)
            {
                var chunk = writer.CreateChunk("ListItem", i);
                chunk.SetString("Name", m_items[i].Name);
                chunk.SetString("Expression", m_items[i].Expression);
                chunk.SetBoolean("Selected", m_items[i].Selected);
            }
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            base.Read(reader);
            m_items.Clear();
            int count = reader.GetInt32("ListCount");
            for (int i = 0; i < count; i++)
            {
                var chunk = reader.FindChunk("ListItem", i);
                m_items.Add(new GH_ValueListItem(chunk.GetString("Name"), chunk.GetString("Expression")) { Selected = chunk.GetBoolean("Selected") });
            }
            return true;
        }
    }
}
