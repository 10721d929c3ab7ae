using System.Windows;
using System.Windows.Controls;
using Topics.Radical.Windows.Behaviors;

namespace Spark.UserControls.Presentation
{
    public partial class EditTileView : UserControl
    {
        public EditTileView()
        {
            InitializeComponent();
        }

        /// <summary>The tile takes what is dragged over it when its view model's drop command can run with it.</summary>
        private void LayoutRoot_DragOver(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as EditTileViewModel;
            e.Effects = viewModel != null && viewModel.DropCommand.CanExecute(new DragOverArgs(e.Data)) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private void LayoutRoot_Drop(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as EditTileViewModel;
            if (viewModel != null && viewModel.DropCommand.CanExecute(new DragOverArgs(e.Data)))
            {
                viewModel.DropCommand.Execute(new DropArgs(e.Data));
            }
            e.Handled = true;
        }
    }
}
