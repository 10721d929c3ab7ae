using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class EditTileView : UserControl
    {
        public EditTileView()
        {
            InitializeComponent();
        }
    }
}
