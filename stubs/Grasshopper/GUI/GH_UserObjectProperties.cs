// Stand-in for the host's user object dialog: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Grasshopper.GUI
{
    /// <summary>
    /// The dialog that describes a user object: name, nickname, description, category,
    /// subcategory, hidden, drop-down, section (1..7) and icon, with OK and Cancel.
    /// </summary>
    public class GH_UserObjectProperties : Form
    {
        readonly TextBox m_name = new TextBox();
        readonly TextBox m_nickName = new TextBox();
        readonly TextBox m_description = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical };
        readonly ComboBox m_category = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
        readonly ComboBox m_subCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
        readonly CheckBox m_hidden = new CheckBox { Text = "Hidden" };
        readonly CheckBox m_dropDown = new CheckBox { Text = "Drop-down" };
        readonly NumericUpDown m_section = new NumericUpDown { Minimum = 1, Maximum = 7, Value = 1, DecimalPlaces = 0 };
        readonly PictureBox m_icon = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
        Bitmap m_objectIcon;

        public GH_UserObjectProperties()
        {
            Text = "User Object Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 330);

            int y = 10;
            AddRow("Name", m_name, ref y, 22);
            AddRow("Nickname", m_nickName, ref y, 22);
            AddRow("Description", m_description, ref y, 60);
            AddRow("Category", m_category, ref y, 22);
            AddRow("Subcategory", m_subCategory, ref y, 22);
            AddRow("Section", m_section, ref y, 22);
            m_section.Width = 60;
            m_hidden.SetBounds(100, y, 90, 22);
            m_dropDown.SetBounds(200, y, 110, 22);
            Controls.Add(m_hidden);
            Controls.Add(m_dropDown);
            m_icon.SetBounds(340, 10, 48, 48);
            Controls.Add(m_icon);
            y += 40;

            var ok = new Button { Text = "OK", Name = "btnOK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };
            ok.SetBounds(220, y, 90, 26);
            cancel.SetBounds(320, y, 90, 26);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(420, y + 40);
        }

        void AddRow(string label, Control control, ref int y, int height)
        {
            var text = new Label { Text = label, TextAlign = ContentAlignment.MiddleLeft };
            text.SetBounds(10, y, 85, 22);
            control.SetBounds(100, y, 230, height);
            Controls.Add(text);
            Controls.Add(control);
            y += height + 8;
        }

        // The controls, as non-public properties (callers reach them by reflection).
        TextBox txtName { get { return m_name; } }
        TextBox txtNickName { get { return m_nickName; } }
        TextBox txtDescription { get { return m_description; } }
        ComboBox cmbCategory { get { return m_category; } }
        ComboBox cmbSubCategory { get { return m_subCategory; } }
        CheckBox chkHidden { get { return m_hidden; } }
        CheckBox chkDropDown { get { return m_dropDown; } }
        NumericUpDown SliderSection { get { return m_section; } }

        /// <summary>The icon shown in the dialog.</summary>
        public Bitmap ObjectIcon
        {
            get { return m_objectIcon; }
            set
            {
                m_objectIcon = value;
                m_icon.Image = value;
            }
        }

        /// <summary>Hidden when chkHidden is checked, else section n gives (GH_Exposure)(1 &lt;&lt; n): 1 → primary, 2 → secondary.</summary>
        public GH_Exposure Exposure
        {
            get
            {
                if (m_hidden.Checked) return GH_Exposure.hidden;
                int section = (int)Math.Max(1m, Math.Min(7m, m_section.Value));
                return (GH_Exposure)(1 << section);
            }
        }

        /// <summary>A new description built from the controls' current text.</summary>
        public IGH_InstanceDescription InstanceDescription
        {
            get
            {
                return new UserObjectDescription
                {
                    Name = m_name.Text,
                    NickName = m_nickName.Text,
                    Description = m_description.Text,
                    Category = m_category.Text,
                    SubCategory = m_subCategory.Text,
                };
            }
        }

        sealed class UserObjectDescription : IGH_InstanceDescription
        {
            readonly Guid m_id = Guid.NewGuid();

            public string Name { get; set; }
            public string NickName { get; set; }
            public string Description { get; set; }
            public string Category { get; set; }
            public string SubCategory { get; set; }
            public Guid InstanceGuid { get { return m_id; } }
        }
    }
}
