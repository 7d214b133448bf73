/*
 * Builds small documents through the Host helpers to check the components that wrap, unwrap, read
 * and write param data. Each test places components, wires them with Host.Wire and calls
 * NewSolution. It then reads the outputs through Host.Items, which flattens every branch into text
 * in path order. WrapList and UnwrapList are checked as a round trip, with the optional Name
 * input, and with inputs that are no wrapper. The N-level components are checked for the paths
 * they leave. GetParamData and SetParamData are fed params that ObjectByNickname finds by
 * nickname.
 */
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Xunit;

namespace MetaHopper.Tests
{
    public class DataJobsTests
    {
        [Fact]
        public void WrapList_then_UnwrapList_gives_the_panel_lines_back()
        {
            var doc = Host.NewDocument();
            // With multiline off, the panel gives one item per text line, so it feeds three items:
            // a, b and c.
            var panel = doc.Panel("a\nb\nc", multiline: false);
            var wrap = doc.Place(new WrapList());
            var unwrap = doc.Place(new UnwrapList());
            Host.Wire(wrap.Out("Wrapped Data"), unwrap.In("Wrapped Data"));
            // Solving once before the panel is wired sets up the case in the comment below: the
            // second NewSolution only has data if the late wire expired WrapList.
            doc.NewSolution(false);
            // A wire drawn after a solution re-solves what it feeds.
            Host.Wire(panel, wrap.In("Data"));
            doc.NewSolution(false);

            // WrapList's single output item prints the count it holds, here the three panel lines,
            // and UnwrapList gives the same items back in their order.
            Assert.Equal(new[] { "DataWrapper containing 3 items" }, wrap.Out("Wrapped Data").Items());
            Assert.Equal(new[] { "a", "b", "c" }, unwrap.Out("Unwrapped Data").Items());
        }

        [Fact]
        public void WrapList_with_its_added_Name_input_names_the_wrapper()
        {
            var doc = Host.NewDocument();
            var wrap = doc.Place(new WrapList());
            // AddOptionalInput returns the new param, or null when CanInsertParameter refuses.
            var name = Host.AddOptionalInput(wrap);
            // The second call yields null, so WrapList takes only one added input.
            Assert.Null(Host.AddOptionalInput(wrap));
            Host.Wire(doc.Panel("a\nb", multiline: false), wrap.In("Data"));
            Host.Wire(doc.Panel("Pair"), name);
            doc.NewSolution(false);

            // With a name wired in, the wrapper prints as name and item count: "Pair" with the two
            // lines a and b gives "Pair (N=2)".
            Assert.Equal(new[] { "Pair (N=2)" }, wrap.Out("Wrapped Data").Items());
        }

        [Fact]
        public void UnwrapList_passes_an_item_that_is_no_wrapper_through()
        {
            var doc = Host.NewDocument();
            var unwrap = doc.Place(new UnwrapList());
            Host.Wire(doc.Panel("plain"), unwrap.In("Wrapped Data"));
            var other = new Param_GenericObject();
            // The generic param holds a plain GH_ObjectWrapper as persistent data, so this second
            // source is no list wrapper either.
            other.SetPersistentData(new IGH_Goo[] { new GH_ObjectWrapper("other") });
            Host.Wire(doc.Place(other), unwrap.In("Wrapped Data"));
            doc.NewSolution(false);

            // Both sources of the one input pass through unchanged, in the order their wires were
            // drawn.
            Assert.Equal(new[] { "plain", "other" }, unwrap.Out("Unwrapped Data").Items());
        }

        [Fact]
        public void WrapListNLevels_folds_each_branch_into_a_wrapper_one_level_up()
        {
            var doc = Host.NewDocument();
            var unwrapN = doc.Place(new UnwrapDataN());
            var wrapN = doc.Place(new WrapDataN());
            Host.Wire(doc.Panel("a\nb\nc", multiline: false), unwrapN.In("Data"));
            // The Levels slider is set to 1, so one level is unwrapped.
            Host.Wire(doc.Slider(1), unwrapN.In("Levels"));
            Host.Wire(unwrapN.Out("Data"), wrapN.In("Data"));
            doc.NewSolution(false);

            // Unwrapping grafts the three items to {0;0}, {0;1}, {0;2}; one wrap level folds the
            // three branches back into three wrappers of one item each at {0}.
            var data = wrapN.Out("Data").VolatileData;
            // After the round trip only the single branch {0} is left, holding all three wrappers.
            Assert.Equal(new[] { new GH_Path(0) }, data.Paths);
            Assert.Equal(new[] { "DataWrapper containing 1 items", "DataWrapper containing 1 items", "DataWrapper containing 1 items" }, wrapN.Out("Data").Items());
        }

