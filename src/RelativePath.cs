using System;
using System.Drawing;
using System.IO;

using Rhino;

//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;

namespace MetaHopper
{
    /// <summary>
    /// Resolves a path against the saved definition's folder, and rewrites a wired panel to the
    /// relative form.
    /// </summary>
    public class RelativePath : GH_Component
    {
        public RelativePath() : base("Relative Path", "RelPath", "Appends the directory this definition is saved in to a file path. Auto-converts the contents of a text panel containing an absolute path", "MetaHopper", "Utility") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "P", "The relative path to convert", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "P", "The path made absolute", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string path = "";

            if (!DA.GetData("Path", ref path))
                return;

            var thisDoc = OnPingDocument();
            // When this document has an owner, the path resolves against the document containing
            // that owner.
            var doc = thisDoc.Owner != null ? thisDoc.Owner.OwnerDocument() : thisDoc;

            // An unsaved document has no folder to resolve against, so the input passes through
            // unchanged.
            if (string.IsNullOrEmpty(doc.FilePath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The Relative Path component assumes your Grasshopper file has already been saved once.");
                DA.SetData("Path", path);
                return;
            }

            var absolute = path.ResolveRelativePath(doc.FilePath);
            // Round trip back to relative form. For a definition at C:\proj\def.gh,
            // "C:\proj\data\a.csv" gives "data\a.csv".
            var relative = absolute.GetRelativePathTo(doc.FilePath);

            // An input already in relative form matches here, so the re-solve triggered below does
            // not rewrite the panel again. The document can't change during this solution, so the
            // panels are rewritten in a scheduled one, and only a rewrite re-solves.
            if (relative != path)
            {
                thisDoc.ScheduleSolution(5, d =>
                {
                    if (replacePanelContents(relative))
                        ExpireSolution(false);
                });
            }

            DA.SetData("Path", absolute); 
        }

        protected override Bitmap Icon => MetaHopper.Properties.Resources.RelativePath;

        bool replacePanelContents(string contents)
        {
            // Only panels among the direct sources are rewritten; other sources are left as they
            // are. Returns whether any panel was rewritten.
            var replaced = false;
            foreach (var obj in Params.Input[0].Sources)
            {
                var panel = obj as Grasshopper.Kernel.Special.GH_Panel;
                if (panel != null)
                {
                    panel.SetUserText(contents);
                    replaced = true;
                }
            }
            return replaced;
        }

        public override Guid ComponentGuid => new Guid("{8feb3db4-5bd9-4658-bf3a-e3d8e687f13d}");
    }
}
