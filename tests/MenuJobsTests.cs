/*
 * Drives the editor's MetaHopper menu as a user would, through Host.ClickMenu and Host.Answering,
 * and checks the document afterwards. It covers what loading adds (alias, category icon, menu
 * items and their shortcuts) and the BestPracticize rewiring of wires that cross a group's edge,
 * both from the menu and from the BestPracticizer component. It also covers scribble resizing,
 * group labelling, and Save and Archive. WrapListInGroup builds the common layout and solves it
 * once, so later checks start from real data; undo record counts are taken after setup, so only
 * the job under test adds records.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Xunit;

namespace MetaHopper.Tests
{
    public class MenuJobsTests
    {
        /// <summary>
        /// The exact texts in menu order; the test compares them in this order.
        /// </summary>
        static readonly string[] ItemTexts =
        {
            "BestPracticize Selection", "Save Snippet...", "Launch Bottleneck Navigator...",
            "Increase Selected Scribble Size", "Decrease Selected Scribble Size",
            "Label Selected Groups with Scribbles", "Save and Archive",
        };

        static ToolStripMenuItem Menu()
        {
            // Single throws if there is no top-level item with that text or more than one.
            return Instances.DocumentEditor.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "MetaHopper");
        }

        /// <summary>A panel outside a group, WrapList inside it, UnwrapList outside again.</summary>
        static GH_Group WrapListInGroup(GH_Document doc, out WrapList wrap, out UnwrapList unwrap)
        {
            var panel = doc.Panel("a\nb", multiline: false);
            // The x positions 0, 200 and 500 keep the panel and UnwrapList outside the bounds of a
            // group that holds WrapList alone.
            wrap = doc.Place(new WrapList(), 200, 0);
            unwrap = doc.Place(new UnwrapList(), 500, 0);
            Host.Wire(panel, wrap.In("Data"));
            Host.Wire(wrap.Out("Wrapped Data"), unwrap.In("Wrapped Data"));
            var group = new GH_Group { NickName = "Wrap" };
            // Groups list their members by instance id; only WrapList is added.
            group.AddObject(wrap.InstanceGuid);
            doc.AddObject(group, false);
            doc.NewSolution(false);
            return group;
        }

        /// <summary>
        /// Scribbles are selected unless told otherwise, because the menu jobs act on the
        /// selection.
        /// </summary>
        static GH_Scribble Scribble(GH_Document doc, float size, bool selected = true)
        {
            var scribble = doc.Place(new GH_Scribble { Text = "Note", Font = GH_FontServer.NewFont("Arial", size, FontStyle.Regular) });
            scribble.Attributes.Selected = selected;
            return scribble;
        }

        [Fact]
        public void Loading_adds_the_alias_the_category_icon_the_menu_and_its_shortcuts()
        {
            Host.NewDocument();
            var server = Instances.ComponentServer;

            // The alias "col" must map to this fixed component id.
            Assert.Equal(new Guid("{03AD926B-5642-402E-88B2-14F752595928}"), server.Aliases["col"]);
            Assert.True(server.CategoryIcons.ContainsKey("MetaHopper"));
            var items = Menu().DropDownItems.OfType<ToolStripMenuItem>().ToList();
            Assert.Equal(ItemTexts, items.Select(i => i.Text));
            // The editor's shortcut items must be exactly the menu items, in the same order.
            Assert.Equal(items, Instances.DocumentEditor.GatherShortcutMenuItems());
        }

        [Fact]
        public void BestPracticize_Selection_routes_the_wires_crossing_the_group_through_new_params_at_its_edges()
        {
            var doc = Host.NewDocument();
            var group = WrapListInGroup(doc, out var wrap, out var unwrap);
            // Sources[0] is the outside panel; the panel added below sits inside the group and
            // becomes the second source.
            var panel = wrap.In("Data").Sources[0];
            var inside = doc.Panel("c");
            group.AddObject(inside.InstanceGuid);
            Host.Wire(inside, wrap.In("Data"));
            // The bounds are taken before the job runs, because the group grows once the new
            // params join it.
            var box = group.Attributes.Bounds;
            group.Attributes.Selected = true;
            Host.ClickMenu("BestPracticize Selection");

            // Only the two wires crossing the edge get a param each, one coming in from the
            // outside panel and one going out to UnwrapList; the wire from the inside panel gets
            // none.
            var added = group.Objects().OfType<Param_GenericObject>().ToList();
            Assert.Equal(2, added.Count);
            var input = added.Single(p => p.Sources.Contains(panel));
            var output = added.Single(p => p.Sources.Contains(wrap.Out("Wrapped Data")));
            // The wire inside the group stays, after the one rerouted in its place.
            Assert.Equal(new IGH_Param[] { input, inside }, wrap.In("Data").Sources);
            Assert.Equal(new IGH_Param[] { output }, unwrap.In("Wrapped Data").Sources);
            // The new params sit just outside the group's old edges, at the height of the param they serve.
            Assert.True(input.Attributes.Bounds.Right <= box.Left);
            Assert.True(output.Attributes.Bounds.Left >= box.Right);
            Assert.Equal(wrap.In("Data").Attributes.Pivot.Y, input.Attributes.Pivot.Y);
            Assert.Equal(wrap.Out("Wrapped Data").Attributes.Pivot.Y, output.Attributes.Pivot.Y);
            // The scheduled solution passes the data through the new params.
            Assert.Equal(new[] { "a", "b", "c" }, unwrap.Out("Unwrapped Data").Items());
        }

        [Fact]
        public void BestPracticizer_component_with_groups_wired_in_and_Activate_true_rewires_them()
        {
            var doc = Host.NewDocument();
            var group = WrapListInGroup(doc, out var wrap, out var unwrap);
            // Counted after the setup, so only what happens from here on is compared.
            int records = doc.UndoUtil.Records.Count;
            var practicizer = doc.Place(new BestPracticizer(), 0, 300);
            // GetGroups lists every group in the document, here just the one from WrapListInGroup.
            Host.Wire(doc.Place(new GetGroups(), -200, 300).Out("Groups"), practicizer.In("Groups"));
            Host.Wire(doc.Place(new GH_BooleanToggle { Value = true }, -200, 350), practicizer.In("Activate"));
            doc.NewSolution(false);

            // The group now holds WrapList plus the two new edge params.
            Assert.Equal(3, group.Objects().Count);
            Assert.IsType<Param_GenericObject>(wrap.In("Data").Sources.Single());
            Assert.IsType<Param_GenericObject>(unwrap.In("Wrapped Data").Sources.Single());
            Assert.Equal(new[] { "a", "b" }, unwrap.Out("Unwrapped Data").Items());
            // The rewiring triggered by the solution adds exactly one undo record.
            Assert.Equal(records + 1, doc.UndoUtil.Records.Count);
        }

        [Fact]
        public void BestPracticize_shares_one_input_param_per_outside_source_and_records_one_undo_for_all_groups()
        {
            var doc = Host.NewDocument();
            var first = WrapListInGroup(doc, out var wrap, out _);
            // A second group whose two WrapLists both read one outside panel and feed each other inside.
            var panel = doc.Panel("c", nickname: "Shared");
            var a = doc.Place(new WrapList(), 200, 400);
            var b = doc.Place(new WrapList(), 350, 400);
            Host.Wire(panel, a.In("Data"));
            Host.Wire(panel, b.In("Data"));
            Host.Wire(a.Out("Wrapped Data"), b.In("Data"));
            var second = new GH_Group();
            second.AddObject(a.InstanceGuid);
            second.AddObject(b.InstanceGuid);
            doc.AddObject(second, false);
            int records = doc.UndoUtil.Records.Count;
            // Both groups are selected, so one menu click handles them together.
            first.Attributes.Selected = second.Attributes.Selected = true;
            Host.ClickMenu("BestPracticize Selection");

            // Single shows that the panel feeding both a and b gets one shared param, and that the
            // wire from a to b, which stays inside the group, gets none.
            var shared = (IGH_Param)second.Objects().OfType<Param_GenericObject>().Single();
            Assert.Equal(new[] { panel }, shared.Sources);
            Assert.Equal(new[] { shared }, a.In("Data").Sources);
            // The rerouted wire takes the original's place as b's first source, ahead of a's
            // output.
            Assert.Equal(new[] { shared, a.Out("Wrapped Data") }, b.In("Data").Sources);
            // Both groups are handled under one new record named BestPracticize.
            Assert.Equal(records + 1, doc.UndoUtil.Records.Count);
            var record = doc.UndoUtil.Records.Last();
            Assert.Equal("BestPracticize", record.Name);
            Assert.Equal(2, record.Actions.OfType<Grasshopper.Kernel.Undo.Actions.GH_GenericObjectAction>().Count());
        }

        [Fact]
        public void BestPracticize_Selection_with_nothing_selected_shows_the_message_and_changes_nothing()
        {
            var doc = Host.NewDocument();
            var group = WrapListInGroup(doc, out var wrap, out _);
            int count = doc.ObjectCount, records = doc.UndoUtil.Records.Count;

            // No button's text equals null, so every modal window is closed; exactly one window,
            // the message, must have opened.
            Assert.Equal(1, Host.Answering(null, () => Host.ClickMenu("BestPracticize Selection")).Count);
            Assert.Equal(count, doc.ObjectCount);
            Assert.Equal(records, doc.UndoUtil.Records.Count);
            Assert.IsType<GH_Panel>(wrap.In("Data").Sources.Single());
            // The group still holds WrapList alone.
            Assert.Single(group.Objects());
        }

        [Fact]
        public void Increase_and_Decrease_change_the_selected_scribbles_by_ten_and_their_size()
        {
            var doc = Host.NewDocument();
            var scribble = Scribble(doc, 25);
            // An unselected scribble of the same size checks that only the selection changes.
            var other = Scribble(doc, 25, selected: false);

            Host.ClickMenu("Increase Selected Scribble Size");
            // One increase adds 10, so 25 becomes 35.
            Assert.Equal(35f, scribble.Font.Size);
            // The width from corner A to corner B at size 35, used below to show that the box
            // shrinks with the font.
            float width = scribble.B.X - scribble.A.X;
            Host.ClickMenu("Decrease Selected Scribble Size");
            Host.ClickMenu("Decrease Selected Scribble Size");
            // Two decreases take 35 down to 25 and then 15.
            Assert.Equal(15f, scribble.Font.Size);
            Assert.True(scribble.B.X - scribble.A.X < width);
            Assert.Equal(25f, other.Font.Size);
        }

        [Fact]
        public void Decrease_stops_at_size_one()
        {
            var doc = Host.NewDocument();
            // Starting at 8, a step of 10 would give -2, so the size must stop at 1 and stay there
            // on the next click.
            var scribble = Scribble(doc, 8);

            Host.ClickMenu("Decrease Selected Scribble Size");
            Assert.Equal(1f, scribble.Font.Size);
            Host.ClickMenu("Decrease Selected Scribble Size");
            Assert.Equal(1f, scribble.Font.Size);
        }

        [Fact]
        public void Label_Selected_Groups_puts_each_group_name_just_above_its_top_left_corner()
        {
            var doc = Host.NewDocument();
            var group = WrapListInGroup(doc, out _, out _);
            // The unselected group holds a panel of its own but must get no label, so only one
            // scribble may exist.
            var unselected = new GH_Group { NickName = "Other" };
            unselected.AddObject(doc.Panel("x").InstanceGuid);
            doc.AddObject(unselected, false);
            group.Attributes.Selected = true;
            Host.ClickMenu("Label Selected Groups with Scribbles");

            var label = doc.Objects.OfType<GH_Scribble>().Single();
            var box = group.Attributes.Bounds;
            Assert.Equal("Wrap", label.Text);
            // Compared to 3 decimal places; the label's left edge lines up with the group's left
            // edge.
            Assert.Equal(box.Left, label.Attributes.Bounds.Left, 3);
            // Canvas y grows downward, so a label whose bottom equals the group's top sits just
            // above it.
            Assert.Equal(box.Top, label.Attributes.Bounds.Bottom, 3);
        }

        [Fact]
        public void Save_and_Archive_copies_the_saved_file_to_the_next_free_archive_name_then_saves()
        {
            var doc = Host.NewDocument();
            doc.Panel("one");
            // A document never saved can't be archived, and the user is told so.
            Assert.Single(Host.Answering("OK", () => Host.ClickMenu("Save and Archive")));
            // The path stays null, so the refused archive did not save either.
            Assert.Null(doc.FilePath);

            var folder = Path.Combine(Path.GetTempPath(), "mh-archive-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                doc.FilePath = Path.Combine(folder, "def.gh");
                // The first real save writes a file holding one panel.
                new GH_DocumentIO(doc).Save();
                doc.Panel("two");
                // Each click copies the saved file into the archive folder and only then saves, so
                // the first copy holds one panel and the file on disk then holds two.
                Host.ClickMenu("Save and Archive");
                doc.Panel("three");
                Host.ClickMenu("Save and Archive");

                // Opens a file and counts its objects.
                Func<string, int> objects = path => { var io = new GH_DocumentIO(); Assert.True(io.Open(path)); return io.Document.ObjectCount; };
                // Copies go into an "archive" folder beside the file, named after it with the next
                // free three-digit number, so two clicks give 000 and 001.
                Assert.Equal(new[] { "def_000.gh", "def_001.gh" }, Directory.GetFiles(Path.Combine(folder, "archive")).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(1, objects(Path.Combine(folder, "archive", "def_000.gh")));
                Assert.Equal(2, objects(Path.Combine(folder, "archive", "def_001.gh")));
                Assert.Equal(3, objects(doc.FilePath));
            }
            finally
            {
                // The folder is deleted even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
