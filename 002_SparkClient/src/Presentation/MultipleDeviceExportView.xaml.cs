/*
 * A WPF user control whose layout comes entirely from its XAML markup.
 */
namespace Spark.Client.Presentation {
    
    
    /// <summary>
    /// MultipleDeviceExportView
    /// </summary>
    public partial class MultipleDeviceExportView : System.Windows.Controls.UserControl {
        
        public MultipleDeviceExportView() {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
