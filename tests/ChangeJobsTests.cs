/*
 * Checks the plug-in components that change other objects of the document: visibility, locking,
 * names, positions, wire display, groups, scribbles, panels, sliders, sketches, expiry,
 * highlighting, selection, set values and param types. Most tests run a component twice, once on
 * targets wired in by nickname through Get Object By Nickname fed by a panel, and once on targets
 * picked as the Select button picks them. They then solve with NewSolution(false) and read the
 * targets' properties. Inputs are fed as panel text, which each component parses, or as persistent
 * data in floating params. X1 is the default target nickname, and X* reaches every object whose
 * nickname starts with X.
 */
using System;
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

namespace MetaHopper.Tests;
public class ChangeJobsTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own document.
    /// </summary>
    readonly GH_Document doc = Host.NewDocument();

    /// <summary>Get Object By Nickname fed by a panel: the plug-in's way to wire objects.</summary>
    IGH_Param Find(string nickname)
    {
        // Each call places a new finder with its own panel, so several finders can coexist; the
        // caller wires from the returned Objects output.
        var find = doc.Place(new ObjectByNickname());
        Host.Wire(doc.Panel(nickname), find.In("NickName"));
        return find.Out("Objects");
    }

    /// <summary>Places the component with the objects so nicknamed wired in.</summary>
    T Wired<T>(T c, string input, string nickname = "X1") where T : IGH_Component
    {
        // Place returns the component, so In can be called on it at once; the nickname may be a
        // pattern such as X* to reach several targets.
        Host.Wire(Find(nickname), doc.Place(c).In(input));
        return c;
    }

    /// <summary>Places the component and picks the objects as its Select button does.</summary>
    T Pick<T>(T c, params IGH_DocumentObject[] objects) where T : MH_SelectButtonComponent
    {
        // The component is placed before picking, and the canvas selection is cleared so that only
        // the given objects end up stored; calling UpdateSelection directly skips the mouse.
        doc.Place(c);
        doc.DeselectAll();
        foreach (var o in objects) o.Attributes.Selected = true;
        c.UpdateSelection();
        return c;
    }

    /// <summary>Wires a panel holding each text into the input of that name.</summary>
    void Feed(IGH_Component c, params string[] nameAndText)
    {
        // Arguments come in name and text pairs, and an odd count reads past the end. A name given
        // twice wires two panels into one input, as the Enable/Disable test does with Objects.
        for (int i = 0; i < nameAndText.Length; i += 2)
            Host.Wire(doc.Panel(nameAndText[i + 1]), c.In(nameAndText[i]));
    }

    /// <summary>A floating param holding data set through its menu.</summary>
    IGH_Param Hold<T>(GH_PersistentParam<T> p, params T[] data) where T : class, IGH_Goo
    {
        // The data is set before placing, so the param holds it without any source.
        p.SetPersistentData(data);
        return doc.Place(p);
    }

    [Fact]
    public void HideShow_hides_wired_and_shows_picked_objects()
    {
        var wired = doc.Place(new Param_Point { NickName = "X1" });
        var picked = doc.Place(new Param_Point { Hidden = true });
        // Visible false hides the wired point; Visible true shows the picked point, which starts
        // hidden.
        Feed(Wired(new HideShowObject(), "Objects"), "Visible", "false");
        Feed(Pick(new HideShowObject(), picked), "Visible", "true");
        doc.NewSolution(false);

        Assert.Equal(new[] { true, false }, new[] { wired.Hidden, picked.Hidden });
    }

    [Fact]
    public void EnableDisable_locks_and_unlocks_in_a_scheduled_solution()
    {
        var wired = doc.Slider(1, "X1");
        var picked = doc.Slider(2);
        picked.Locked = true;
        // Text wired into Objects beside the objects is skipped.
        Feed(Wired(new EnableDisableObject(), "Objects"), "Enabled", "false", "Objects", "5");
        Feed(Pick(new EnableDisableObject(), picked), "Enabled", "true");
        doc.NewSolution(false);

        // Enabled false locks the wired slider, and Enabled true unlocks the picked one.
        Assert.Equal(new[] { true, false }, new[] { wired.Locked, picked.Locked });
        // A locked slider yields no data, so only the picked slider's 2 is left. This shows both
        // changes took effect within the one NewSolution call.
        Assert.Equal(new[] { "2" }, wired.Items().Concat(picked.Items()));
    }

    [Fact]
    public void RenameObject_renames_wired_and_picked_objects()
    {
        var wired = doc.Slider(1, "X1");
        var picked = doc.Slider(2);
        Feed(Wired(new RenameObject(), "Objects"), "Names", "Wired");
        Feed(Pick(new RenameObject(), picked), "Names", "Picked");
        doc.NewSolution(false);

        Assert.Equal(new[] { "Wired", "Picked" }, new[] { wired.NickName, picked.NickName });
    }

    [Fact]
    public void MoveObject_moves_wired_and_picked_objects()
    {
        var wired = doc.Slider(1, "X1");
        var picked = doc.Slider(2);
        // Each component gets one point, and its targets' pivots are set to that point.
        Host.Wire(Hold(new Param_Point(), new GH_Point(new Point3d(10, 20, 0))), Wired(new MoveObject(), "Objects").In("Positions"));
        Host.Wire(Hold(new Param_Point(), new GH_Point(new Point3d(30, 40, 0))), Pick(new MoveObject(), picked).In("Positions"));
        doc.NewSolution(false);

        Assert.Equal(new[] { new PointF(10, 20), new PointF(30, 40) }, new[] { wired.Attributes.Pivot, picked.Attributes.Pivot });
    }

    [Fact]
    public void ControlWireDisplay_sets_component_inputs_and_params()
    {
        var component = doc.Place(new SelectObject { NickName = "X1" });
        var param = doc.Place(new Param_Number());
        // Wire Display 2 gives hidden and 1 gives faint, as the assertions show; on a component
        // target the setting goes to its inputs, here the Object input of Select Object.
        Feed(Wired(new ControlWireDisplay(), "Objects"), "Wire Display", "2");
        Feed(Pick(new ControlWireDisplay(), param), "Wire Display", "1");
        doc.NewSolution(false);

        Assert.Equal(GH_ParamWireDisplay.hidden, component.In("Object").WireDisplay);
        Assert.Equal(GH_ParamWireDisplay.faint, param.WireDisplay);
    }

    [Fact]
    public void WireToggle_makes_hidden_wires_faint_but_not_default_ones()
    {
        var hidden = doc.Place(new Param_Number { WireDisplay = GH_ParamWireDisplay.hidden });
        var plain = doc.Place(new Param_Number());
        var component = doc.Place(new SelectObject());
        component.In("Object").WireDisplay = GH_ParamWireDisplay.hidden;
        // Show Hidden Wires works on the document's objects with no target list wired in.
        Feed(doc.Place(new WireToggle()), "Show Hidden Wires", "true");
        doc.NewSolution(false);

        Assert.Equal(GH_ParamWireDisplay.faint, hidden.WireDisplay);
        Assert.Equal(GH_ParamWireDisplay.faint, component.In("Object").WireDisplay);
        // Only hidden wires are raised to faint; a default wire stays default.
        Assert.Equal(GH_ParamWireDisplay.@default, plain.WireDisplay);
    }

    [Fact]
    public void SetGroup_sets_style_name_and_colour()
    {
        var wired = doc.Place(new GH_Group { NickName = "X1" });
        var picked = doc.Place(new GH_Group());
        // Style 2 is Blob and 3 is Rectangles; Color is parsed from R,G,B text.
        Feed(Wired(new SetGroup(), "Group"), "Style", "2", "NickName", "Named", "Color", "255,0,0");
        Feed(Pick(new SetGroup(), picked), "Style", "3");
        doc.NewSolution(false);

        Assert.Equal(new object[] { GH_GroupBorder.Blob, "Named", Color.FromArgb(255, 0, 0) }, new object[] { wired.Border, wired.NickName, wired.Colour });
        Assert.Equal(GH_GroupBorder.Rectangles, picked.Border);
    }

    [Fact]
    public void SetScribble_sets_text_size_font_and_fits_corners()
    {
        var wired = doc.Place(new GH_Scribble { NickName = "X1" });
        var picked = doc.Place(new GH_Scribble());
        // Size and font are given only for the wired scribble; the picked one gets text alone.
        Feed(Wired(new SetScribble(), "Scribble"), "Scribble Text", "Hello", "Scribble Size", "40", "Scribble Font", "DejaVu Serif");
        Feed(Pick(new SetScribble(), picked), "Scribble Text", "A much longer text");
        doc.NewSolution(false);

        Assert.Equal(Tuple.Create("Hello", 40f, "DejaVu Serif"), Tuple.Create(wired.Text, wired.Font.Size, wired.Font.FontFamily.Name));
        // Given text alone, the picked scribble ends at size 25.
        Assert.Equal(Tuple.Create("A much longer text", 25f), Tuple.Create(picked.Text, picked.Font.Size));
        // The corners are refitted to the text as an axis-aligned box, so C takes B's x and D's y.
        Assert.Equal(new PointF(wired.B.X, wired.D.Y), wired.C);
        // The longer text makes the picked box wider, and even Hello at size 40 is more than 50
        // units wide.
        Assert.True(picked.B.X - picked.A.X > wired.B.X - wired.A.X && wired.B.X - wired.A.X > 50);
    }

    [Fact]
    public void SetPanel_sets_every_property_and_streams_to_a_file()
    {
        // GetTempFileName creates an empty file, which the panel's stream then overwrites.
        var file = Path.GetTempFileName();
        var wired = doc.Panel("old", nickname: "X1");
        // Justification 2 is Right; Stream true with a destination writes the content to that
        // file.
        Feed(Wired(new SetPanel(), "Panel"), "NickName", "Named", "Color", "0,0,255", "Font", "DejaVu Serif", "Content", "x\ny", "Font Size", "20",
            "Multiline", "false", "Justification", "2", "Stream Destination", file, "Stream", "true");
        doc.NewSolution(false);

        var p = wired.Properties;
        Assert.Equal(new object[] { "Named", Color.FromArgb(0, 0, 255), "DejaVu Serif", 20f, false, GH_Panel.Alignment.Right, file, true },
            new object[] { wired.NickName, p.Colour, p.Font.FontFamily.Name, p.Font.Size, p.Multiline, p.Alignment, p.StreamPath, p.StreamContents });
        // With Multiline false, the content splits at the newline into two items, while the file
        // keeps the text as given.
        Assert.Equal(new[] { "x", "y" }, wired.Items());
        Assert.Equal("x\ny", File.ReadAllText(file));
        File.Delete(file);
    }

    [Fact]
    public void SetSliderProperties_sets_range_value_and_type()
    {
        var slider = doc.Slider(50, "X1");
        var set = Wired(new SetSliderProperties(), "Slider");
        Host.Wire(Hold(new Param_Interval(), new GH_Interval(new Interval(0, 10))), set.In("Range"));
        // Type 1 is Integer; Value and Range arrive together in one solve.
        Feed(set, "Value", "7.4", "Type", "1");
        doc.NewSolution(false);

        // The value follows the new type.
        var s = slider.Slider;
        // 7.4 under integer accuracy gives 7, inside the new range 0 to 10.
        Assert.Equal(new object[] { 0m, 10m, 7m, GH_SliderAccuracy.Integer }, new object[] { s.Minimum, s.Maximum, s.Value, s.Type });
        Assert.Equal(new[] { "7" }, slider.Items());
    }

    [Fact]
    public void SetSketch_makes_curves_mirrored_faceted_marks()
    {
        var wired = doc.Place(new GH_Markup { NickName = "X1" });
        var picked = doc.Place(new GH_Markup());
        // The picked sketch starts with one mark, which the new shapes replace rather than join.
        picked.Marks.Add(new Polyline());
        // A line from (0,0) to (10,5) and a circle of radius 10, held in one param that is wired
        // into both components.
        var shapes = Hold(new Param_Curve(), new GH_Curve(new LineCurve(new Point3d(0, 0, 0), new Point3d(10, 5, 0))), new GH_Curve(new ArcCurve(new Circle(10))));
        Host.Wire(shapes, Wired(new SetSketch(), "Sketch").In("Sketch Shapes"));
        Host.Wire(shapes, Pick(new SetSketch(), picked).In("Sketch Shapes"));
        doc.NewSolution(false);

        foreach (var sketch in new[] { wired, picked })
        {
            Assert.Equal(2, sketch.Marks.Count);
            // The line's end (10,5) lands at (10,-5): y is mirrored.
            Assert.Equal(new Point3d(10, -5, 0), sketch.Marks[0].Last);
            // The circle comes back as a closed polyline of more than 10 points, faceted rather
            // than kept as an arc.
            Assert.True(sketch.Marks[1].IsClosed && sketch.Marks[1].Count > 10);
        }
    }

    [Fact]
    public void ExpireObject_recomputes_objects_in_a_scheduled_solution()
    {
        var wired = doc.Slider(1, "X1");
        var picked = doc.Slider(2);
        var toggle = doc.Place(new GH_BooleanToggle());
        Host.Wire(toggle, Wired(new ExpireObject(), "Object to Expire").In("Expire"));
        Host.Wire(toggle, Pick(new ExpireObject(), picked).In("Expire"));
        doc.NewSolution(false);
        // Set without expiry, the sliders keep outputting their old values until something expires
        // them.
        wired.Slider.Value = 8; // changed without expiring
        picked.Slider.Value = 9;
        toggle.Value = true;
        // Turning the toggle on and expiring it fires Expire. The targets' recompute is scheduled,
        // yet it has run by the time ExpireSolution returns, as the new values show.
        toggle.ExpireSolution(true);

        Assert.Equal(new[] { "8", "9" }, wired.Items().Concat(picked.Items()));
    }

    [Fact]
    public void HighlightObjects_groups_objects_and_removes_groups_when_off()
    {
        var a = doc.Slider(1, "X1");
        var b = doc.Slider(2, "X2");
        var toggle = doc.Place(new GH_BooleanToggle { Value = true });
        // X* finds both sliders, and because the toggle starts on, the first solve highlights
        // them.
        Host.Wire(toggle, Wired(new HighlightObjects(), "Objects to Highlight", "X*").In("Activate"));
        doc.NewSolution(false);

        var groups = doc.Objects.OfType<GH_Group>().ToList();
        // The groups hold exactly a and then b, and each is coloured aquamarine.
        Assert.Equal(new IGH_DocumentObject[] { a, b }, groups.SelectMany(g => g.Objects()));
        Assert.All(groups, g => Assert.Equal(Color.Aquamarine, g.Colour));
        toggle.Value = false;
        // Once off and expired, the component removes the groups it made.
        toggle.ExpireSolution(true);
        Assert.Empty(doc.Objects.OfType<GH_Group>());
    }

    [Fact]
    public void SelectObject_selects_the_object_on_the_canvas()
    {
        var target = doc.Slider(1, "X1");
        Host.Wire(Find("X1"), doc.Place(new SelectObject()).In("Object"));
        doc.NewSolution(false);

        // The slider becomes the only selected object.
        Assert.Equal(new IGH_DocumentObject[] { target }, doc.SelectedObjects());
    }

    [Fact]
    public void SetObjectValue_sets_panel_slider_value_list_toggle_swatch()
    {
        var panel = doc.Panel("old", nickname: "X1");
        var slider = doc.Slider(1, "X2");
        var list = new GH_ValueList { NickName = "X3" };
        list.ListItems.AddRange(new[] { new GH_ValueListItem("A", "1"), new GH_ValueListItem("B", "2") });
        list.SelectItem(0);
        doc.Place(list);
        var toggle = doc.Place(new GH_BooleanToggle { NickName = "X4" });
        var swatch = doc.Place(new GH_ColourSwatch { NickName = "X5" });
        // X* matches all five targets in placing order: panel, slider, list, toggle, swatch.
        var set = Wired(new SetObjectValue(), "Object to Set", "X*");
        // Multiline false splits the text into four items, and the colour param wired second adds
        // a fifth. Values thus pair with targets in order: new, 7, B, true, red.
        Host.Wire(doc.Panel("new\n7\nB\ntrue", multiline: false), set.In("Value to set"));
        Host.Wire(Hold(new Param_Colour(), new GH_Colour(Color.Red)), set.In("Value to set"));
        doc.NewSolution(false);

        Assert.Equal(new object[] { "new", 7m, true, Color.Red }, new object[] { panel.UserText, slider.CurrentValue, toggle.Value, swatch.SwatchColour });
        // B names the list's second item, so the list outputs its value 2.
        Assert.Equal(new[] { "2" }, list.Items());
    }

    [Fact]
    public void SetObjectValue_warns_when_the_lists_differ_in_length()
    {
        var slider = doc.Slider(1, "X1");
        var set = Wired(new SetObjectValue(), "Object to Set");
        // Two values against one slider raise the warning and set nothing, so the slider stays at
        // 1.
        Host.Wire(doc.Panel("5\n6", multiline: false), set.In("Value to set"));
        doc.NewSolution(false);

        Assert.Contains("Value and Object lists must be the same length", set.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        Assert.Equal(1m, slider.CurrentValue);
    }

    [Fact]
    public void SwapParamType_replaces_params_keeping_name_place_wires()
    {
        var old = doc.Place(new Param_Number { NickName = "X1" }, 40, 50);
        var source = doc.Slider(5);
        var shown = doc.Panel("");
        Host.Wire(source, old);
        Host.Wire(old, shown);
        // A string param nicknamed Sample, found by nickname, gives the type to swap to.
        doc.Place(new Param_String { NickName = "Sample" });
        var swap = Wired(new SwapParamType(), "Params to Switch");
        Host.Wire(Find("Sample"), swap.In("New Type"));
        Feed(swap, "Run", "true");
        doc.NewSolution(false);
        doc.NewSolution(false); // computes the new param

        var swapped = doc.Objects.OfType<Param_String>().Single(p => p.NickName == "X1");
        // The old param is gone; the new one keeps its nickname, pivot, source and recipient and
        // passes the slider's 5 on.
        Assert.DoesNotContain(old, doc.Objects);
        Assert.Equal(new PointF(40, 50), swapped.Attributes.Pivot);
        Assert.Equal(new IGH_Param[] { source }, swapped.Sources);
        Assert.Equal(new IGH_Param[] { swapped }, shown.Sources);
        Assert.Equal(new[] { "5" }, swapped.Items());
    }

    [Fact]
    public void Names_and_visibilities_cycle_over_more_objects()
    {
        // Three targets against two names and two visibilities.
        var targets = new[] { 1, 2, 3 }.Select(i => doc.Place(new Param_Point { NickName = "X" + i })).ToArray();
        var objects = Find("X*");
        var rename = doc.Place(new RenameObject());
        var hide = doc.Place(new HideShowObject());
        foreach (var c in new IGH_Component[] { rename, hide }) Host.Wire(objects, c.In("Objects"));
        Host.Wire(doc.Panel("A\nB", multiline: false), rename.In("Names"));
        Host.Wire(doc.Panel("false\ntrue", multiline: false), hide.In("Visible"));
        doc.NewSolution(false);

        // Shorter lists repeat from the start: names A, B, A and visibilities false, true, false.
        Assert.Equal(new[] { "A", "B", "A" }, targets.Select(t => t.NickName));
        Assert.Equal(new[] { true, false, true }, targets.Select(t => t.Hidden));
    }

    [Fact]
    public void SetSlider_clips_the_value_into_a_new_range()
    {
        var high = doc.Slider(50, "X1");
        var low = doc.Slider(1, "X2");
        // One range, 5 to 10, for both sliders.
        Host.Wire(Hold(new Param_Interval(), new GH_Interval(new Interval(5, 10))), Wired(new SetSliderProperties(), "Slider", "X*").In("Range"));
        doc.NewSolution(false);

        // Values are clipped into the range, so 50 becomes 10 and 1 becomes 5.
        Assert.Equal(new[] { "10", "5" }, high.Items().Concat(low.Items()));
    }

    [Fact]
    public void SetPanel_justification_0_is_Left_not_Default()
    {
        var left = doc.Panel("a");
        var center = doc.Panel("b");
        // Justification 0 must give Left, while 1 gives Center.
        Feed(Pick(new SetPanel(), left), "Justification", "0");
        Feed(Pick(new SetPanel(), center), "Justification", "1");
        doc.NewSolution(false);

        Assert.Equal(new[] { GH_Panel.Alignment.Left, GH_Panel.Alignment.Center }, new[] { left.Properties.Alignment, center.Properties.Alignment });
    }
}
