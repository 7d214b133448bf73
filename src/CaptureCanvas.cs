/*
 * Renders the Grasshopper document to a high-resolution image when Capture is true. The canvas
 * writes the image as tiles through GenerateHiResImage. A separate stitcher application is then
 * started with a description of those tiles so it can join them into the file at the save
 * location. All four inputs must be readable before anything happens, and scale factors above 5
 * ask for confirmation first.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace MetaHopper
{
    public class CaptureCanvas : GH_Component
    {
        public CaptureCanvas() :
          base("Capture GH Canvas", "CanvasCap", "Capture a hi-res image of the GH Canvas", "MetaHopper", "Utility")
        { }
        public override Guid ComponentGuid => new Guid("{6B440770-9A3C-4A79-BAF8-BCF6932F8415}");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CaptureCanvas;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Capture", "C", "Set to true to create the capture", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Scale Factor", "S", "The scale factor for the capture. Be careful not to go too high!", GH_ParamAccess.item, 1.0);
            pManager.AddTextParameter("Save Location", "P", "The path at which to save the resulting png image", GH_ParamAccess.item);
            pManager.AddColourParameter("Background Color", "BG", "The background color for the capture", GH_ParamAccess.item, Color.Transparent);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File Path", "P", "The location of the saved image", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool capture = false;
            double scaleFactor = 1.0;
            string savepath = "";
            var col = Color.Transparent;

            if (!DA.GetData("Capture", ref capture))
                return;

            if (!DA.GetData("Scale Factor", ref scaleFactor))
                return;

            if (!DA.GetData("Save Location", ref savepath))
                return;

            if (!DA.GetData("Background Color", ref col))
                return;

            if (!capture)
                return;

            // A factor of 6 prompts, and answering No stops the capture; a factor of 5 or less
            // goes ahead without asking.
            if (scaleFactor > 5 && MessageBox.Show("Are you sure you want to capture an image at this scale? It might take a long time or fail unexpectedly.",
                "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                return;

            var canvas = Instances.ActiveCanvas;
            // The region comes from the document's bounding box rather than from the visible view.
            var bounds = GH_Convert.ToRectangle(canvas.Document.BoundingBox(false));
            var settings = new GH_Canvas.GH_ImageSettings(savepath) { BackColour = col, Zoom = (float)scaleFactor };
            System.Drawing.Size size;
            var files = canvas.GenerateHiResImage(bounds, settings, out size);

            // A null or empty tile list means nothing was rendered, so the stitcher is not started
            // and no path is output.
            if (files == null || files.Count <= 0)
                return;

            // The argument is one pipe-separated string: output file, full image width and height,
            // tile width and height, then the folder holding the tiles. For example, a 5000 by
            // 3000 image gives file|5000|3000|tileW|tileH|tileFolder.
            var imageFile = $"{settings.Folder}\\{settings.FileName}{settings.Extension}";
            imageFile += $"|{size.Width}|{size.Height}|{GH_Canvas.GH_ImageSettings.TileSize.Width}|{GH_Canvas.GH_ImageSettings.TileSize.Height}";
            imageFile += $"|{Path.GetDirectoryName(files[0])}";


            // Starting image composition process
            var appFile = Folders.ImageStitcherApplication;

            try
            {
                // Stitching runs in a separate process and is not awaited, so the output path is
                // set before the file is written. Quoted, so that spaces and backslashes in the
                // path reach the stitcher as one argument.
                System.Diagnostics.Process.Start(appFile, $"\"{imageFile}\"");
            }
            catch (Exception ex)
            {
                // A failed start is reported as a runtime message on the component instead of
                // being thrown.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            }

            DA.SetData("File Path", savepath);
        }
    }
}
