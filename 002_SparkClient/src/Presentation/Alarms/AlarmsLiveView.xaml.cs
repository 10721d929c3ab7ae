/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Spark.Client.Presentation.Alarms
{
  public partial class AlarmsLiveView : UserControl
  {
    public AlarmsLiveView()
    {
      this.InitializeComponent();
    }
  }
}
