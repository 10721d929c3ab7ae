/*
 * Backs a WPF user control whose only behavior is building its XAML-declared content.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

#endregion

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Interaction logic for AlarmsHistoryView.xaml
    /// </summary>
    public partial class AlarmsHistoryView : UserControl
    {
        public AlarmsHistoryView()
		{
			// The generated InitializeComponent must run first, or named XAML elements stay null.
			this.InitializeComponent();
		}
    }
}
