/*
 * Hooks MetaHopper into the Grasshopper editor at load time. PriorityLoad registers a search alias
 * and the category icon, then waits for a canvas to be created before building the menu. On the
 * first canvas creation, a top-level MetaHopper menu is added to the editor's main menu strip,
 * filled with seven items that MetaHopperMenuItems builds and stores in fields. The same item
 * instances are also handed to the editor's shortcut aggregation event. Each click handler acts on
 * the active canvas document and passes the work to other MetaHopper types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper;
using System.Windows.Forms;
using System.Drawing;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;

namespace MetaHopper
{
    public class MH_AssemblyPriority : GH_AssemblyPriority
    {
        /// <summary>
        /// These seven items are assigned only inside the MetaHopperMenuItems getter and shared by
        /// the main menu dropdown and the shortcut handler, so they stay null until that getter has
        /// run.
        /// </summary>
        ToolStripMenuItem bestPracticizeSelectionToolStripMenuItem;
        ToolStripMenuItem saveSnippetToolStripMenuItem;
        ToolStripMenuItem bottleneckNavigatorToolStripMenuItem;
        ToolStripMenuItem increaseScribbleToolStripMenuItem;
        ToolStripMenuItem decreaseScribbleToolStripMenuItem;
        ToolStripMenuItem labelSelectedGroupMenuItem;
        ToolStripMenuItem saveIncrementalMenuItem;

        





        public override GH_LoadingInstruction PriorityLoad()
        {


            // Registers "col" as a search alias for the component with this GUID.
            Instances.ComponentServer.AddAlias("col", new Guid("{03AD926B-5642-402E-88B2-14F752595928}"));
            Instances.ComponentServer.AddCategoryIcon("MetaHopper", MetaHopper.Properties.Resources.metahopper16);
            // Menu setup waits for a canvas because the editor that owns the main menu strip may
            // not exist yet at load time; setup also checks it for null.
            Instances.CanvasCreated += RegisterNewMenuItems;
            return GH_LoadingInstruction.Proceed;
        }

        public GH_DocumentEditor.AggregateShortcutMenuItemsEventHandler handleThis { get; set; }


        private void RegisterNewMenuItems(GH_Canvas canvas)
        {
            // Unsubscribing first means the menu is added once, even if more canvases are created
            // later.
            Instances.CanvasCreated -= RegisterNewMenuItems;
            GH_DocumentEditor editor = Instances.DocumentEditor;
            if (editor != null)
            {
                SetupMetaHopperMenu(editor);
            }
        }

        void SetupMetaHopperMenu(GH_DocumentEditor docEditor)
        {
            ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // MetaHopper ToolStripMenuItem
            // 
            docEditor.MainMenuStrip.SuspendLayout();
            // The top-level item is added to the strip before its dropdown is filled. The whole
            // change sits inside a Suspend/ResumeLayout pair, so the strip is laid out only once.
            docEditor.MainMenuStrip.Items.AddRange(new ToolStripItem[] { item });
            // Reading MetaHopperMenuItems here is what assigns the item fields. The shortcut
            // handler subscribed below depends on this having happened first.
            item.DropDownItems.AddRange(MetaHopperMenuItems.ToArray());
            item.Name = "metaHopperToolStripMenuItem";
            item.Size = new System.Drawing.Size(125, 29);
            item.Text = "MetaHopper";
            // ResumeLayout(false) skips an immediate layout, and the explicit PerformLayout then
            // does a single one after all properties are set.
            docEditor.MainMenuStrip.ResumeLayout(false);
            docEditor.MainMenuStrip.PerformLayout();
            // AggregateShortcutMenuItems is a static event on GH_DocumentEditor. It is subscribed
            // after the fields are assigned, so the handler appends real items rather than nulls.
            GH_DocumentEditor.AggregateShortcutMenuItems += GH_DocumentEditor_AggregateShortcutMenuItems;
        }

        private void GH_DocumentEditor_AggregateShortcutMenuItems(object sender, GH_MenuShortcutEventArgs e)
        {
            // These are the same instances shown in the MetaHopper dropdown, appended in the same
            // order as the menu.
            e.AppendItem(bestPracticizeSelectionToolStripMenuItem);
            e.AppendItem(saveSnippetToolStripMenuItem);
            e.AppendItem(bottleneckNavigatorToolStripMenuItem);
            e.AppendItem(increaseScribbleToolStripMenuItem);
            e.AppendItem(decreaseScribbleToolStripMenuItem);
            e.AppendItem(labelSelectedGroupMenuItem);
            e.AppendItem(saveIncrementalMenuItem);
        }

        /// <summary>
        /// Each read creates seven new items, wires their Click handlers and overwrites the fields.
        /// Reading it a second time would leave the shortcut handler pointing at items that are not
        /// the ones in the menu.
        /// </summary>
        List<ToolStripMenuItem> MetaHopperMenuItems
        {
            get
            {
                List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();

                // MetaHopper menu items provided to the MetaHopper menu
                /* BestPracticizeSelection 
                 * Save Snippet
                 * Bottleneck
                 * Scribble +
                 * Scribble -
                 * Label Group
                 * Incremental save
                 * */

                bestPracticizeSelectionToolStripMenuItem = new ToolStripMenuItem();
                saveSnippetToolStripMenuItem = new ToolStripMenuItem();
                bottleneckNavigatorToolStripMenuItem = new ToolStripMenuItem();
                increaseScribbleToolStripMenuItem = new ToolStripMenuItem();
                decreaseScribbleToolStripMenuItem = new ToolStripMenuItem();
                labelSelectedGroupMenuItem = new ToolStripMenuItem();
                saveIncrementalMenuItem = new ToolStripMenuItem();


                bestPracticizeSelectionToolStripMenuItem.Name = "bestPracticizeSelectionToolStripMenuItem";
                bestPracticizeSelectionToolStripMenuItem.Size = new System.Drawing.Size(265, 30);
                bestPracticizeSelectionToolStripMenuItem.Text = "BestPracticize Selection";
                bestPracticizeSelectionToolStripMenuItem.Click += new System.EventHandler(bestPracticizeSelectionToolStripMenuItem_Click);
                // 
                // saveSnippetToolStripMenuItem
                // 
                saveSnippetToolStripMenuItem.Name = "saveSnippetToolStripMenuItem";
                saveSnippetToolStripMenuItem.Size = new System.Drawing.Size(265, 30);
                saveSnippetToolStripMenuItem.Text = "Save Snippet...";
                saveSnippetToolStripMenuItem.Click += new EventHandler(saveSnippetToolStripMenuItem_Click);
                // 
                // BottleneckNavigator
                // 
                bottleneckNavigatorToolStripMenuItem.Name = "BottleneckNavigatorToolStripMenuItem";
                bottleneckNavigatorToolStripMenuItem.Size = new System.Drawing.Size(265, 30);
                bottleneckNavigatorToolStripMenuItem.Text = "Launch Bottleneck Navigator...";
                bottleneckNavigatorToolStripMenuItem.Click += new EventHandler(bottleneckNavigatorToolStripMenuItem_Click);
                // 
                // increaseScribble
                // 
                increaseScribbleToolStripMenuItem.Name = "IncreaseScribble";
                increaseScribbleToolStripMenuItem.Size = new System.Drawing.Size(265, 30);
                increaseScribbleToolStripMenuItem.Text = "Increase Selected Scribble Size";
                increaseScribbleToolStripMenuItem.Click += new EventHandler(IncreaseScribbleSizeToolStripMenuItem_Click);
                // 
                // decreaseScribble
                // 
                decreaseScribbleToolStripMenuItem.Name = "DecreaseScribble";
                decreaseScribbleToolStripMenuItem.Size = new System.Drawing.Size(265, 30);
                decreaseScribbleToolStripMenuItem.Text = "Decrease Selected Scribble Size";
                decreaseScribbleToolStripMenuItem.Click += new EventHandler(DecreaseScribbleSizeToolStripMenuItem_Click);
                // 
                // labelSelectedGroupMenuItem
                // 
                labelSelectedGroupMenuItem.Name = "LabelGroups";
                labelSelectedGroupMenuItem.Size = new System.Drawing.Size(265, 30);
                labelSelectedGroupMenuItem.Text = "Label Selected Groups with Scribbles";
                labelSelectedGroupMenuItem.Click += new EventHandler(LabelSelectedGroups);
                // 
                // Save incremental
                // 
                saveIncrementalMenuItem.Name = "SaveIncremental";
                saveIncrementalMenuItem.Size = new System.Drawing.Size(265, 30);
                saveIncrementalMenuItem.Text = "Save and Archive";
                saveIncrementalMenuItem.Click += new EventHandler(SaveAndArchive_Click);

                items.Add(bestPracticizeSelectionToolStripMenuItem);
                items.Add(saveSnippetToolStripMenuItem);
                items.Add(bottleneckNavigatorToolStripMenuItem);
                items.Add(increaseScribbleToolStripMenuItem);
                items.Add(decreaseScribbleToolStripMenuItem);
                items.Add(labelSelectedGroupMenuItem);
                items.Add(saveIncrementalMenuItem);

                return items;
            }
        }

        private void bottleneckNavigatorToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // The navigator window is created on the first click and reused on later clicks.
            if (navigator == null)
            {
                navigator = new BottleneckNavigator();

            }

            // On every click it is pointed at the current canvas document, then cleared and
            // reinitialized before being shown. This means switching documents between clicks is
            // picked up.
            navigator.SetDoc(Instances.ActiveCanvas.Document);
            navigator.Clear();
            navigator.Initialize();
            navigator.Show();


        }
        BottleneckNavigator navigator;
        private void IncreaseScribbleSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click changes the font size by 10 points; the decrease handler passes -10.
            changeSelectedScribbleSize(10);
        }

        private void DecreaseScribbleSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            changeSelectedScribbleSize(-10);
        }

        private void changeSelectedScribbleSize(int change)
        {
            // With no document open there is nothing selected, so the method exits before touching
            // SelectedObjects.
            if (Instances.ActiveCanvas.Document == null)
                return;
            IEnumerable<GH_Scribble> scribbles = Instances.ActiveCanvas.Document.SelectedObjects().OfType<GH_Scribble>();
            foreach(GH_Scribble scribble in scribbles)
            {
                // Keeps the font family, adds the change and clamps the size to at least 1, e.g. 8
                // + (-10) = -2 becomes 1. The style is always set to Regular.
                scribble.Font = GH_FontServer.NewFont(scribble.Font.FontFamily.Name, Math.Max(1f, (float)scribble.Font.Size + change), System.Drawing.FontStyle.Regular);
                // After the font changes, the scribble's layout is recomputed and its attributes'
                // layout expired so the new size is drawn.
                SetScribble.RecomputeLayout(scribble);
                scribble.Attributes.ExpireLayout();
            }
            // The canvas is refreshed once, after all selected scribbles have been resized.
            Instances.ActiveCanvas.Refresh();
        }

        private void LabelSelectedGroups(object sender, EventArgs e)
        {
            // Only selected groups are passed on; the list may be empty when the selection holds
            // no groups.
            LabelGroups.LabelGroupsFunction(Instances.ActiveCanvas.Document.SelectedObjects().OfType<GH_Group>().ToList());
        }

        private void SaveAndArchive_Click(object sender, EventArgs e)
        {
           
            // Takes no arguments, so the document to save is chosen inside SaveIncremental.
            SaveIncremental.Save();
        }
        


        private void bestPracticizeSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GH_Document GrasshopperDoc = Instances.ActiveCanvas.Document;

            // An empty selection stops here with instructions. A selection without groups still
            // continues, with an empty group list.
            if(GrasshopperDoc.SelectedObjects().Count == 0)
            {
                MessageBox.Show("To use this feature, first select a group containing components. These components must be connected to some other component or params outside of the group.");
                return;
            }
            List<GH_Group> selectedGroups = GrasshopperDoc.SelectedObjects().Where(o => o is GH_Group).Cast<GH_Group>().ToList();

            BestPracticizer.BestPracticize(GrasshopperDoc, selectedGroups);
            // Schedules a new solution with a 4 millisecond delay so the rewired document
            // recomputes after the changes.
            GrasshopperDoc.ScheduleSolution(4);
        }

        private void saveSnippetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            // The active canvas document is passed as is, whatever is or isn't selected.
            CreateSnippet.SaveThisSnippet(Instances.ActiveCanvas.Document);
        }
    }

}
