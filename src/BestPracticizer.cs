/*
 * Reroutes every wire that crosses the edge of a selected Grasshopper group through a new generic
 * param placed at that edge. SolveInstance reads the Activate flag and the optional Groups tree,
 * and refills InactiveObjects with any groups supplied. When activated, it schedules the instance
 * BestPracticize, which casts InactiveObjects to groups and passes them to the static overload.
 * For each group, the static overload collects the group's params and records which wires enter or
 * leave it. It then adds boundary params and rewires through them, storing every change in one
 * undo record that is registered at the end.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Undo;
using Grasshopper.Kernel.Undo.Actions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MetaHopper
{
    public class BestPracticizer : MH_SelectButtonComponent, MH_Ignore
    {
        public BestPracticizer()
          : base("Best Practicizer", "BestPracticizer", "Takes a selected group and inserts input and output params at both edges for any data that goes outside the group.", "MetaHopper", "Utility")
        {
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.BestPracticizer;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{abcd8fc0-d7f3-4983-a736-b61fecfdf157}");
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Groups", "G", "The optional group objects to modify. Use select button otherwise.", GH_ParamAccess.tree);
            pManager[0].Optional = true;
            pManager.AddBooleanParameter("Activate", "A", "Set to true to activate the reorganization.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool activate = false;
            // Activate defaults to false, so this returns only when the value cannot be read, and
            // then the group list is left as it was.
            if (!DA.GetData("Activate", ref activate))
                return;

            GH_Structure<IGH_Goo> groups = new GH_Structure<IGH_Goo>();
            // When the input carries data, its groups replace whatever InactiveObjects held, and
            // only wrapped GH_Group values are kept. An empty or missing input leaves the current
            // contents untouched.
            if (DA.GetDataTree("Groups", out groups) && groups.DataCount > 0)
            {
                InactiveObjects.Clear();
                foreach (GH_ObjectWrapper goo in groups.AllData(true).OfType<GH_ObjectWrapper>())
                    if (goo.Value is GH_Group)
                        InactiveObjects.Add(goo.Value as GH_Group);
            }

            // The edits change the document's objects and wiring, so they run in a callback
            // scheduled five milliseconds out rather than inside this solve.
            if (activate)
                Instances.ActiveCanvas.Document.ScheduleSolution(5, BestPracticize);
        }

        private void BestPracticize(GH_Document doc)
        {
            var groups = InactiveObjects.Cast<GH_Group>().ToList();
            BestPracticize(doc, groups);
        }

        /// <summary>
        /// Works on any group list; an empty list still redraws the canvas and records the event.
        /// </summary>
        internal static void BestPracticize(GH_Document doc, List<GH_Group> groups)
        {
            // One record collects the actions for every group, so a single undo reverts the whole
            // run.
            var record = new GH_UndoRecord("BestPracticize");

            foreach (var group in groups)
            {
                // Add group to undo record
                var groupAction = new GH_GenericObjectAction(group);
                record.AddAction(groupAction);

                group.ExpireCaches();

                // Store group bounds
                var leftBound = group.Attributes.Bounds.Left;
                var rightBound = group.Attributes.Bounds.Right;

                // Find all params in group
                var allParams = group.ObjectsRecursive()
                                       .Where(o => o is IGH_ActiveObject)
                                       .ToList();
                // Only params that are direct group members are taken here. Component params are
                // added next, so a wire between two components inside the group counts as
                // internal.
                var paramsInGroup = allParams.Where(o => o is IGH_Param).Cast<IGH_Param>().ToList();
                // Find all params in group components too
                foreach (var component in allParams.Where(o => o is IGH_Component).Cast<IGH_Component>().ToList())
                {
                    paramsInGroup.AddRange(component.Params.Input);
                    paramsInGroup.AddRange(component.Params.Output);
                }

                // Find all inputs and outputs to params in group
                var inputGroupIds = new List<List<Guid>>();
                var inputSourceParams = new Dictionary<Guid, IGH_Param>();
                var inputTargetParams = new List<IGH_Param>();
                var outputGroupIds = new List<List<Guid>>();
                var outputRecipientParams = new Dictionary<Guid, IGH_Param>();
                var outputTargetParams = new List<IGH_Param>();
                // A source or recipient counts as outside when it is not in paramsInGroup by
                // reference. inputTargetParams and inputGroupIds stay parallel, so entry i of the
                // second lists the outside source ids of entry i of the first; the output lists
                // pair the same way.
                foreach (var p in paramsInGroup)
                {
                    var inputSourceGuids = new List<Guid>();
                    var outputRecipientGuids = new List<Guid>();
                    var addInput = false;
                    var addOutput = false;
                    foreach (var source in p.Sources)
                        if (!paramsInGroup.Contains(source))
                        {
                            inputSourceGuids.Add(source.InstanceGuid);
                            // Keeps one entry per outside source, however many inside params it
                            // feeds.
                            if (!inputSourceParams.ContainsKey(source.InstanceGuid))
                                inputSourceParams.Add(source.InstanceGuid, source);
                            addInput = true;
                        }

                    if (addInput)
                    {
                        inputTargetParams.Add(p);
                        inputGroupIds.Add(inputSourceGuids);
                    }

                    foreach (var target in p.Recipients)
                        if (!paramsInGroup.Contains(target))
                        {
                            outputRecipientGuids.Add(target.InstanceGuid);
                            if (!outputRecipientParams.ContainsKey(target.InstanceGuid))
                                outputRecipientParams.Add(target.InstanceGuid, target);
                            addOutput = true;
                        }

                    if (addOutput)
                    {
                        outputTargetParams.Add(p);
                        outputGroupIds.Add(outputRecipientGuids);
                    }
                }

                //Create some input params.
                var newInputParams = new Dictionary<Guid, IGH_Param>();
                // Makes one boundary param per distinct outside source. For example, an outside
                // slider S feeding inside params A and B yields a single new param N wired from S,
                // which A and B then both use.
                foreach (var key in inputSourceParams.Keys)
                {
                    var source = inputSourceParams[key];
                    var newParam = new Param_GenericObject();
                    newParam.NickName = source.NickName;
                    newParam.Hidden = true;
                    newParam.IconDisplayMode = GH_IconDisplayMode.name;
                    var addAction = new GH_AddObjectAction(newParam);
                    record.AddAction(addAction);
                    doc.AddObject(newParam, false, doc.ObjectCount + 1);

                    var wireAction = new GH_WireAction(newParam);
                    record.AddAction(wireAction);
                    newParam.AddSource(source);

                    // The layout is performed now so that Bounds.Width is valid when the param is
                    // positioned against the left edge below.
                    newParam.Attributes.ExpireLayout();
                    newParam.Attributes.PerformLayout();
                    newParam.ExpireSolution(false);
                    newInputParams.Add(key, newParam);
                    group.AddObject(newParam.InstanceGuid);
                }

                //Update original inputs to new input params.
                for (var i = 0; i < inputTargetParams.Count; i++)
                {
                    var target = inputTargetParams[i];
                    var guids = inputGroupIds[i];
                    var wireAction = new GH_WireAction(target);
                    record.AddAction(wireAction);
                    // Only the outside sources are replaced, in place, by boundary params. Inside
                    // sources stay wired.
                    foreach (var guid in guids)
                    {
                        // Each pass overwrites the pivot and nickname, so a boundary param shared
                        // by A and then B ends at B's height with B's nickname. The X coordinate
                        // puts its pivot one param width left of the group's left edge.
                        target.ReplaceSource(guid, newInputParams[guid]);
                        newInputParams[guid].Attributes.Pivot = new PointF(leftBound - newInputParams[guid].Attributes.Bounds.Width, target.Attributes.Pivot.Y);
                        newInputParams[guid].NickName = target.NickName;
                    }
                    group.ExpireCaches();
                }

                //Create output params.
                for (var i = 0; i < outputTargetParams.Count; i++)
                {
                    // Unlike inputs, this makes one boundary param per inside param that has
                    // outside recipients. An inside P feeding outside R1 and R2 gets one new param
                    // O, and R1 and R2 are moved from P to O. An outside recipient fed by two
                    // inside params gets two new params.
                    var source = outputTargetParams[i];
                    var guids = outputGroupIds[i];
                    var newParam = new Param_GenericObject();
                    newParam.IconDisplayMode = GH_IconDisplayMode.name;
                    var addAction = new GH_AddObjectAction(newParam);
                    record.AddAction(addAction);
                    doc.AddObject(newParam, false, doc.ObjectCount + 1);

                    foreach (var guid in guids)
                    {
                        // Each wire action is created before its recipient is rewired, matching
                        // the order used for every wiring change here.
                        var wireAction = new GH_WireAction(outputRecipientParams[guid]);
                        record.AddAction(wireAction);
                        outputRecipientParams[guid].RemoveSource(source.InstanceGuid);
                        outputRecipientParams[guid].AddSource(newParam);
                    }

                    var wireAction2 = new GH_WireAction(newParam);
                    record.AddAction(wireAction2);

                    // The pivot is offset by the param width right of the group edge, read after a
                    // layout and before AddSource, at the inside source's height.
                    newParam.Attributes.PerformLayout();
                    newParam.Attributes.Pivot = new PointF(rightBound + newParam.Attributes.Bounds.Width, source.Attributes.Pivot.Y);
                    newParam.AddSource(source);
                    newParam.NickName = source.NickName;

                    // Joining the group and expiring its caches lets the group outline grow to
                    // take in the new param.
                    group.AddObject(newParam.InstanceGuid);
                    group.ExpireCaches();
                }

                group.ExpirePreview(true);
            }

            // The canvas is redrawn once, after all groups are done, and only then is the
            // collected record added to the document's undo history.
            Instances.ActiveCanvas.Refresh();
            Instances.RedrawAll();
            Instances.InvalidateCanvas();
            doc.UndoUtil.RecordEvent(record);
        }

        public override bool isValidObject(object o)
        {
            // Only groups are accepted as targets.
            return o is GH_Group;
        }
    }
}
