/*
 * Code-behind for a SparkWindow whose content is defined in its XAML and loaded by the
 * constructor.
 */
namespace Spark.UserControls.Presentation {
    using Spark.UserControls.Controls;

    /// <summary>
    /// AboutView
    /// </summary>
    public partial class AboutView : SparkWindow {

        public AboutView() {
            InitializeComponent();
        }
    }
}
