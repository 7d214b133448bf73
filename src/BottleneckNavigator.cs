/*
 * Keeps a list of per-component runtime entries for the active Grasshopper document and shows it
 * in a WPF window owned by the Grasshopper editor. The ObservableCollection is bound to the
 * window's SortedCollection view source, so clearing and refilling it updates the list. Initialize
 * fills the list from the document set by SetDoc and hooks SolutionEnd and the canvas's
 * DocumentChanged. Each of those events clears and refills the list, and Hide unhooks both.
 * Callers call Clear before Initialize, since Initialize only appends.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using Window = System.Windows.Window;

namespace MetaHopper
{
    public class BottleneckNavigator
    {
        private BottleneckNavigatorWindow window;

        private GH_Document doc;

        private System.Collections.ObjectModel.ObservableCollection<BottleneckNavigatorItem> components
        {
            get; set;
        }

        public BottleneckNavigator()
        {
            // The collection exists before CreateWindow binds to it. The binding points at this
            // instance, so the list is cleared and refilled rather than replaced.
            components = new System.Collections.ObjectModel.ObservableCollection<BottleneckNavigatorItem>();
            CreateWindow();
        }

        /// <summary>
        /// Makes a fresh window bound to this navigator and its components.
        /// </summary>
        void CreateWindow()
        {
            window = new BottleneckNavigatorWindow();
            window.DataContext = this;

            var viewSource = window.FindResource("SortedCollection") as CollectionViewSource;
            var bind = new System.Windows.Data.Binding();
            bind.Source = components;
            BindingOperations.SetBinding(viewSource, CollectionViewSource.SourceProperty, bind);
        }

        void ActiveCanvas_DocumentChanged(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e)
        {
            // The handler is removed from the old document before doc is replaced; otherwise
            // solutions in that document would keep rebuilding the list.
            if (doc != null)
                doc.SolutionEnd -= Update;
            SetDoc(sender.Document);
            Clear();
            Initialize();
        }

        internal void Show()
        {
            if (window == null)
                window = new BottleneckNavigatorWindow();
            try
            {
                window.Show();
            }
            catch
            {
                // If showing fails, a new window is built with its data context and binding, then
                // shown.
                CreateWindow();
                window.Show();
            }
            // Ownership is set after showing, which keeps the window above the Grasshopper editor.
            SetOwner(Instances.DocumentEditor, window);
        }

        internal void Clear()
        {
            components.Clear();
        }

        internal void Initialize()
        {
            // Removing before adding leaves a single subscription from this instance, since
            // Initialize runs again on every solution end and document change.
            Instances.ActiveCanvas.DocumentChanged -= ActiveCanvas_DocumentChanged;
            Instances.ActiveCanvas.DocumentChanged += ActiveCanvas_DocumentChanged;

            if (doc != null)
            {
                // Only components are listed; standalone params are left out.
                doc.ActiveObjects()
                   .Where(ao => ao is IGH_Component)
                   .ToList()
                   .ForEach(c => components.Add(new BottleneckNavigatorItem(c)));

                doc.SolutionEnd -= Update;
                doc.SolutionEnd += Update;
            }
        }

        internal static void SetOwner(Form ownerForm, Window window)
        {
            var ih = new System.Windows.Interop.WindowInteropHelper(window);
            ih.Owner = ownerForm.Handle;
        }

        internal void SetDoc(GH_Document GHDoc)
        {
            doc = GHDoc;
        }

        internal void Hide()
        {
            if (doc != null)
                doc.SolutionEnd -= Update;

            var canvas = Instances.ActiveCanvas;
            if (canvas != null)
                canvas.DocumentChanged -= ActiveCanvas_DocumentChanged;

            window.Hide();
        }

        private void Update(object sender, GH_SolutionEventArgs e)
        {
            Clear();
            Initialize();
        }
    }
}
