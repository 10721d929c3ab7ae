using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class ThumbnailsPopupView : UserControl
    {
        public ThumbnailsPopupView()
        {
            InitializeComponent();
        }
    }
}
