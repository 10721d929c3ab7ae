using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Spark.Client.Presentation.ComponentModel;
using Spark.Utils.Extensions;

namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// Plain view of the MapListView (its data context is the view model of the same name): the tree's selection goes
    /// to the view model's SelectedTreeViewItemChanged command, and a map layer is dragged (data format "MapLayer",
    /// the layer) to the quad tiles that take it.
    /// </summary>
    public partial class MapListView
    {
        private Point dragStart;

        public MapListView()
        {
            InitializeComponent();
        }

        private void MapTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var vm = DataContext as MapListViewModel;
            if (vm != null && vm.SelectedTreeViewItemChanged.CanExecute(e))
            {
                vm.SelectedTreeViewItemChanged.Execute(e);
            }
        }

        private void MapTree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(mapTree);
        }

        private void MapTree_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var moved = e.GetPosition(mapTree) - dragStart;
            var element = e.OriginalSource as UIElement;
            if (e.LeftButton != MouseButtonState.Pressed || element == null
                || (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }

            var item = mapTree.GetTreeViewItemFromUIElement(element);
            var layerItem = item != null ? item.DataContext as MapLayerTreeViewItemViewModel : null;
            if (layerItem != null && layerItem.MapLayer != null)
            {
                DragDrop.DoDragDrop(item, new DataObject("MapLayer", layerItem.MapLayer), DragDropEffects.Copy);
            }
        }
    }
}
