/*
 * Replaces chosen canvas objects with new instances of another object's type. During solving, when
 * Run is true, each input object is paired with the type sample and queued. After all iterations,
 * AfterSolveInstance creates each replacement, copies its position, nickname and icon mode, moves
 * the wires when both objects are parameters, and deletes the old object. The queue is state
 * shared between the two steps and is rebuilt at the first iteration.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Drawing;

namespace MetaHopper
{
    public class SwapParamType : GH_Component
    {
        /// <summary>
        /// Pairs of an object to replace and a sample of the new type, filled across every
        /// iteration of one solution.
        /// </summary>
        List<System.Tuple<IGH_ActiveObject, IGH_ActiveObject>> replacements;

        public SwapParamType()
          : base("SwapParamType", "SwapParam", "Switch the type of one param object to another", "MetaHopper", "Utility")
        {
            replacements = new List<System.Tuple<IGH_ActiveObject, IGH_ActiveObject>>();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Params to Switch", "P", "The floating param objects to swap with a new type", GH_ParamAccess.list);
            pManager.AddGenericParameter("New Type", "NT", "A new param to replace the others with", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Run", "R", "Set to true to replace params.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //clear the replacement for each new solution
            if (DA.Iteration == 0) replacements = new List<System.Tuple<IGH_ActiveObject, IGH_ActiveObject>>();

            //prepare variables for inputs
            bool Run = false;
            List<IGH_ActiveObject> Objs = new List<IGH_ActiveObject>();
            IGH_ActiveObject NewType = null;

            DA.GetDataList("Params to Switch", Objs);
            DA.GetData("New Type", ref NewType);
            DA.GetData("Run", ref Run);

            // With Run false nothing is queued, so after a fresh first iteration the after-solve
            // step has nothing to replace.
            if (!Run) return;

            foreach (IGH_ActiveObject o in Objs) replacements.Add(new System.Tuple<IGH_ActiveObject, IGH_ActiveObject>(o, NewType));
        }

        protected override void AfterSolveInstance()
        {
            var doc = OnPingDocument();

            //replace each in order
            foreach (var r in replacements)
            {
                IGH_ActiveObject old = r.Item1;
                // Only the sample's runtime type is used, not its data: a fresh instance comes
                // from that type's parameterless constructor.
                IGH_ActiveObject neu = Activator.CreateInstance(r.Item2.GetType()) as IGH_ActiveObject;

                // The third argument is the insertion index, here set past the current end of the
                // object list.
                doc.AddObject(neu, false, doc.ObjectCount + 1);

                //set attributes appropriately
                neu.Attributes.Pivot = old.Attributes.Pivot;
                neu.NickName = old.NickName;
                neu.IconDisplayMode = old.IconDisplayMode;

                //try to move wires
                var oldP = old as IGH_Param;
                var newP = neu as IGH_Param;

                // Wires move only when both the old and the new object are parameters; otherwise
                // the new object gets only the copied position, nickname and icon mode.
                if (oldP != null && newP != null)
                {
                    GH_UpgradeUtil.MigrateSources(oldP, newP);
                    GH_UpgradeUtil.MigrateRecipients(oldP, newP);
                }

                //kill it
                doc.RemoveObject(old, true);
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return MetaHopper.Properties.Resources.ParamSwap;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{5b7db06c-29e4-41dd-b751-dd71a5ebd597}"); }
        }
    }
}
