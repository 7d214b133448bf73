/*
 * Tests Save Snippet through the host's menu and a placed button. The constructor points the host
 * at a fresh temporary root through an environment variable, and Dispose restores it and deletes
 * the root. The SaveSnippet helper answers the modal dialog from Application.Idle. The tests then
 * open the written user object and unwrap three nested archives: the file, the script archive held
 * as base64 in its "Object" string, and the clipboard archive held as base64 in the script's snip
 * literal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Xunit;

namespace MetaHopper.Tests
{
    /// <summary>
    /// Save Snippet: the selection becomes a user object file whose script object carries the
    /// selection's archive. Each test moves the host's folders to a temporary root of its own.
    /// </summary>
    public class SnippetTests : IDisposable
    {
        const string RootVariable = "GH_STANDIN_ROOT";
        /// <summary>
        /// Captured before the constructor overwrites it so that Dispose can put it back; if it was
        /// unset this is null, and setting null removes the variable again.
        /// </summary>
        readonly string savedRoot = Environment.GetEnvironmentVariable(RootVariable);
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets a folder
        /// no other run shares.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "snippet-" + Guid.NewGuid().ToString("N"));

        public SnippetTests() { Environment.SetEnvironmentVariable(RootVariable, root); }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(RootVariable, savedRoot);
            // The root exists only if the host wrote something, so the check avoids an exception
            // on runs that saved nothing.
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        string[] Files(string folder)
        {
            folder = Path.Combine(root, folder);
            // A folder the host never created counts as empty, which lets the Cancel test assert
            // that nothing was written.
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        /// <summary>
        /// The order is the contract for SaveSnippet's choices and for the expected arrays in the
        /// assertions, which match values by index.
        /// </summary>
        static readonly string[] Fields = { "txtName", "cmbCategory", "cmbSubCategory", "chkHidden", "chkDropDown", "SliderSection" };

        static Control Field(Form dialog, string name)
        {
            // Reads a non-public instance property by reflection, so a renamed control makes
            // GetProperty return null and this line throws.
            return (Control)dialog.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog, null);
        }

        /// <summary>
        /// Starts Save Snippet. When its modal dialog opens, reads the fields as the user sees them,
        /// types the given choices and presses the button ("OK" or "Cancel") as a user does.
        /// Returns the fields as first shown, or null when no dialog opened.
        /// </summary>
        static Dictionary<string, object> SaveSnippet(Action start, string button, params object[] choices)
        {
            Dictionary<string, object> seen = null;
            EventHandler answer = null;
            // The variable is declared first so that the lambda can remove itself from Idle.
            answer = (s, e) =>
            {
                // Idle also fires before the dialog is shown, so the handler waits until a visible
                // dialog exists.
                var dialog = Application.OpenForms.OfType<GH_UserObjectProperties>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Unsubscribing first means the handler answers only one dialog per call.
                Application.Idle -= answer;
                // The finally clicks the button even if reading a field throws, so the modal loop
                // ends and start can return.
                try
                {
                    seen = new Dictionary<string, object>();
                    for (int i = 0; i < Fields.Length; i++)
                    {
                        var c = Field(dialog, Fields[i]);
                        var box = c as CheckBox;
                        var number = c as NumericUpDown;
                        // The value is recorded before any choice is applied, so the result shows
                        // the dialog as first opened.
                        seen[Fields[i]] = box != null ? box.Checked : number != null ? (object)number.Value : c.Text;
                        // A null or absent choice leaves the field as shown; for example, (null,
                        // "Mine") changes only cmbCategory.
                        if (i >= choices.Length || choices[i] == null) continue;
                        if (box != null) box.Checked = (bool)choices[i];
                        else if (number != null) number.Value = (decimal)choices[i];
                        else c.Text = (string)choices[i];
                    }
                }
                finally { dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick(); }
            };
            Application.Idle += answer;
            // start blocks while the dialog is modal. If no dialog opens, seen stays null and the
            // handler is still removed.
            try { start(); }
            finally { Application.Idle -= answer; }
            return seen;
        }

        [Fact]
        public void SaveSnippet_menu_saves_the_selected_objects_inside_the_user_objects_script()
        {
            var doc = Host.NewDocument();
            var panel = doc.Panel("hello");
            var slider = doc.Slider(7);
            // This panel stays unselected and must not appear in the snippet.
            doc.Panel("left out", nickname: "Other");
            panel.Attributes.Selected = true;
            slider.Attributes.Selected = true;

            var seen = SaveSnippet(() => Host.ClickMenu("Save Snippet..."), "OK");

            // 1m is a decimal because NumericUpDown.Value is a decimal.
            Assert.Equal(new object[] { "Custom Snippet", "Snippets", "Default", false, false, 1m }, Fields.Select(f => seen[f]));
            var userObject = new GH_Archive();
            // Assert.Single fails if the folder holds zero files or more than one.
            Assert.True(userObject.ReadFromFile(Assert.Single(Files("UserObjects"))));
            var script = new GH_Archive();
            script.Deserialize_Binary(Convert.FromBase64String(userObject.GetRootNode.FindChunk("UserObject").GetString("Object")));
            // The template's script object keeps the selection as base64 in `string snip = "…"`.
            var source = script.GetRootNode.FindChunk("Object").FindChunk("Container").Items
                .Select(item => item.Value as string).Single(text => text != null && text.Contains("string snip = \""));
            var snip = new GH_Archive();
            // The character class stops at the closing quote, and base64 never contains a quote.
            Assert.True(snip.Deserialize_Binary(Convert.FromBase64String(Regex.Match(source, "string snip = \"([^\"]*)\"").Groups[1].Value)));
            var objects = snip.GetRootNode.FindChunk("Clipboard").FindChunk("DefinitionObjects");
            Assert.Equal(2, objects.GetInt32("ObjectCount"));
            var ids = Enumerable.Range(0, 2).Select(i => objects.FindChunk("Object", i).FindChunk("Container").GetGuid("InstanceGuid"));
            // Checks both membership and order: the panel first, then the slider.
            Assert.Equal(new[] { panel.InstanceGuid, slider.InstanceGuid }, ids);
        }

        [Fact]
        public void SaveSnippet_remembers_the_choices_made_on_OK_for_the_next_dialog()
        {
            var doc = Host.NewDocument();
            doc.Panel("hello").Attributes.Selected = true;

            SaveSnippet(() => Host.ClickMenu("Save Snippet..."), "OK", null, "Mine", "Tools", true, true, 3m);
            // Cancel on the second dialog writes nothing, so the single-file check below still
            // holds.
            var next = SaveSnippet(() => Host.ClickMenu("Save Snippet..."), "Cancel");

            // txtName is skipped; only the category, subcategory, checkboxes and slider value are
            // expected to carry over.
            Assert.Equal(new object[] { "Mine", "Tools", true, true, 3m }, Fields.Skip(1).Select(f => next[f]));
            var userObject = new GH_Archive();
            Assert.True(userObject.ReadFromFile(Assert.Single(Files("UserObjects"))));
            Assert.Equal("Mine", userObject.GetRootNode.FindChunk("UserObject").GetString("Category"));
        }

        [Fact]
        public void SaveSnippet_writes_nothing_on_Cancel_or_with_nothing_selected()
        {
            var doc = Host.NewDocument();
            doc.Panel("hello").Attributes.Selected = true;
            var button = doc.Place(new CreateSnippet(), 300, 300);
            // A left click in the middle of the Save Snippet button.
            var bounds = button.Attributes.Bounds;
            // Presses the left button at the centre of the component's bounds.
            Action clickButton = () => Host.Mouse("Down", MouseButtons.Left, new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));

            // NotNull proves the button opened the dialog before it was cancelled.
            Assert.NotNull(SaveSnippet(clickButton, "Cancel", null, "Mine"));
            doc.DeselectAll();
            // With nothing selected no dialog opens, so the helper returns null.
            Assert.Null(SaveSnippet(() => Host.ClickMenu("Save Snippet..."), "OK"));

            Assert.Empty(Files("UserObjects"));
            // An empty Settings folder shows that the cancelled "Mine" choice was not remembered.
            Assert.Empty(Files("Settings"));
        }
    }
}
