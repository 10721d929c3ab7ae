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
    }
}
