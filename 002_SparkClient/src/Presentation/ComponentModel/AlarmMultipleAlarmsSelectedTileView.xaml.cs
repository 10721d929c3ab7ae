/*
 * Hosts the tile view shown when several alarms are selected; its constructor only loads the
 * view's markup through InitializeComponent.
 */
namespace Spark.Client.Presentation.ComponentModel
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for AlarmMultipleAlarmsSelectedTileView.xaml
  /// </summary>
  public partial class AlarmMultipleAlarmsSelectedTileView : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AlarmMultipleAlarmsSelectedTileView"/> class.
    /// </summary>
    public AlarmMultipleAlarmsSelectedTileView()
    {
      this.InitializeComponent();
    }
  }
}
