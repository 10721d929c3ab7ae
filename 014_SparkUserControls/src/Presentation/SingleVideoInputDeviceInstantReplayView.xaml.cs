using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class SingleVideoInputDeviceInstantReplayView : UserControl
    {
        public SingleVideoInputDeviceInstantReplayView()
        {
            InitializeComponent();
        }
    }
}
