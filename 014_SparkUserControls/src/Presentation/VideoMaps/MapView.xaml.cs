using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.UserControls.Presentation.VideoMaps
{
    /// <summary>
    /// The map tile: the navigation tree's selection goes to the view model's SelectedTreeViewItemChanged command
    /// (which moves to the selected layer) and a mouse-up on it to HierarchicalTreeViewMapItemMouseUpCommand.
    /// </summary>
    public partial class MapView : UserControl
    {
        public MapView()
        {
            InitializeComponent();
        }

        private void NavigationTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var vm = DataContext as MapViewModel;
            if (vm != null && vm.SelectedTreeViewItemChanged.CanExecute(e))
            {
                vm.SelectedTreeViewItemChanged.Execute(e);
            }
        }

        private void NavigationTree_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as MapViewModel;
            if (vm != null && vm.HierarchicalTreeViewMapItemMouseUpCommand.CanExecute(e))
            {
                vm.HierarchicalTreeViewMapItemMouseUpCommand.Execute(e);
            }
        }
    }
}
