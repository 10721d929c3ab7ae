using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Spark.Utils.MVVM.Behaviour;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapLayerView : UserControl
    {
        public MapLayerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click on a camera of the map opens its popup quad (the camera's OpenLiveView).
        /// </summary>
        private void Camera_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var camera = element.DataContext as MapDeviceVideoCamDesignerItemViewModel;
            if (camera != null && camera.CanOpenLiveView)
            {
                camera.OpenLiveView(new PreviewMouseLeftButtonDownBehaviourArgs
                {
                    MousePosition = e.GetPosition(element),
                    SenderElement = element,
                    OriginalSource = e.OriginalSource,
                    MouseButtonEventArgs = e
                });
            }
        }
    }
}
