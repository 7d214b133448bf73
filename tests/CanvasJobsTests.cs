/*
 * Drives the plug-in's canvas buttons the way a user would, through Host's simulated clicks and
 * mouse moves on the active canvas, and checks what each leaves behind: the Select button of Get
 * Selected Objects, the Update button of Get Groups, button params such as Save Snippet, and
 * Capture GH Canvas. Each test builds a new document and places objects at fixed canvas positions.
 * It then aims at points computed from their attribute bounds and reads output data, undo records,
 * the canvas selection or the pixels that Paint draws. Zoom is changed on the shared viewport of
 * Instances.ActiveCanvas, so every test that changes it sets it back to 1 in a finally block,
 * where a failed assertion cannot skip the reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Undo.Actions;
using Xunit;

namespace MetaHopper.Tests
{
    public class CanvasJobsTests
    {
        // ------------------------------------------------------------ the user's hand

        /// <summary>The middle of the 20 units tall button strip under a component's body.</summary>
        static PointF Strip(IGH_DocumentObject o)
        {
            var b = o.Attributes.Bounds;
            // Bottom minus 10 is the strip's vertical middle: for bounds at X 0, Y 0, 100 wide and
            // 80 tall the point is (50, 70).
            return new PointF(b.X + b.Width / 2, b.Bottom - 10);
        }

        /// <summary>What the canvas paints, as a picture of its control.</summary>
        static Bitmap Paint()
        {
            // OnPaint is protected on Control, so it is reached by reflection; calling it paints
            // synchronously into this bitmap in control pixels, which is why callers map canvas
            // points through the viewport before sampling. The caller disposes the bitmap.
            var bitmap = new Bitmap(600, 400);
            using (var g = Graphics.FromImage(bitmap))
                typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Instances.ActiveCanvas, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 600, 400)) });
            return bitmap;
        }

        static object[] Objects(IGH_Param p)
        {
            // Reads every item of the param's data, skipping nulls, and unwraps each through
            // ScriptVariable so the items compare equal to the placed document objects themselves.
            return p.VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToArray();
        }

        // ------------------------------------------------------------ the Select button

        [Fact]
        public void SelectButton_left_click_takes_the_canvas_selection_after_an_undo_record()
        {
            var doc = Host.NewDocument();
            var sel = doc.Place(new GetSelectedObjects());
            var wrap = doc.Place(new WrapList(), 0, 150);
            var panel = doc.Place(new GH_Panel(), 250, 150);
            var scribble = doc.Place(new GH_Scribble(), 300, 300);
            // Solving first shows the outputs are empty before the click, so the values checked
            // below can only come from the click.
            doc.NewSolution(false);
            Assert.Empty(Objects(sel.Out("Component Objects")));

            // One object of each kind the component sorts: a component, a param, and a scribble,
            // which falls under Other Objects.
            foreach (var o in new IGH_DocumentObject[] { wrap, panel, scribble }) o.Attributes.Selected = true;
            Host.Click(Strip(sel));

            Assert.Equal(new object[] { wrap }, Objects(sel.Out("Component Objects")));
            Assert.Equal(new object[] { panel }, Objects(sel.Out("Param Objects")));
            Assert.Equal(new object[] { scribble }, Objects(sel.Out("Other Objects")));
            // The last undo record is the one the click added; its single action keeps the
            // component's state from before the click, when it stored no objects, so undoing
            // returns to the empty list.
            var record = doc.UndoUtil.Records.Last();
            Assert.Equal("Update Selection", record.Name);
            var before = (GH_GenericObjectAction)record.Actions.Single();
            Assert.Equal(0, before.State.GetInt32("ActiveCount"));
        }

        [Fact]
        public void SelectButton_right_click_makes_the_stored_objects_the_canvas_selection()
        {
            var doc = Host.NewDocument();
            var sel = doc.Place(new GetSelectedObjects());
            var wrap = doc.Place(new WrapList(), 0, 150);
            var panel = doc.Place(new GH_Panel(), 250, 150);
            wrap.Attributes.Selected = true;
            // The left click stores wrap; the canvas selection is then moved to panel so the right
            // click has something to replace.
            Host.Click(Strip(sel));
            doc.DeselectAll();
            panel.Attributes.Selected = true;

            Host.Click(Strip(sel), MouseButtons.Right);

            // The right click replaced the selection with the stored objects, deselecting panel,
            // and left the stored list as it was.
            Assert.Equal(new IGH_DocumentObject[] { wrap }, doc.SelectedObjects());
            Assert.Equal(new object[] { wrap }, Objects(sel.Out("Component Objects")));
        }

        [Fact]
        public void SelectButton_hovered_frames_the_stored_objects_in_blue()
        {
            var doc = Host.NewDocument();
            var sel = doc.Place(new GetSelectedObjects());
            var wrap = doc.Place(new WrapList(), 200, 150);
            wrap.Attributes.Selected = true;
            Host.Click(Strip(sel));
            doc.DeselectAll();
            // The frame runs 4 units outside the stored object's bounds.
            var b = wrap.Attributes.Bounds;
            // The sample point lies 4 canvas units left of the stored object's left edge, halfway
            // down. It is mapped through the viewport and rounded to a pixel because Paint draws
            // in control pixels.
            var frame = Point.Round(Instances.ActiveCanvas.Viewport.CanvasToControl(new PointF(b.Left - 4, b.Top + b.Height / 2)));
            // Blue above 200 with red and green under 60 allows for antialiased edges while still
            // rejecting pixels with no frame.
            Func<bool> framed = () => { using (var picture = Paint()) { var c = picture.GetPixel(frame.X, frame.Y); return c.B > 200 && c.R < 60 && c.G < 60; } };
            Assert.False(framed());

            // Hovering the Select strip shows the frame even though nothing is selected on the
            // canvas.
            Host.Mouse("Move", MouseButtons.None, Strip(sel));
            Assert.True(framed());

            // Moving the mouse away from the strip clears the hover, and the frame goes with it.
            Host.Mouse("Move", MouseButtons.None, new PointF(b.Left - 40, b.Top - 40));
            Assert.False(framed());
        }

        // ------------------------------------------------------------ the Update button

        [Fact]
        public void UpdateButton_click_re_solves_the_component()
        {
            var doc = Host.NewDocument();
            var groups = doc.Place(new GetGroups());
            // NewSolution(false) recomputes only expired objects. Placing the group below does not
            // expire Get Groups, so the second solve leaves its output empty, and only the Update
            // click can bring in Later.
            doc.NewSolution(false);
            Assert.Empty(groups.Out("Nickname").Items());
            // The group, drawn around the component, lies over it.
            var later = new GH_Group { NickName = "Later" };
            // Adding the component to the group gives it a group to report.
            later.AddObject(groups.InstanceGuid);
            doc.Place(later);
            doc.NewSolution(false);
            Assert.Empty(groups.Out("Nickname").Items());

            Host.Click(Strip(groups));

            Assert.Equal(new[] { "Later" }, groups.Out("Nickname").Items());
        }

        [Fact]
        public void Canvas_buttons_ignore_clicks_beside_the_strip_or_zoomed_out_below_half()
        {
            var doc = Host.NewDocument();
            var sel = doc.Place(new GetSelectedObjects());
            var groups = doc.Place(new GetGroups(), 0, 200);
            var wrap = doc.Place(new WrapList(), 250, 0);
            doc.NewSolution(false);
            // A group placed after the solve and a selected wrap make any click that took effect
            // visible: Update would output Later, and Select would store wrap.
            doc.Place(new GH_Group { NickName = "Later" }, 400, 400);
            wrap.Attributes.Selected = true;
            // The undo record count before the clicks; a Select left click that worked would add
            // one.
            int records = doc.UndoUtil.Records.Count;
            var viewport = Instances.ActiveCanvas.Viewport;
            try
            {
                foreach (var zoom in new[] { 1f, 0.4f })
                {
                    viewport.Zoom = zoom;
                    foreach (var o in new IGH_DocumentObject[] { sel, groups })
                    {
                        // At full zoom the point lies inside the body 5 units below its top,
                        // beside the strip. At 0.4 it is the strip itself. Each pass thus tests
                        // one reason to ignore the click, with both a left and a right click on
                        // each button.
                        var at = zoom < 0.5f ? Strip(o) : new PointF(Strip(o).X, o.Attributes.Bounds.Top + 5);
                        Host.Click(at);
                        Host.Click(at, MouseButtons.Right);
                    }
                }
            }
            finally { viewport.Zoom = 1f; }

            Assert.Empty(Objects(sel.Out("Component Objects")));
            Assert.Empty(groups.Out("Nickname").Items());
            Assert.Equal(records, doc.UndoUtil.Records.Count);
            // A right click that worked would have replaced the selection with the empty stored
            // list, so wrap still being selected shows it was ignored.
            Assert.Equal(new IGH_DocumentObject[] { wrap }, doc.SelectedObjects());
        }

        // ------------------------------------------------------------ the button params

        /// <summary>Save Snippet drawn as the plug-in's tiny button.</summary>
        class TinySnippet : CreateSnippet
        {
            /// <summary>
            /// Only the attributes change, so both drawings of the same param go through the same
            /// checks below.
            /// </summary>
            public override void CreateAttributes() { m_attributes = new TinyButton_Attributes(this); }
        }

        [Fact]
        public void Button_params_run_their_action_on_a_left_click_on_the_button_only()
        {
            var doc = Host.NewDocument();
            var snippet = doc.Place(new CreateSnippet(), 100, 100);
            var tiny = doc.Place(new TinySnippet(), 300, 100);
            doc.Place(new WrapList(), 0, 300).Attributes.Selected = true;
            var viewport = Instances.ActiveCanvas.Viewport;

            foreach (var button in new IGH_DocumentObject[] { snippet, tiny })
            {
                var b = button.Attributes.Bounds;
                // The button's centre, well away from its margin.
                var middle = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
                // Save Snippet's action asks for the user object's details; the user cancels.
                Assert.Equal(new[] { "Save Snippet as User Object" }, Host.Answering("Cancel", () => Host.Click(middle)));
                // The grey margin around the button, a right click, and a click zoomed out do nothing.
                Assert.Empty(Host.Answering("Cancel", () => Host.Click(new PointF(b.X + 3, b.Y + 3))));
                Assert.Empty(Host.Answering("Cancel", () => Host.Click(middle, MouseButtons.Right)));
                // The zoom is reset in finally so that a failed assertion does not leave later
                // clicks zoomed out.
                viewport.Zoom = 0.4f;
                try { Assert.Empty(Host.Answering("Cancel", () => Host.Click(middle))); }
                finally { viewport.Zoom = 1f; }
            }

            // Hovering a button and moving off it onto its margin leaves the next click to the
            // other button.
            foreach (var (from, to) in new[] { (snippet.Attributes.Bounds, tiny.Attributes.Bounds), (tiny.Attributes.Bounds, snippet.Attributes.Bounds) })
            {
                // Hover the centre of one button, then step onto its margin, 3 units inside its
                // corner.
                Host.Mouse("Move", MouseButtons.None, new PointF(from.X + from.Width / 2, from.Y + from.Height / 2));
                Host.Mouse("Move", MouseButtons.None, new PointF(from.X + 3, from.Y + 3));
                // Single asserts exactly one dialog, the one from the other button's action, so
                // the hover left on the first button neither takes the click nor adds a second
                // action.
                Assert.Single(Host.Answering("Cancel", () => Host.Click(new PointF(to.X + to.Width / 2, to.Y + to.Height / 2))));
            }
        }

        // ------------------------------------------------------------ Capture GH Canvas

        static CaptureCanvas Capture(GH_Document doc, double scale, string path, Color background)
        {
            // Places Capture GH Canvas with a toggle set to true, so capturing runs on the next
            // solve, and feeds scale, path and background through panels and a swatch; nothing is
            // solved here.
            var capture = doc.Place(new CaptureCanvas(), 200, 100);
            var toggle = doc.Place(new GH_BooleanToggle { Value = true }, 0, 0);
            var swatch = doc.Place(new GH_ColourSwatch { SwatchColour = background }, 0, 200);
            Host.Wire(toggle, capture.In("Capture"));
            // The scale is written with the invariant culture so a fractional value would keep its
            // dot on any locale.
            Host.Wire(doc.Panel(scale.ToString(System.Globalization.CultureInfo.InvariantCulture)), capture.In("Scale Factor"));
            Host.Wire(doc.Panel(path), capture.In("Save Location"));
            Host.Wire(swatch, capture.In("Background Color"));
            return capture;
        }

        [Fact]
        public void CaptureCanvas_stitches_the_document_at_the_scale_on_the_background_into_one_png()
        {
            // A fresh folder for each run keeps out files from other runs and lets the cleanup
            // delete the whole folder.
            var path = Path.Combine(Path.GetTempPath(), "capture_" + Guid.NewGuid().ToString("N"), "canvas.png");
            var doc = Host.NewDocument();
            var capture = Capture(doc, 2, path, Color.FromArgb(255, 0, 128, 0));
            doc.NewSolution(false);

            // File Path reports the target path as soon as the solve ends, before the picture need
            // exist.
            Assert.Equal(new[] { path }, capture.Out("File Path").Items());
            // The stitcher runs on its own and is not awaited: wait until its picture reads whole.
            Bitmap image = null;
            // Up to 300 tries 100 ms apart, about 30 seconds; the Bitmap constructor throws while
            // the file is missing or not yet readable.
            for (int i = 0; image == null && i < 300; i++)
                try { image = new Bitmap(path); } catch (Exception) { System.Threading.Thread.Sleep(100); }
            Assert.NotNull(image);
            // The picture is the document's bounding box times the scale: a box 300 by 200 gives
            // 600 by 400.
            var bounds = GH_Convert.ToRectangle(doc.BoundingBox(false));
            using (image)
            {
                Assert.Equal(new Size(bounds.Width * 2, bounds.Height * 2), image.Size);
                // The top right corner is empty canvas.
                Assert.Equal(Color.FromArgb(255, 0, 128, 0), image.GetPixel(image.Width - 2, 1));
            }
            // The bitmap was disposed first, releasing its hold on the file, so the folder can be
            // deleted.
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        [Fact]
        public void CaptureCanvas_above_scale_five_asks_first_and_No_captures_nothing()
        {
            var path = Path.Combine(Path.GetTempPath(), "capture_" + Guid.NewGuid().ToString("N") + ".png");
            var doc = Host.NewDocument();
            var capture = Capture(doc, 6, path, Color.White);

            // Scale 6 is above five, so solving raises one dialog, and answering No stops the
            // capture.
            Assert.Single(Host.Answering("No", () => doc.NewSolution(false)));

            Assert.Empty(capture.Out("File Path").Items());
            // Nothing is reported and no file is written.
            Assert.False(File.Exists(path));
        }
    }
}
