/*
 * Wraps a pointer to a native frame wrapper so managed code can read the frame's play time, index,
 * size and pixel format. Each getter reads from the wrapper only while the pointer is set and
 * otherwise returns a default. Both disposal paths end in Cleanup, which has the native side clean
 * up, deletes the wrapper and clears the pointer. Because the pointer is cleared, later getters
 * return defaults and a second Cleanup does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using Spark.Interop.MediaSources.Wrapper;

namespace Spark.Interop.MediaSources
{
  //===========================================================================
  // HwRenderingVideoFrame
  //---------------------------------------------------------------------------
  #region HwRenderingVideoFrame
  public partial class HwRenderingVideoFrame : Spark.Interop.MediaData.HwRenderingVideoFrame
  {
    public unsafe HwRenderingVideoFrame()
    {
      // With the pointer null, every getter returns its default until a wrapper is attached.
      m_hwRenderingVideoFrameWrapper = null;
      disposed = false;
    }

    #region Properties

    public override unsafe double NormalPlayTime
    {
      get
      {
        if (m_hwRenderingVideoFrameWrapper != null)
        {
          return HwRenderingVideoFrameWrapper.NormalPlayTime(m_hwRenderingVideoFrameWrapper);
        }
        // A frame without a native wrapper reports play time 0.
        return 0;
      }
    }

    public override unsafe uint FrameIndex
    {
      get
      {
        if (m_hwRenderingVideoFrameWrapper != null)
        {
          return HwRenderingVideoFrameWrapper.FrameIndex(m_hwRenderingVideoFrameWrapper);
        }
        return 0;
      }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    public override unsafe uint Width
    {
      get
      {
        if (m_hwRenderingVideoFrameWrapper != null)
        {
          return HwRenderingVideoFrameWrapper.Width(m_hwRenderingVideoFrameWrapper);
        }
        return 0;
      }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    public override unsafe uint Height
    {
      get
      {
        if (m_hwRenderingVideoFrameWrapper != null)
        {
          return HwRenderingVideoFrameWrapper.Height(m_hwRenderingVideoFrameWrapper);
        }
        return 0;
      }
    }

    /// <summary>
    /// Gets the pixel format.
    /// </summary>
    public override unsafe PixelFormat PixelFormat
    {
      get
      {
        if (m_hwRenderingVideoFrameWrapper != null)
        {
          // The native format is mapped to WPF; formats the converter does not list come back as
          // Bgr24, not as the Bgra32 fallback below.
          return Convert.ToPixelFormat(
            HwRenderingVideoFrameWrapper.PixelFormat(m_hwRenderingVideoFrameWrapper)
            );
        }
        // Bgra32 is used only when no wrapper exists.
        return PixelFormats.Bgra32;
      }
    }


    #endregion

    #region Operations

    /// <summary>
    /// Cleans up the unmanaged resources of this object.
    /// </summary>
    internal unsafe void Cleanup()
    {
      HwRenderingVideoFrameWrapper* unmanagedProvider;
      // The pointer is copied to a local because the field is cleared in the finally block while
      // the local is still needed for delete.
      unmanagedProvider = m_hwRenderingVideoFrameWrapper;
      if (unmanagedProvider != null)
      {
        try
        {
          HwRenderingVideoFrameWrapper.Cleanup(unmanagedProvider);
        }
        finally
        {
          // Running in finally means the native object is freed and the field cleared even if the
          // native Cleanup throws.
          HwRenderingVideoFrameWrapper.delete(unmanagedProvider);
          m_hwRenderingVideoFrameWrapper = null;
        }
      }
    }

    /// <summary>
    /// Disposes this object.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(
      [MarshalAs(UnmanagedType.U1)] Boolean disposing)
    {
      // Both branches reach the same Cleanup; the flag only decides whether the disposed field is
      // set.
      if (disposing)
      {
        try
        {
          // dispose managed and unmanaged resources
          DisposeManaged();
        }
        finally
        {
          // The base class is always told to dispose, even if native cleanup throws.
          base.Dispose(true);
        }
      }
      else
      {
        try
        {
          // dispose unmanaged resources
          DisposeUnmanaged();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }

    /// <summary>
    /// Disposes the unmanaged memory and marks this object as disposed.
    /// </summary>
    private void DisposeManaged()
    {
      DisposeUnmanaged();
      // Set only on the explicit path; the finalizer path leaves it false.
      disposed = true;
    }

    /// <summary>
    /// Disposes the unmanaged memory.
    /// </summary>
    private void DisposeUnmanaged()
    {
      Cleanup();
    }
    #endregion

    #region Private fields
    // video frame
    private unsafe HwRenderingVideoFrameWrapper* m_hwRenderingVideoFrameWrapper;

    // internal
    private Boolean disposed; // to detect redundant calls
    #endregion
  }
  #endregion
}
