using System.Windows.Controls;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapLayerView : UserControl
    {
        public MapLayerView()
        {
            InitializeComponent();
        }
    }
}
