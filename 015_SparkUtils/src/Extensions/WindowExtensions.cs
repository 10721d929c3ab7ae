using System.Windows;
using System.Windows.Media;

namespace Spark.Utils.Extensions
{
    /// <summary>
    /// Ratio between device pixels and WPF units of a window's screen (1 at 96 DPI).
    /// </summary>
    public class WindowsScaleFactor
    {
        public double HorizontalScaleFactor { get; set; }
        public double VerticalScaleFactor { get; set; }
    }

    public static class WindowExtensions
    {
        /// <summary>
        /// The DPI scale of the screen the window is shown on, or null while the window has no presentation source.
        /// </summary>
        public static WindowsScaleFactor GetWindowsScaleFactor(this Window window)
        {
            var source = PresentationSource.FromVisual(window);
            if (source == null || source.CompositionTarget == null)
                return null;

            Matrix toDevice = source.CompositionTarget.TransformToDevice;
            return new WindowsScaleFactor { HorizontalScaleFactor = toDevice.M11, VerticalScaleFactor = toDevice.M22 };
        }

        /// <summary>
        /// Shows the window maximized on the monitor under the mouse cursor: the window is first placed
        /// on that monitor's working area (in WPF units of the main window's DPI), then shown and maximized.
        /// </summary>
        public static void ShowOnActiveMonitorAsMaximized(this Window window)
        {
            var area = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position).WorkingArea;
            var main = Application.Current != null ? Application.Current.MainWindow : null;
            var factor = main != null && main != window ? main.GetWindowsScaleFactor() : null;
            var horizontal = factor != null ? factor.HorizontalScaleFactor : 1;
            var vertical = factor != null ? factor.VerticalScaleFactor : 1;

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.WindowState = WindowState.Normal;
            window.Left = area.X / horizontal;
            window.Top = area.Y / vertical;
            window.Width = area.Width / horizontal;
            window.Height = area.Height / vertical;
            window.Show();
            window.WindowState = WindowState.Maximized;
        }
    }
}
