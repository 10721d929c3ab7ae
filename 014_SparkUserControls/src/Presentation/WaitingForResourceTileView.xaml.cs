using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class WaitingForResourceTileView : UserControl
    {
        public WaitingForResourceTileView()
        {
            InitializeComponent();
        }
    }
}
