/*
 * Places a canvas button that opens a bottleneck navigator window for the document on the active
 * canvas. Clicking the button and choosing the context-menu item both reach the same parameterless
 * launch method. That method rebinds, clears, initializes and shows the one navigator this object
 * owns.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Attributes;
using System.Windows.Controls;
using Rhino.Geometry;
using System.Windows;
using Rhino.Graphics;
using Grasshopper.Kernel.Display;
using System.Collections.Concurrent;
using Grasshopper.Plugin;
using Rhino.Display;
using Grasshopper.Kernel.Attributes.Toolstrip;
using System.Linq.Expressions;
using Grasshopper;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Runtime;

namespace MetaHopper
{
    public class BottleneckerParam : SingleButtonParam
    {
        /// <summary>
        /// Created once in the constructor and reused on every launch, so its state lives as long
        /// as this object does.
        /// </summary>
        private BottleneckNavigator navigator;

        public BottleneckerParam()            
        {
            Name = "Bottleneck Navigator";
            NickName = "Bottleneck Navigator";
            Category = "MetaHopper";
            SubCategory = "Utility";

            navigator = new BottleneckNavigator();
        }

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendItem(menu, "Launch the Navigator", launchNavigator);
            return true;
        }

        private void launchNavigator(object sender, EventArgs e)
        {
            launchNavigator();
        }

        private void launchNavigator()
        {
            // The document is read at launch time and not stored, so the navigator follows
            // whichever document is on the active canvas when the button is clicked; Clear and
            // Initialize run after it.
            navigator.SetDoc(Instances.ActiveCanvas.Document);
            navigator.Clear();
            navigator.Initialize();

            navigator.Show();
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{AAD5D4D0-4CE5-4AB8-9F5B-7D73DDB41BD2}");
            }
        }

        internal override void PerformButtonAction()
        {
            launchNavigator();
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
