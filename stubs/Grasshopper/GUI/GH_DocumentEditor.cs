// Stand-in for the host's document editor window: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.GUI
{
    /// <summary>Collects the menu items that want keyboard shortcuts.</summary>
    public class GH_MenuShortcutEventArgs : EventArgs
    {
        internal GH_MenuShortcutEventArgs() { Items = new List<ToolStripMenuItem>(); }

        internal List<ToolStripMenuItem> Items { get; private set; }

        /// <summary>Adds an item (null is skipped).</summary>
        public void AppendItem(ToolStripMenuItem item)
        {
            if (item != null) Items.Add(item);
        }
    }

    /// <summary>The main window: a menu strip on top and a canvas filling the rest.</summary>
    public class GH_DocumentEditor : Form
    {
        public delegate void AggregateShortcutMenuItemsEventHandler(object sender, GH_MenuShortcutEventArgs e);

        /// <summary>Raised when an editor gathers its shortcut menu items.</summary>
        public static event AggregateShortcutMenuItemsEventHandler AggregateShortcutMenuItems;

        /// <summary>
        /// Sets Instances.DocumentEditor, then the main menu strip, then makes the canvas (which
        /// sets Instances.ActiveCanvas and raises Instances.CanvasCreated).
        /// </summary>
        public GH_DocumentEditor()
        {
            Text = "Grasshopper";
            ClientSize = new Size(1000, 700);
            Instances.DocumentEditor = this;

            var menu = new MenuStrip { Dock = DockStyle.Top, Name = "mainMenu" };
            MainMenuStrip = menu;
            Controls.Add(menu);

            Canvas = new GH_Canvas { Dock = DockStyle.Fill, Name = "canvas" };
            Controls.Add(Canvas);
            // Docking goes from the back of the z-order: the canvas at the front fills what the menu leaves.
            Canvas.BringToFront();
        }

        /// <summary>The canvas this editor made.</summary>
        internal GH_Canvas Canvas { get; private set; }

        /// <summary>Raises AggregateShortcutMenuItems and returns the items the handlers appended.</summary>
        internal List<ToolStripMenuItem> GatherShortcutMenuItems()
        {
            var args = new GH_MenuShortcutEventArgs();
            var handler = AggregateShortcutMenuItems;
            if (handler != null) handler(this, args);
            return args.Items;
        }
    }
}
