/*
 * Code-behind for the navigator window: clicking a row zooms to its object, closing only hides the
 * window, and the button rebuilds the list for the active document. The navigator is reached
 * through DataContext, which BottleneckNavigator sets to itself.
 */
using Grasshopper;
using System.Windows;
using System.Windows.Controls;

namespace MetaHopper
{
    /// <summary>
    /// Interaction logic for BottleneckNavigatorWindow.xaml
    /// </summary>
    public partial class BottleneckNavigatorWindow : Window
    {
        public BottleneckNavigatorWindow()
        {
            InitializeComponent();
        }

        void ComponentList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listbox = sender as ListBox;
            var item = listbox.SelectedItem as BottleneckNavigatorItem;
            if (item == null)
                return;
            item.ZoomToItem();
            // Clearing the selection lets the same row be clicked again. The SelectionChanged this
            // raises finds no selected item and returns early.
            listbox.UnselectAll();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var navigator = DataContext as BottleneckNavigator;
            // Cancelling keeps the window object alive so Show can reuse it, and Hide detaches the
            // navigator's event handlers.
            e.Cancel = true;
            navigator.Hide();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var navigator = DataContext as BottleneckNavigator;
            navigator.SetDoc(Instances.ActiveCanvas.Document);
            navigator.Clear();
            navigator.Initialize();
        }
    }
}