        [Fact]
        public void UnwrapListNLevels_with_zero_levels_unwraps_all_the_way()
        {
            var doc = Host.NewDocument();
            var wrap = doc.Place(new WrapList());
            var wrapAgain = doc.Place(new WrapList());
            var unwrapN = doc.Place(new UnwrapDataN());
            Host.Wire(doc.Panel("a\nb", multiline: false), wrap.In("Data"));
            Host.Wire(wrap.Out("Wrapped Data"), wrapAgain.In("Data"));
            // Two WrapLists in a row nest one wrapper inside another, and the Levels input stays
            // unwired.
            Host.Wire(wrapAgain.Out("Wrapped Data"), unwrapN.In("Data"));
            doc.NewSolution(false);

            var data = unwrapN.Out("Data").VolatileData;
            // Both nested wrappers are opened, and each level adds a graft step below {0}, so the
            // items a and b end up at {0;0;0}.
            Assert.Equal(new[] { new GH_Path(0, 0, 0) }, data.Paths);
            Assert.Equal(new[] { "a", "b" }, unwrapN.Out("Data").Items());
        }

        [Fact]
        public void GetParamData_gives_one_item_as_it_is_and_several_as_a_wrapper()
        {
            var doc = Host.NewDocument();
            // Neither the slider nor the panel is wired to anything; they are found only by their
            // nicknames "Seven" and "Lines".
            doc.Slider(7, "Seven");
            doc.Panel("x\ny", multiline: false, nickname: "Lines");
            var find = doc.Place(new ObjectByNickname());
            var data = doc.Place(new GetParamData());
            // With one name per line, ObjectByNickname is fed both names and outputs both objects
            // for GetParamData.
            var names = doc.Panel("Seven\nLines", multiline: false);
            Host.Wire(names, find.In("NickName"));
            Host.Wire(find.Out("Objects"), data.In("Param"));
            doc.NewSolution(false);

            // The slider's single value 7 comes out as it is, while the panel's two lines come out
            // packed into one wrapper; Data Paths follows the same rule, giving the slider's one
            // path {0} as text.
            Assert.Equal(new[] { "7", "DataWrapper containing 2 items" }, data.Out("Data").Items());
            Assert.Equal(new[] { "{0}", "DataWrapper containing 2 items" }, data.Out("Data Paths").Items());
        }

        [Fact]
        public void SetParamData_writes_the_data_into_the_param_in_a_scheduled_solution()
        {
            var doc = Host.NewDocument();
            // Target starts with no sources and no persistent data.
            var target = doc.Place(new Param_Number { NickName = "Target" });
            var find = doc.Place(new ObjectByNickname());
            var set = doc.Place(new SetParamData());
            Host.Wire(doc.Panel("Target"), find.In("NickName"));
            Host.Wire(find.Out("Objects"), set.In("Param"));
            Host.Wire(doc.Slider(42), set.In("Data to set"));
            doc.NewSolution(false);

            // Items reads the target's volatile data, so 42 shows up only once the written
            // persistent data has been solved into the param.
            Assert.Equal(new[] { "42" }, target.Items());
        }

        [Fact]
        public void SetParamData_warns_for_a_param_without_persistent_data()
        {
            var doc = Host.NewDocument();
            // Only this panel is named Target; the panel that holds the search text keeps the
            // default nickname "Panel", so the search matches a panel and not a number param.
            var panel = doc.Panel("Target", nickname: "Target");
            var find = doc.Place(new ObjectByNickname());
            var set = doc.Place(new SetParamData());
            Host.Wire(doc.Panel("Target"), find.In("NickName"));
            Host.Wire(find.Out("Objects"), set.In("Param"));
            Host.Wire(doc.Slider(1), set.In("Data to set"));
            doc.NewSolution(false);

            // The warning is read from SetParamData's own runtime messages.
            Assert.Contains("This param does not support persistent data", set.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }
    }
}
