using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    public partial class ThumbnailsPreviewPopupView : UserControl
    {
        public ThumbnailsPreviewPopupView()
        {
            InitializeComponent();
        }
    }
}
