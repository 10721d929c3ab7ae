using Spark.UserControls.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class CopyrightView : SparkWindow
    {
        public CopyrightView()
        {
            InitializeComponent();
        }
    }
}
