using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class SingleVideoInputDevicePlaybackView : UserControl
    {
        public SingleVideoInputDevicePlaybackView()
        {
            InitializeComponent();
        }
    }
}
