using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.UserControls.Presentation
{
    public partial class SingleVideoInputDevicePlaybackView : UserControl
    {
        public SingleVideoInputDevicePlaybackView()
        {
            InitializeComponent();
        }

        // A left click on the video selects or deselects the tile.
        private void VideoArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var deviceViewModel = DataContext as AbstractDeviceViewModel;
            if (deviceViewModel != null && deviceViewModel.CanToggleTileSelection)
            {
                deviceViewModel.ToggleTileSelection();
            }
        }
    }
}
