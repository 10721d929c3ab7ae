using System.Windows.Controls;

namespace Spark.UserControls.Presentation.Tools
{
    public partial class OverviewView : UserControl
    {
        public OverviewView()
        {
            InitializeComponent();
        }
    }
}
