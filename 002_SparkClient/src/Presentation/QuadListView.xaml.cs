using System.Windows;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the QuadListView (its data context is the view model of the same name).
    /// </summary>
    public partial class QuadListView
    {
        public QuadListView()
        {
            InitializeComponent();
        }

        private void QuadTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var viewModel = DataContext as QuadListViewModel;
            if (viewModel != null)
            {
                viewModel.SelectedTreeViewItemChanged.Execute(e);
            }
        }
    }
}
