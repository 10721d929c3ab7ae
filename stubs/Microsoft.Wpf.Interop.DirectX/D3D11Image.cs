// Stand-in for Microsoft.Wpf.Interop.DirectX's D3D11Image: a plain Direct3D image surface (WPF's D3DImage) a renderer may present into.
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Microsoft.Wpf.Interop.DirectX
{
    public class D3D11Image : D3DImage
    {
        /// <summary>The frame presented last, as a bitmap; null while no back buffer is set.</summary>
        internal BitmapSource CopyFrame()
        {
            return IsFrontBufferAvailable ? CopyBackBuffer() : null;
        }
    }
}
