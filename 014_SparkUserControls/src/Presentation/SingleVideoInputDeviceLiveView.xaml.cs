using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class SingleVideoInputDeviceLiveView : UserControl
    {
        public SingleVideoInputDeviceLiveView()
        {
            InitializeComponent();
        }
    }
}
