/*
 * Code-behind for a message box shown inside a window. Once loaded, it focuses the first visible
 * button in the order cancel, no, ok, yes, and on unload it removes both its Loaded and Unloaded
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Interaction logic for MetroMessageBoxInsideWindowView.xaml
    /// </summary>
    public partial class MetroMessageBoxInsideWindowView : UserControl
    {
        public MetroMessageBoxInsideWindowView()
        {
            this.InitializeComponent();

            Loaded += MetroMessageBoxInsideWindowView_Loaded;
            Unloaded += MetroMessageBoxInsideWindowView_Unloaded;
        }

        private void MetroMessageBoxInsideWindowView_Loaded(object sender, RoutedEventArgs e)
        {
            // Cancel is checked first, so a box showing both OK and Cancel opens with Cancel
            // focused; if no button is visible, focus is left unchanged.
            if (cancelButton.Visibility == Visibility.Visible)
            {
                cancelButton.Focus();
            }
            else if (noButton.Visibility == Visibility.Visible)
            {
                noButton.Focus();
            }
            else if (okButton.Visibility == Visibility.Visible)
            {
                okButton.Focus();
            }
            else if (yesButton.Visibility == Visibility.Visible)
            {
                yesButton.Focus();
            }
        }

        private void MetroMessageBoxInsideWindowView_Unloaded(object sender, RoutedEventArgs e)
        {
            // After the first unload, loading the same instance again does not set focus.
            Loaded -= MetroMessageBoxInsideWindowView_Loaded;
            Unloaded -= MetroMessageBoxInsideWindowView_Unloaded;
        }
    }
}
