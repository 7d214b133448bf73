/*
 * Checks the query components, which read objects, groups, scribbles, value lists, sliders,
 * messages and whole documents, from the canvas or from a file. Each test instance builds a fresh
 * canvas document in its field initializer, since xUnit makes a new instance per test. Find wires
 * a panel of nickname patterns into ObjectByNickname and returns its output. Is compares the plain
 * value of every output item, in path order, with the expected values. The Human.GH_ValueList
 * class sits in another namespace with its own item type, so GetListData is tested on a list that
 * is not this plug-in's GH_ValueList.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Human
{
    /// <summary>Another plug-in's value list, read through reflection.</summary>
    public class GH_ValueList : Param_GenericObject
    {
        /// <summary>
        /// Each item has a name, a goo value and a selected flag; the test selects one of two items
        /// so that the selected index can be checked.
        /// </summary>
        public class Item { public string Name { get; set; } public IGH_Goo Value { get; set; } public bool Selected { get; set; } }
        /// <summary>
        /// The list is created with the object and exposed only through a getter.
        /// </summary>
        public List<Item> ListItems { get; } = new List<Item>();
    }
}

namespace MetaHopper.Tests
{
    public class ReadJobsTests
    {
        /// <summary>
        /// A new document per test instance, so every test starts with an empty canvas.
        /// </summary>
        readonly GH_Document doc = Host.NewDocument();

        /// <summary>The output of a Get Object By Nickname fed with these patterns, one a line.</summary>
        IGH_Param Find(string patterns)
        {
            var find = doc.Place(new ObjectByNickname());
            // With multiline off, each line of the patterns text is a separate pattern.
            Host.Wire(doc.Panel(patterns, multiline: false), find.In("NickName"));
            return find.Out("Objects");
        }

        /// <summary>Asserts the plain values an output holds (objects by identity).</summary>
        static void Is(IGH_Param p, params object[] expected)
        {
            // ScriptVariable unwraps each goo into its plain value; Assert.Equal compares element
            // by element with default equality, so document objects must be the very instances
            // expected. Calling it with no expected values asserts that the output is empty.
            Assert.Equal(expected, p.VolatileData.AllData(false).Select(g => g.ScriptVariable()));
        }

        [Fact]
        public void GetSelectedObjects_sorts_what_its_button_took()
        {
            var slider = doc.Slider(1);
            var wrap = doc.Place(new WrapList());
            var scribble = doc.Place(new GH_Scribble());
            doc.Panel("not selected");
            var selected = doc.Place(new GetSelectedObjects());
            // The slider, WrapList and scribble are selected, while the panel is not.
            slider.Attributes.Selected = wrap.Attributes.Selected = scribble.Attributes.Selected = true;
            selected.UpdateSelection();
            doc.DeselectAll();
            doc.NewSolution(false);

            // The stored objects are sorted by kind: WrapList as a component, the slider as a
            // param, and the scribble as neither.
            Is(selected.Out("Component Objects"), wrap);
            Is(selected.Out("Param Objects"), slider);
            Is(selected.Out("Other Objects"), scribble);
        }

        [Fact]
        public void GetGroups_lists_groups_styles_names_colours()
        {
            var a = doc.Place(new GH_Group { NickName = "A", Colour = Color.Red });
            var b = doc.Place(new GH_Group { NickName = "B", Colour = Color.Blue, Border = GH_GroupBorder.Blob });
            var groups = doc.Place(new GetGroups());
            doc.NewSolution(false);

            Is(groups.Out("Groups"), a, b);
            // Group a was given no border, so it shows the default Box.
            Is(groups.Out("Group Styles"), GH_GroupBorder.Box, GH_GroupBorder.Blob);
            Is(groups.Out("Nickname"), "A", "B");
            Is(groups.Out("Color"), Color.Red, Color.Blue);
        }

        [Fact]
        public void GetObjectsInGroup_lists_the_wired_groups_members()
        {
            var slider = doc.Slider(1);
            var panel = doc.Panel("x");
            // This second slider is outside the group and must not be listed.
            doc.Slider(2);
            var group = new GH_Group { NickName = "Inputs" };
            group.AddObject(slider.InstanceGuid);
            group.AddObject(panel.InstanceGuid);
            doc.Place(group);
            var inGroup = doc.Place(new GetObjectsInGroup());
            // The group itself is found by its nickname "Inputs" and wired to the Group input.
            Host.Wire(Find("Inputs"), inGroup.In("Group"));
            doc.NewSolution(false);

            Is(inGroup.Out("Objects"), slider, panel);
        }

        [Fact]
        public void GetScribbles_lists_all_or_those_in_its_added_input()
        {
            var title = doc.Place(new GH_Scribble { Text = "Title", NickName = "Title" }, 10, 20);
            var note = doc.Place(new GH_Scribble { Text = "Note" });
            var all = doc.Place(new GetScribbles());
            var picked = doc.Place(new GetScribbles());
            // The panel that Find reads is no scribble and is left out.
            Host.Wire(Find("Title\nPanel"), Host.AddOptionalInput(picked));
            // Null shows that GetScribbles takes only one added input.
            Assert.Null(Host.AddOptionalInput(picked));
            doc.NewSolution(false);

            Is(all.Out("Scribbles"), title, note);
            Is(all.Out("Scribble Text"), "Title", "Note");
            // Both scribbles were made without a font, so both report the default size of 25.
            Is(all.Out("Scribble Size"), 25, 25);
            Is(picked.Out("Scribbles"), title);
            // At corner D (bottom left, y flipped), the x axis along the bottom edge.
            Is(picked.Out("Scribble Plane"), new Plane(new Point3d(10, -40, 0), Vector3d.ZAxis));
        }

        [Fact]
        public void GetConnectedObjects_lists_upstream_not_downstream()
        {
            var slider = doc.Slider(3);
            doc.Slider(4, "Other");
            var connected = doc.Place(new GetConnectedObjects());
            Host.Wire(slider, connected.In("Objects"));
            // The generic param is fed from the component's own output and lies downstream.
            Host.Wire(connected.Out("Objects"), doc.Place(new Param_GenericObject()));
            doc.NewSolution(false);

            // Only the slider, the one upstream object, is listed.
            Is(connected.Out("Objects"), slider);
        }

        [Fact]
        public void GetObjectsOfSameLibrary_matches_the_assembly()
        {
            // The slider comes from the host's assembly and must not be listed.
            doc.Slider(1);
            var wrap = doc.Place(new WrapList());
            var unwrap = doc.Place(new UnwrapList());
            var same = doc.Place(new GetObjectsOfSameLibrary());
            Host.Wire(wrap.Out("Wrapped Data"), same.In("Objects"));
            doc.NewSolution(false);

            // WrapList, UnwrapList and the query component itself all share WrapList's assembly,
            // and they are listed in placement order.
            Is(same.Out("Objects"), wrap, unwrap, same);
        }

        [Fact]
        public void GetObjectsOfSameType_matches_the_type()
        {
            var a = doc.Slider(1, "A");
            var b = doc.Slider(2, "B");
            doc.Panel("p");
            var same = doc.Place(new GetObjectsOfSameType());
            Host.Wire(a, same.In("Objects"));
            doc.NewSolution(false);

            // The panel is of another type and is left out, while the wired slider itself is
            // listed along with b.
            Is(same.Out("Objects"), a, b);
        }

        [Fact]
        public void DocumentInfo_reads_the_active_document()
        {
            var slider = doc.Slider(1);
            var wrap = doc.Place(new WrapList());
            var info = doc.Place(new DocInfo());
            doc.NewSolution(false);

            // A document that was never saved has the name "unnamed".
            Is(info.Out("Document Name"), "unnamed");
            Is(info.Out("Components"), wrap);
            Is(info.Out("Params"), slider);
            // The host's own assembly (the slider's) is no third party.
            Is(info.Out("3rd Party Assemblies"), typeof(WrapList).Assembly);
        }

        [Fact]
        public void DocumentInfo_reads_a_saved_file()
        {
            // The saved document is written to disk only and never put on the canvas.
            var path = Path.Combine(Path.GetTempPath(), "ReadJobs_saved.gh");
            var saved = new GH_Document { FilePath = path };
            saved.AddObject(new UnwrapList(), false);
            Assert.True(new GH_DocumentIO(saved).Save());
            var info = doc.Place(new DocInfo());
            // With a File Path wired in, the file is read instead of the active document.
            Host.Wire(doc.Panel(path), info.In("File Path"));
            doc.NewSolution(false);

            Is(info.Out("Document Name"), "ReadJobs_saved");
            Is(info.Out("Document File Path"), path);
            // The UnwrapList read from the file is a new instance, so only its type can be
            // checked.
            Assert.IsType<UnwrapList>(info.Out("Components").VolatileData.AllData(false).Single().ScriptVariable());
        }

        [Fact]
        public void DocumentInfo_Recursive_looks_into_clusters()
        {
            var cluster = new GH_Cluster();
            var inner = new WrapList();
            // The cluster's inner document holds the WrapList.
            cluster.Document("").AddObject(inner, false);
            doc.Place(cluster);
            var info = doc.Place(new DocInfo());
            Host.Wire(doc.Panel("true"), info.In("Recursive"));
            doc.NewSolution(false);

            // With Recursive on, the cluster's inner WrapList is listed first, then the cluster
            // itself.
            Is(info.Out("Components"), inner, cluster);
        }

        [Fact]
        public void DocumentInfo_Auto_Update_solves_when_an_object_is_added()
        {
            var info = doc.Place(new DocInfo());
            Host.Wire(doc.Panel("true"), info.In("Auto Update"));
            doc.NewSolution(false);
            // Before anything is added, the Components output is empty.
            Is(info.Out("Components"));

            // No NewSolution follows, so the output below can only come from Auto Update solving
            // when the object is added.
            var wrap = doc.Place(new WrapList());

            Is(info.Out("Components"), wrap);
        }

        [Fact]
        public void ComponentInfo_reports_a_component()
        {
            // Locked makes the component report Enabled as false; the pivot (10, 20) comes out as
            // (10, -20, 0), with y negated.
            var wrap = doc.Place(new WrapList { NickName = "W", Locked = true }, 10, 20);
            var info = doc.Place(new ComponentInfo());
            Host.Wire(Find("W"), info.In("Component"));
            doc.NewSolution(false);

            Is(info.Out("Guid"), wrap.InstanceGuid);
            // The inputs are WrapList's own param instances, in order.
            Is(info.Out("Inputs"), wrap.Params.Input.ToArray());
            Is(info.Out("Pivot"), new Point3d(10, -20, 0));
            Is(info.Out("Preview Visible"), true);
            Is(info.Out("Enabled"), false);
            Is(info.Out("Assembly"), typeof(WrapList).Assembly);
        }

        [Fact]
        public void ObjectInfo_reports_a_slider()
        {
            // The pivot (5, 8) is reported as (5, -8, 0), and the value is the decimal 0.5.
            doc.Place(new GH_NumberSlider { NickName = "Half" }, 5, 8).Slider.Value = 0.5m;
            var info = doc.Place(new ObjectInfo());
            Host.Wire(Find("Half"), info.In("Objects"));
            doc.NewSolution(false);

            Is(info.Out("Type"), "Grasshopper.Kernel.Special.GH_NumberSlider");
            Is(info.Out("Pivot"), new Point3d(5, -8, 0));
            Is(info.Out("Value"), 0.5m);
            Is(info.Out("Enabled"), true);
            Is(info.Out("Preview"), true);
        }

        [Fact]
        public void ParamInfo_reports_a_param()
        {
            var slider = doc.Slider(1);
            var number = doc.Place(new Param_Number { NickName = "N" });
            var panel = doc.Panel("");
            Host.Wire(slider, number);
            // The slider feeds the number param, which feeds the panel, so it has one source and
            // one recipient.
            Host.Wire(number, panel);
            var info = doc.Place(new ParamInfo());
            Host.Wire(Find("N"), info.In("Param"));
            doc.NewSolution(false);

            Is(info.Out("Data Type"), typeof(GH_Number).FullName);
            Is(info.Out("Sources"), slider);
            Is(info.Out("Recipients"), panel);
            // A param attached to no component is reported as "floating".
            Is(info.Out("Kind"), "floating");
        }

        [Fact]
        public void GetListData_reads_value_lists_own_and_third_party()
        {
            var list = doc.Place(new GH_ValueList { NickName = "Colours" });
            list.ListItems.Add(new GH_ValueListItem("Red", "1"));
            // The value is a quoted expression, so Values gives b without the quotes; Red's
            // expression 1 gives "1".
            list.ListItems.Add(new GH_ValueListItem("Blue", "\"b\"") { Selected = true });
            var human = doc.Place(new Human.GH_ValueList { NickName = "Sizes" });
            human.ListItems.Add(new Human.GH_ValueList.Item { Name = "S", Value = new GH_Number(1), Selected = true });
            human.ListItems.Add(new Human.GH_ValueList.Item { Name = "L", Value = new GH_String("large") });
            var data = doc.Place(new GetListData());
            Host.Wire(Find("Colours\nSizes"), data.In("Object to Set"));
            doc.NewSolution(false);

            Is(data.Out("NickName"), "Colours", "Sizes");
            Is(data.Out("Keys"), "Red", "Blue", "S", "L");
            Is(data.Out("Values"), "1", "b", "1", "large");
            // Colours has Blue selected, at index 1; Sizes has S selected, at index 0.
            Is(data.Out("Selected Index"), 1, 0);
        }

        [Fact]
        public void GetSliderProperties_reports_a_slider()
        {
            var slider = doc.Slider(4, "Size");
            // The maximum of 100 comes from Host.Slider, so the range is 2 to 100.
            slider.Slider.Minimum = 2;
            slider.Slider.Type = GH_SliderAccuracy.Even;
            slider.Slider.DecimalPlaces = 1;
            var info = doc.Place(new GetSliderInfo());
            Host.Wire(Find("Size"), info.In("Slider"));
            doc.NewSolution(false);

            // The slider's decimal value 4 comes out as the double 4.0.
            Is(info.Out("Value"), 4.0);
            Is(info.Out("Range"), new Interval(2, 100));
            // The Even accuracy is reported as 2.
            Is(info.Out("Type"), 2);
            Is(info.Out("Decimal Places"), 1);
        }

        [Fact]
        public void RelativePath_rewrites_an_absolute_panel_path()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ReadJobs");
            // A file path is set without saving; only the path is needed to make paths relative.
            doc.FilePath = Path.Combine(folder, "def.gh");
            var absolute = Path.Combine(folder, "data", "a.csv");
            var panel = doc.Panel(absolute);
            var relative = doc.Place(new RelativePath());
            Host.Wire(panel, relative.In("Path"));
            doc.NewSolution(false);

            // The panel's own text is rewritten relative to the document's folder, while the
            // output still gives the absolute path.
            Assert.Equal(Path.Combine("data", "a.csv"), panel.UserText);
            Is(relative.Out("Path"), absolute);

            // A source that is no panel keeps its text, and the solution ends.
            var text = doc.Place(new Param_String());
            Host.Wire(doc.Panel(absolute), text);
            relative.In("Path").RemoveAllSources();
            Host.Wire(text, relative.In("Path"));
            // Counting SolutionEnd events bounds how many solutions one NewSolution call sets off;
            // one or two are allowed.
            int solutions = 0;
            doc.SolutionEnd += (s, e) => solutions++;
            doc.NewSolution(false);

            Assert.InRange(solutions, 1, 2);
            Is(relative.Out("Path"), absolute);
        }

        [Fact]
        public void RelativePath_unsaved_warns_and_passes_through()
        {
            var relative = doc.Place(new RelativePath());
            // This document has no file path, so there is nothing to make the path relative to.
            Host.Wire(doc.Panel("data/a.csv"), relative.In("Path"));
            doc.NewSolution(false);

            Is(relative.Out("Path"), "data/a.csv");
            // One warning, and the text passes through unchanged.
            Assert.Single(relative.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void GetRuntimeMessages_gives_errors_and_warnings()
        {
            // This ObjectInfo has nothing wired in, so it reports a warning.
            doc.Place(new ObjectInfo { NickName = "Unfed" });
            var broken = doc.Place(new GetSliderInfo { NickName = "Broken" });
            // Text wired into the Slider input must fail to convert.
            Host.Wire(doc.Panel("no slider"), broken.In("Slider"));
            var messages = doc.Place(new RuntimeMessages());
            Host.Wire(Find("Unfed\nBroken"), messages.In("Objects"));
            doc.NewSolution(false);

            // The expected warning comes from the unwired ObjectInfo and the expected error from
            // GetSliderInfo.
            Is(messages.Out("Warnings"), "Input parameter O failed to collect data");
            Is(messages.Out("Errors"), "Data conversion failed from Text to GH_NumberSlider");
        }

        [Fact]
        public void GetObjectByNickname_takes_wildcards_classes_any_case()
        {
            var width = doc.Slider(1, "Width");
            var height = doc.Slider(2, "Height");
            var depth = doc.Slider(3, "Depth");
            // The patterns test ? for a single character and a lowercase w* against "Width", so
            // matching ignores case; [DH]* tests a character set, and Len* matches none of the
            // nicknames.
            var one = Find("?idth");
            var lower = Find("w*");
            var set = Find("[DH]*");
            var none = Find("Len*");
            doc.NewSolution(false);

            Is(one, width);
            Is(lower, width);
            // Height and Depth come out in placement order.
            Is(set, height, depth);
            Is(none);
        }

        [Fact]
        public void Sources_count_at_any_depth_upstream()
        {
            var a = doc.Slider(1, "A");
            var b = doc.Slider(2, "B");
            var number = doc.Place(new Param_Number());
            var same = doc.Place(new GetObjectsOfSameType());
            Host.Wire(a, number);
            Host.Wire(number, same.In("Objects"));
            doc.NewSolution(false);

            // The slider a reaches the component through the number param, so the slider type
            // lists both a and b; the number param's own type is listed too.
            Is(same.Out("Objects"), a, b, number);
        }

        [Fact]
        public void Ignored_objects_are_left_out()
        {
            var slider = doc.Slider(1);
            var wrap = doc.Place(new WrapList());
            var info = doc.Place(new DocInfo());
            var inGroup = doc.Place(new GetObjectsInGroup());
            var group = new GH_Group();
            // The group holds the two query components along with the slider and WrapList.
            foreach (var o in new IGH_DocumentObject[] { slider, wrap, info, inGroup }) group.AddObject(o.InstanceGuid);
            doc.Place(group);
            doc.NewSolution(false);

            // DocInfo and GetObjectsInGroup are left out of both lists, while WrapList stays.
            Is(inGroup.Out("Objects"), slider, wrap);
            Is(info.Out("Components"), wrap);
        }

        [Fact]
        public void DocumentInfo_missing_file_error()
        {
            var info = doc.Place(new DocInfo());
            // A path under the temp folder that no test creates.
            Host.Wire(doc.Panel(Path.Combine(Path.GetTempPath(), "ReadJobs_missing.gh")), info.In("File Path"));
            doc.NewSolution(false);

            // Exactly one error is reported, and the Components output stays empty.
            Assert.Equal(new[] { "Unable to retrieve a valid document" }, info.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Is(info.Out("Components"));
        }
    }
}
