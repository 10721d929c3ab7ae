using Spark.UserControls.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class LicensesInformationsView : SparkWindow
    {
        public LicensesInformationsView()
        {
            InitializeComponent();
        }
    }
}
