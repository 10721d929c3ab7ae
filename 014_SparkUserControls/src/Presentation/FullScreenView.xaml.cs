using System.Windows;

namespace Spark.UserControls.Presentation
{
    public partial class FullScreenView : Window
    {
        public FullScreenView()
        {
            InitializeComponent();
        }
    }
}
