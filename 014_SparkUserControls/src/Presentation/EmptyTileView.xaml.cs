using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class EmptyTileView : UserControl
    {
        public EmptyTileView()
        {
            InitializeComponent();
        }
    }
}
