using System.Windows.Controls;

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    ///     Interaction logic for AlarmLogView.xaml
    /// </summary>
    public partial class AlarmLogView : UserControl
    {
        public AlarmLogView()
        {
            InitializeComponent();
        }
    }
}
