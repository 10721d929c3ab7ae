using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Spark.Localization
{
    /// <summary>
    /// The system icons of Windows as 16x16 WPF images.
    /// </summary>
    public class WpfSystemIcons16x16
    {
        public WpfSystemIcons16x16()
        {
        }

        public ImageSource Warning
        {
            get { return ToImageSource(SystemIcons.Warning); }
        }

        private static ImageSource ToImageSource(Icon icon)
        {
            var image = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(16, 16));
            image.Freeze();
            return image;
        }
    }
}
