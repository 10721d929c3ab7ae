/*
 * Code-behind for a WPF UserControl; the constructor only loads the content defined in XAML
 * through InitializeComponent.
 */
namespace Spark.UserControls.Presentation {
    using System.Windows.Controls;

    /// <summary>
    /// AtomicLiveView
    /// </summary>
    public partial class AtomicLiveView : UserControl {

        public AtomicLiveView() {
            InitializeComponent();
        }
    }
}
