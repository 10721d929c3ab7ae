using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class SparkProtocolLoginParametersView : UserControl
    {
        public SparkProtocolLoginParametersView()
        {
            InitializeComponent();
        }
    }
}
