using System.Windows;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Interaction logic for MetroNotificationToastView.xaml
    /// </summary>
    public partial class MetroNotificationToastView : Window
    {
        public MetroNotificationToastView()
        {
            InitializeComponent();
        }
    }
}
