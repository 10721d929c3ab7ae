// Stand-in for the Standard.Utility helper the PTZ tile calls: turns the frame a D3D11Image shows into a BitmapSource (for snapshots).
using System.Windows.Media.Imaging;
using Microsoft.Wpf.Interop.DirectX;

namespace Standard
{
    public static class Utility
    {
        /// <summary>A copy of the frame <paramref name="image"/> shows; null when there is none.</summary>
        public static BitmapSource GenerateBitmapSource(D3D11Image image)
        {
            if (image == null)
            {
                return null;
            }

            BitmapSource frame = image.CopyFrame();
            if (frame != null && frame.CanFreeze)
            {
                frame.Freeze();
            }
            return frame;
        }
    }
}
