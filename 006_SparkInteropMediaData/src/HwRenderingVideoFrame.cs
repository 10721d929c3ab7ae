/*
 * Base for a video frame whose content is drawn onto a video surface. Subclasses implement
 * RenderVideoFrame and override Dispose(bool) to release what they hold. Dispose calls
 * Dispose(true) and then suppresses finalization.
 */
using System;
using System.Xml.Serialization;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Represents content of video frame
    /// </summary>
    public abstract class HwRenderingVideoFrame : HwVideoFrame, IDisposable
    {
        /// <summary>
        /// Renders the video frame.
        /// </summary>
        /// <param name="newsurface">The handle of the new video surface.</param>
        /// <param name="oldsurface">The handle of the old video surface or IntPtr.Zero.</param>
        public abstract void RenderVideoFrame(IntPtr newsurface, IntPtr oldsurface);

        #region CTor

        protected HwRenderingVideoFrame() 
        { }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here and exists only to be overridden.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
