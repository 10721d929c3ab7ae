/*
 * Brackets native video-download startup and shutdown: construction calls Initialize, and disposal
 * calls Shutdown.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace Spark.Interop.MediaSources
{
	internal class VideoDownloadInitializer : IDisposable
	{
		public VideoDownloadInitializer()
		{
			VideoDownloadNative.Initialize();
		}
		private void ReleaseManaged()
		{
			VideoDownloadNative.Shutdown();
		}
		private void ReleaseUnmanaged()
		{
			VideoDownloadNative.Shutdown();
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Either branch makes the same single Shutdown call; the flag only picks which helper
			// makes it.
			if (disposing)
			{
				ReleaseManaged();
				return;
			}
			ReleaseUnmanaged();
		}
		public void Dispose()
		{
			this.Dispose(true);
			// Tells the runtime to skip finalization for this object once it has been disposed
			// explicitly.
			GC.SuppressFinalize(this);
		}
	}
}
