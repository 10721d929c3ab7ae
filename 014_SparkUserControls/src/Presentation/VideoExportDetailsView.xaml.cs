/*
 * Code-behind for a WPF user control whose constructor just loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation {
  public partial class VideoExportDetailsView : UserControl {

    public VideoExportDetailsView() {
      InitializeComponent();
    }
  
  }
}
