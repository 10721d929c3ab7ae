using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class UnsupportedPlaybackTileView : UserControl
    {
        public UnsupportedPlaybackTileView()
        {
            InitializeComponent();
        }
    }
}
