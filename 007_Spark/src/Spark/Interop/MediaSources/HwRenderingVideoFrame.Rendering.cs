using System;
using Spark.Interop.MediaSources.Wrapper;

namespace Spark.Interop.MediaSources
{
  public partial class HwRenderingVideoFrame
  {
    /// <summary>
    /// Takes ownership of a native hardware frame.
    /// </summary>
    internal unsafe HwRenderingVideoFrame(HwRenderingVideoFrameWrapper* frame)
    {
      m_hwRenderingVideoFrameWrapper = frame;
      disposed = false;
    }

    public override unsafe DateTime UtcFrameTime
    {
      get
      {
        HwRenderingVideoFrameWrapper* frame = m_hwRenderingVideoFrameWrapper;
        if (frame != null)
        {
          return HwRenderingVideoFrameWrapper.UtcFrameTime(frame);
        }
        return DateTime.MinValue;
      }
    }

    public override unsafe void RenderVideoFrame(IntPtr newsurface, IntPtr oldsurface)
    {
      HwRenderingVideoFrameWrapper* frame = m_hwRenderingVideoFrameWrapper;
      if (frame == null || disposed)
      {
        throw new ObjectDisposedException(GetType().Name);
      }
      HwRenderingVideoFrameWrapper.Render(frame, newsurface, oldsurface);
    }
  }
}
