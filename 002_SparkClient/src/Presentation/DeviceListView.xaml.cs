/*
 * Code-behind for a WPF control that shows a device tree. It forwards tree selection changes to
 * the view model's command. It also starts a copy drag of the entity under the mouse. The press
 * position saved by the preview handler is the state the move handler measures against.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Spark.Client.Presentation.ComponentModel;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Interaction logic for DeviceListView.xaml
    /// </summary>

    public partial class DeviceListView : UserControl
    {
        /// <summary>Data format the quad's tiles take a dragged camera (device, video input, output or sensor) under.</summary>
        private const string CameraDataFormat = "Camera";

        /// <summary>
        /// Set on each left-button press, in tree coordinates.
        /// </summary>
        private Point dragStart;

        public DeviceListView()
        {
            this.InitializeComponent();
        }

        private void DeviceTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var viewModel = this.DataContext as DeviceListViewModel;
            if (viewModel != null)
            {
                // The whole event args are passed, so the command receives both old and new items.
                viewModel.SelectedTreeViewItemChanged.Execute(e);
            }
        }

        private void DeviceTree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.dragStart = e.GetPosition(this.deviceTree);
        }

        /// <summary>Drags the entity of the item under the mouse to the quad's tiles.</summary>
        private void DeviceTree_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var moved = e.GetPosition(this.deviceTree) - this.dragStart;
            // The move is ignored only while both axes stay under the system drag minimum; passing
            // either one starts a drag.
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var element = e.OriginalSource as FrameworkElement;
            // The hit element's DataContext identifies the item, so any child element inside an
            // item's template works.
            var item = element != null ? element.DataContext as HierarchicalDeviceTreeViewItemViewModel : null;
            if (item != null && item.Entity != null)
            {
                // DoDragDrop blocks until the drop completes or is cancelled.
                DragDrop.DoDragDrop(this.deviceTree, new DataObject(CameraDataFormat, item.Entity), DragDropEffects.Copy);
            }
        }
    }

}
