/*
 * Outputs scribbles with their text, a base plane built from their corners by
 * MH_Util.planeFromCorners, and their font size. The component starts with no inputs and searches
 * the whole document. Through the variable-parameter interface the user may add one optional list
 * input, and while that input exists only the scribbles supplied to it are used. The interface
 * methods keep that input to at most one generic list parameter named Scribbles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;


namespace MetaHopper
{
    public class GetScribbles : MH_UpdateButtonComponent, IGH_VariableParameterComponent
    {
        public GetScribbles()
          : base("Get Scribbles", "Scribbles",              "Get all Scribbles in the document", "MetaHopper",   "Object Retrieval")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            return;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter    ("Scribbles",       "S",    "The Scribbles in this document",           GH_ParamAccess.list);
            pManager.AddTextParameter       ("Scribble Text",   "T",    "The text content of the scribbles",        GH_ParamAccess.list);
            pManager.AddPlaneParameter      ("Scribble Plane",  "P",    "The base plane of this scribble",          GH_ParamAccess.list);
            pManager.AddIntegerParameter    ("Scribble Size",   "S",    "The size of the scribble",                 GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var scribbles = new List<GH_Scribble>();
            // first detect if there's any scribbles manually fed in
            if (Params.Input.Count > 0)
            {
                var manualScribbles = new List<GH_ObjectWrapper>();
                // The branch depends only on whether the input exists, so an input that is added
                // but left empty gives empty outputs rather than a document search.
                DA.GetDataList(0, manualScribbles);
                // Items that are not scribbles are left out.
                scribbles.AddRange(manualScribbles.Select(w => w.Value).OfType<GH_Scribble>());
            }
            else
            {
                scribbles.AddRange(OnPingDocument().Objects.Where(o => o is GH_Scribble).Cast<GH_Scribble>());
            }

            DA.SetDataList("Scribbles", scribbles);
            DA.SetDataList("Scribble Text", scribbles.Select(s => s.Text));
            // Each output is projected from the same scribbles list in order, so the four outputs
            // line up by index.
            DA.SetDataList("Scribble Plane", scribbles.Select(s => MH_Util.planeFromCorners(s.Corners)));
            DA.SetDataList("Scribble Size", scribbles.Select(s => s.Font.Size));
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetScribbles;
        public override Guid ComponentGuid => new Guid("{5769E0C1-2147-4215-890B-E4DD257B66A1}");

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Caps the inputs at one, which is why SolveInstance reads only index 0.
            return side == GH_ParameterSide.Input && Params.Input.Count < 1;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // The input may be removed at any time; removing it restores the document-wide search.
            return side == GH_ParameterSide.Input;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            return new Param_GenericObject();
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            // Nothing has to be released when the input goes away, so removal is accepted as is.
            return true;
        }

        public void VariableParameterMaintenance()
        {
            // Re-applies name, nickname, description and list access to each input, so an inserted
            // generic param matches what SolveInstance expects; list access lets GetDataList
            // collect all supplied items at once.
            for (int i = 0; i < Params.Input.Count; i++)
            {
                Params.Input[i].Name = "Scribbles";
                Params.Input[i].NickName = "S";
                Params.Input[i].Description = "Optional input parameter for manually supplied scribbles";
                Params.Input[i].Access = GH_ParamAccess.list;
            }
        }
    }
}
