/*
 * Checks that definitions come back from a file as they were saved. Deprecated components are
 * replaced by their current forms with their wires kept, added inputs and stored object references
 * come back, and solving the reopened document gives the same output text as before. Each test
 * instance makes its own temporary folder in the constructor, and Dispose deletes it with
 * everything saved in it. SaveAndOpen writes through GH_DocumentIO, reads the file into a new
 * document and puts that on the canvas. Results turns every component output into one string so
 * that the results before and after can be compared. Each upgrader is also run on its own on a
 * freshly emitted old component.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Xunit;

namespace MetaHopper.Tests
{
    public class DocumentIOTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives each test its own folder, since xUnit builds a new class
        /// instance for every test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "mh-io-" + Guid.NewGuid().ToString("N"));

        public DocumentIOTests() { Directory.CreateDirectory(folder); }

        /// <summary>
        /// Deletes recursively, so the saved files go with the folder.
        /// </summary>
        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>Saves the document under that file name, then opens the file as the host does.</summary>
        GH_Document SaveAndOpen(GH_Document doc, string name)
        {
            // The file name also becomes the document name, so "old.ghx" shows up later as "old".
            doc.FilePath = Path.Combine(folder, name);
            Assert.True(new GH_DocumentIO(doc).Save());
            var io = new GH_DocumentIO();
            // A new GH_DocumentIO reads the file into a new document object, so everything checked
            // afterwards comes from disk and not from the saved instance.
            Assert.True(io.Open(doc.FilePath));
            // Making the opened document the canvas document lets components that read the active
            // document see it rather than the one that was saved.
            Instances.ActiveCanvas.Document = io.Document;
            return io.Document;
        }

        /// <summary>Each output's branches and items, by component nickname; document objects by instance id.</summary>
        static string Results(IEnumerable<IGH_Component> components)
        {
            // Each line reads nickname, dot, output name and colon, then for each path a space,
            // the path and its items joined by commas, for example "Wrap.Wrapped Data:
            // {0}DataWrapper containing 3 items". The lines are joined in component order, so the
            // same string also needs the same object order.
            return string.Join("\n", components.SelectMany(c => c.Params.Output.Select(o => c.NickName + "." + o.Name + ":" +
                string.Concat(o.VolatileData.Paths.Select(p => " " + p + string.Join(",", o.VolatileData.get_Branch(p).Cast<object>().Select(Text)))))));
        }

        static string Text(object goo)
        {
            // Items that wrap a document object print as its instance id, which the file keeps, so
            // stored references compare by identity across a save and reopen; any other item
            // prints through ToString, and a null item prints as null.
            var obj = (goo as GH_ObjectWrapper)?.Value as IGH_DocumentObject;
            return obj != null ? obj.InstanceGuid.ToString() : goo?.ToString();
        }

        [Fact]
        public void An_older_definition_opens_with_the_current_components_wired_and_solving_as_before()
        {
            var doc = Host.NewDocument();
            var panel = doc.Panel("a\nb\nc", multiline: false);
            var wrap = doc.Place(new WrapList_Deprecated());
            var unwrap = doc.Place(new UnwrapList());
            var wrapN = doc.Place(new WrapDataN_Deprecated());
            var unwrapN = doc.Place(new UnwrapDataN_Deprecated());
            var byName = doc.Place(new ObjectByNickname());
            var hideShow = doc.Place(new HideShowObject_Deprecated());
            // DocInfo_Obsolete is placed unwired and has no upgrader.
            doc.Place(new DocInfo_Obsolete());
            var target = doc.Panel("shown", nickname: "Target");
            Host.Wire(panel, wrap.In("Data"));
            Host.Wire(wrap.Out("Wrapped Data"), unwrap.In("Wrapped Data"));
            Host.Wire(panel, wrapN.In("Data"));
            Host.Wire(wrapN.Out("Data"), unwrapN.In("Data"));
            Host.Wire(doc.Panel("Target"), byName.In("NickName"));
            Host.Wire(byName.Out("Objects"), hideShow.In("Objects"));
            Host.Wire(doc.Panel("false"), hideShow.In("Visible"));
            doc.NewSolution(false);

            // The old components solve as they always did.
            Assert.Equal(new[] { "a", "b", "c" }, unwrap.Out("Unwrapped Data").Items());
            Assert.Equal(new[] { "a", "b", "c" }, unwrapN.Out("Data").Items());
            // HideShowObject, fed false for Visible, hid the panel that ObjectByNickname found as
            // "Target".
            Assert.True(target.Hidden);
            // DocInfo_Obsolete is left out of the comparison; its outputs are checked separately
            // at the end.
            var compared = new Func<GH_Document, IEnumerable<IGH_Component>>(d => d.Objects.OfType<IGH_Component>().Where(c => !(c is DocInfo_Obsolete)));
            var before = Results(compared(doc));
            // Unhiding the panel before the save means that if it is hidden after reopening, only
            // HideShowObject solving again can have hidden it.
            target.Hidden = false;

            // The .ghx extension saves the definition as XML.
            var opened = SaveAndOpen(doc, "old.ghx");
            var newWrap = opened.Objects.OfType<WrapList>().Single();
            // The panel is not upgraded and keeps its instance id, so the new WrapList's source is
            // matched by id; wires between two upgraded components are matched with Assert.Same
            // inside the opened document.
            Assert.Equal(panel.InstanceGuid, newWrap.In("Data").Sources.Single().InstanceGuid);
            Assert.Same(newWrap.Out("Wrapped Data"), opened.Objects.OfType<UnwrapList>().Single().In("Wrapped Data").Sources.Single());
            Assert.Same(opened.Objects.OfType<WrapDataN>().Single().Out("Data"), opened.Objects.OfType<UnwrapDataN>().Single().In("Data").Sources.Single());
            var newHideShow = opened.Objects.OfType<HideShowObject>().Single();
            Assert.Equal(byName.Out("Objects").InstanceGuid, newHideShow.In("Objects").Sources.Single().InstanceGuid);

            opened.NewSolution(false);
            Assert.Equal(before, Results(compared(opened)));
            Assert.True(opened.Objects.OfType<GH_Panel>().Single(p => p.NickName == "Target").Hidden);
            // Document Info without an upgrader stays, and lists the current components.
            var info = opened.Objects.OfType<DocInfo_Obsolete>().Single();
            Assert.Equal(new[] { "old" }, info.Out("Document Name").Items());
            // The expected names are the current type names in placement order; no deprecated name
            // is expected.
            Assert.Equal(new[] { "MetaHopper.WrapList", "MetaHopper.UnwrapList", "MetaHopper.WrapDataN", "MetaHopper.UnwrapDataN", "MetaHopper.ObjectByNickname" },
                info.Out("Components").Items());
        }

        [Fact]
        public void A_saved_definition_opens_again_with_its_added_inputs_and_stored_objects_and_the_same_results()
        {
            var doc = Host.NewDocument();
            var panel = doc.Panel("a\nb", multiline: false);
            var wrap = doc.Place(new WrapList());
            Host.Wire(panel, wrap.In("Data"));
            // The added optional input is WrapList's Name, fed "Pair".
            Host.Wire(doc.Panel("Pair"), Host.AddOptionalInput(wrap));
            var unwrapN = doc.Place(new UnwrapDataN());
            Host.Wire(wrap.Out("Wrapped Data"), unwrapN.In("Data"));
            Host.Wire(doc.Slider(1), unwrapN.In("Levels"));
            var scribble = doc.Place(new GH_Scribble());
            var selected = doc.Place(new GetSelectedObjects());
            panel.Attributes.Selected = true;
            scribble.Attributes.Selected = true;
            // UpdateSelection stores what is selected at that moment, and DeselectAll then clears
            // the live selection, so later outputs can only come from the stored objects.
            selected.UpdateSelection();
            doc.DeselectAll();
            doc.NewSolution(false);
            Assert.Equal(new[] { "Pair (N=2)" }, wrap.Out("Wrapped Data").Items());
            var before = Results(doc.Objects.OfType<IGH_Component>());

            var opened = SaveAndOpen(doc, "definition.gh");
            opened.NewSolution(false);
            // Two inputs means the added Name input was written to the file and rebuilt on open.
            Assert.Equal(2, opened.Objects.OfType<WrapList>().Single().Params.Input.Count);
            Assert.Equal(before, Results(opened.Objects.OfType<IGH_Component>()));
            // Results prints document objects as instance ids, so the panel and scribble ids in
            // the text show that GetSelectedObjects gave out its stored objects; since the text
            // matches after the reopen, the references were restored from the file.
            Assert.Contains(panel.InstanceGuid.ToString(), before);
            Assert.Contains(scribble.InstanceGuid.ToString(), before);
        }
    
        [Fact]
        public void Each_upgrader_returns_the_component_it_put_in_place()
        {
            var doc = Host.NewDocument();
            // One upgrader of each kind used in this plug-in's upgrade path.
            var upgraders = new IGH_UpgradeObject[] { new WrapListUpgrader(), new WrapNUpgrader(), new UpgradeUnwrapDataN(), new UpgradeHideShow() };
            foreach (var upgrader in upgraders)
            {
                // EmitObject makes a new instance of the old component from its UpgradeFrom id,
                // and Place adds it to the document.
                var old = doc.Place(Instances.ComponentServer.EmitObject(upgrader.UpgradeFrom));
                var upgraded = upgrader.Upgrade(old, doc);
                // The object returned must be the replacement, with the UpgradeTo id, present in
                // the document while the old one is gone.
                Assert.Equal(upgrader.UpgradeTo, upgraded.ComponentGuid);
                Assert.Contains(upgraded, doc.Objects);
                Assert.DoesNotContain(old, doc.Objects);
            }
        }
}
}
