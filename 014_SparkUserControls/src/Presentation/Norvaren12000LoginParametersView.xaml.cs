using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class Norvaren12000LoginParametersView : UserControl
    {
        public Norvaren12000LoginParametersView()
        {
            InitializeComponent();
        }
    }
}
