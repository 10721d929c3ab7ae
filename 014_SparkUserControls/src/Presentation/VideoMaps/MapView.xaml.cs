using System.Windows.Controls;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapView : UserControl
    {
        public MapView()
        {
            InitializeComponent();
        }
    }
}
