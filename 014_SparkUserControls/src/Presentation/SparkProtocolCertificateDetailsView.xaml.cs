using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class SparkProtocolCertificateDetailsView : UserControl
    {
        public SparkProtocolCertificateDetailsView()
        {
            InitializeComponent();
        }
    }
}
