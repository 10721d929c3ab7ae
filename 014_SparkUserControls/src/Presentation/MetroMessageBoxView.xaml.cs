/*
 * Window deriving from SparkWindow; its constructor only loads the layout declared in XAML.
 */
using Spark.UserControls.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class MetroMessageBoxView : SparkWindow
    {
        public MetroMessageBoxView()
        {
            InitializeComponent();
        }
    }
}
