using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class QuadView : UserControl
    {
        public QuadView()
        {
            InitializeComponent();
        }
    }
}
