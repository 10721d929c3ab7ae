using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Interaction logic for DeviceListView.xaml
    /// </summary>

    public partial class DeviceListView : UserControl
    {
        public DeviceListView()
        {
            this.InitializeComponent();
        }
    }

}
