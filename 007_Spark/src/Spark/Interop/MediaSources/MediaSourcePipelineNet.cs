/*
 * Holds the native pipeline pointer, the callback delegates handed to native code and the
 * GCHandles that pin them, and tears all of these down. The static constructor fixes the list of
 * supported WPF pixel formats and creates a single VideoDownloadInitializer shared by all
 * instances. The constructor copies the format list into the base class and runs Init. If Init
 * fails, it runs Cleanup and then base.Dispose before rethrowing. Cleanup, under a lock on the
 * instance, detaches native handlers, deletes the wrapper, frees every allocated handle, clears
 * the buffer pool and clears the init flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Media;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources.Helpers;
using Spark.Interop.MediaSources.Wrapper;
using Spark.Media;
using Spark.Localization;
using MediaPixelFormat = System.Windows.Media.PixelFormat;
using MediaPixelFormats = System.Windows.Media.PixelFormats;

namespace Spark.Interop.MediaSources
{
	public unsafe partial class MediaSourcePipelineNet : AbstractMediaSource, IDisposable
	{
		/// <summary>
		/// Shared by all instances; each constructor copies it into a new list, so changes to one
		/// instance's list do not reach this array.
		/// </summary>
		private static MediaPixelFormat[] SupportedPixelFormatsArray;
		/// <summary>
		/// Created once in the static constructor and shared by every instance.
		/// </summary>
		private static VideoDownloadInitializer videoDownloadInitializer;

		/// <summary>
		/// Null before the wrapper exists and after Cleanup; IsInit is false whenever this is null.
		/// </summary>
		protected MediaSourcePipelineWrapper* m_mediaSourcePipeline;
		/// <summary>
		/// Set to true only by the parameterless InternalDispose, the path used when disposing is
		/// true.
		/// </summary>
		protected bool disposed;

		/// <summary>
		/// Delegates handed to native code are held in fields so the garbage collector cannot
		/// collect them while native code may still call them.
		/// </summary>
		protected NativeMediaSourceNotifyCallbackDelegate nativeMediaSourceStartDelegate;
		protected NativeMediaSourceNotifyCallbackDelegate nativeMediaSourceStopDelegate;
		protected NativeMediaSourceNotifyCallbackDelegate nativeMediaSourcePauseDelegate;
		protected NativeMediaSourceErrorCallbackDelegate nativeMediaSourceErrorDelegate;
		protected NativeMediaSourceErrorCallbackDelegate nativeMediaSourceDownloadErrorDelegate;
		protected NativeMediaSourceRenderVideoFrameCallbackDelegate nativeMediaSourceRenderVideoFrameDelegate;
		protected NativeMediaSourceRenderHwVideoFrameCallbackDelegate nativeMediaSourceRenderHwVideoFrameDelegate;
		protected NativeMediaSourceFrameCorruptedOrNotFoundCallbackDelegate nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegate;
		protected NativeMediaSourceFirstMediaBufferDownloadedCallbackDelegate nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegate;
		protected NativeMediaSourceAcquisitionStatisticsUpdatedCallbackDelegate nativeMediaSourceAcquisitionStatisticsUpdatedDelegate;
		protected NativeMediaSourceStatusChangedCallbackDelegate nativeMediaSourceStatusChangedDelegate;
		protected NativeAdditionalMediaSourceStatusChangedCallbackDelegate nativeAdditionalMediaSourceStatusChangedDelegate;
		protected NativeAdditionalMediaSourceOutOfSyncCallbackDelegate nativeAdditionalMediaSourceOutOfSyncDelegate;
		protected NativeMediaSourceMediaStreamInfoChangedCallbackDelegate nativeMediaSourceMediaStreamInfoChangedDelegate;
		protected NativeMediaSourceDownloadStatisticsUpdatedCallbackDelegate nativeMediaSourceDownloadStatisticsUpdatedDelegate;
		protected NativeMediaSourcePlaybackCriticalPerformancesCallbackDelegate nativeMediaSourcePlaybackCriticalPerformancesDelegate;
		protected NativeMediaSourcePlaybackPausedForCriticalPerformancesCallbackDelegate nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegate;
		protected NativeMediaSourceNotifyCallbackDelegate nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegate;
		protected NativeMediaSourceDownloadCriticalPerformancesCallbackDelegate nativeMediaSourceDownloadCriticalPerformancesDelegate;
		protected NativeMediaSourceDownloadPausedForCriticalPerformancesCallbackDelegate nativeMediaSourceDownloadPausedForCriticalPerformancesDelegate;
		protected NativeMediaSourceNotifyCallbackDelegate nativeMediaSourceDownloadResumedForCriticalPerformancesDelegate;
		protected NativeMediaSourceGetAndLockVideoRenderingBufferPoolCallbackDelegate nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegate;
		protected NativeMediaSourceUnlockVideoRenderingBufferPoolCallbackDelegate nativeMediaSourceUnlockVideoRenderingBufferPoolDelegate;

		/// <summary>
		/// Each handle matches the delegate of the same name; Cleanup frees a handle only when
		/// IsAllocated is true, so handles that were never set are skipped.
		/// </summary>
		protected GCHandle nativeMediaSourceStartDelegateHandle;
		protected GCHandle nativeMediaSourceStopDelegateHandle;
		protected GCHandle nativeMediaSourcePauseDelegateHandle;
		protected GCHandle nativeMediaSourceErrorDelegateHandle;
		protected GCHandle nativeMediaSourceDownloadErrorDelegateHandle;
		protected GCHandle nativeMediaSourceRenderVideoFrameDelegateHandle;
		protected GCHandle nativeMediaSourceRenderHwVideoFrameDelegateHandle;
		protected GCHandle nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegateHandle;
		protected GCHandle nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegateHandle;
		protected GCHandle nativeMediaSourceAcquisitionStatisticsUpdatedDelegateHandle;
		protected GCHandle nativeMediaSourceStatusChangedDelegateHandle;
		protected GCHandle nativeAdditionalMediaSourceStatusChangedDelegateHandle;
		protected GCHandle nativeAdditionalMediaSourceOutOfSyncDelegateHandle;
		protected GCHandle nativeMediaSourceMediaStreamInfoChangedDelegateHandle;
		protected GCHandle nativeMediaSourceDownloadStatisticsUpdatedDelegateHandle;
		protected GCHandle nativeMediaSourcePlaybackCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourceDownloadCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourceDownloadPausedForCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourceDownloadResumedForCriticalPerformancesDelegateHandle;
		protected GCHandle nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegateHandle;
		protected GCHandle nativeMediaSourceUnlockVideoRenderingBufferPoolDelegateHandle;

		static MediaSourcePipelineNet()
		{
			SupportedPixelFormatsArray = new MediaPixelFormat[] 
			{ 
				MediaPixelFormats.Gray8,
				MediaPixelFormats.Gray16,
				MediaPixelFormats.Rgb24,
				MediaPixelFormats.Bgr24,
				MediaPixelFormats.Bgr32,
				MediaPixelFormats.Bgra32,
				MediaPixelFormats.Rgb48
			};

			videoDownloadInitializer = new VideoDownloadInitializer();
		}

		public MediaSourcePipelineNet(
			Guid id,
			AcquisitionParameters parameters)
			: base(id, parameters)
		{
			try
			{
				// A new list is built from the static array so this instance owns its copy.
				base.SupportedPixelFormats = new List<MediaPixelFormat>(SupportedPixelFormatsArray);

				this.disposed = false;

				try
				{
					// Errors are handled at two levels. The inner catch releases native resources
					// through Cleanup, and the outer catch then disposes the base part; both use
					// throw; so the original exception and stack reach the caller.
					Init(parameters);
				}
				catch (Exception)
				{
					this.Cleanup();
					throw;
				}
			}
			catch (Exception)
			{
				// Dispose all partially initialized resources.
				base.Dispose(true); 
				throw;
			}
		}
		
		#region Private methods

		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		private void InternalDispose()
		{
			// Native handlers are detached before the wrapper is deleted and the GCHandles are
			// freed, so native code does not keep callbacks whose handles are about to be
			// released.
			this.DetachAllNativeEventHandlers();

			this.InternalDispose(true);

			this.disposed = true;
		}

		/// <summary>
		/// Releases the native resources of this object.
		/// </summary>
		private void InternalDispose(bool unmanagedPartOnly)
		{
			// Detaching again is harmless; Cleanup repeats it under its lock before deleting the
			// wrapper.
			this.DetachAllNativeEventHandlers();

			this.Cleanup();
		}

		#endregion

		protected virtual void Cleanup()
		{
			// The lock serializes concurrent Cleanup calls. A second call finds the pointer null
			// and the handles unallocated, so it skips the delete and the frees.
			lock (this)
			{

				this.DetachAllNativeEventHandlers();

				// Deinitialize MediaSourcePipeline instance
				if (m_mediaSourcePipeline != null)
				{
					// The pointer is set to null right after the native delete, which makes IsInit
					// false and stops a later Cleanup from deleting the wrapper twice.
					Internal.DeleteMediaSourcePipelineWrapper(m_mediaSourcePipeline, 1u);
					m_mediaSourcePipeline = null;
				}

				// Free delegates used with native implementation.
				if (nativeMediaSourceStartDelegateHandle.IsAllocated)
				{
					nativeMediaSourceStartDelegateHandle.Free();
				}
				if (nativeMediaSourceStopDelegateHandle.IsAllocated)
				{
					nativeMediaSourceStopDelegateHandle.Free();
				}
				if (nativeMediaSourcePauseDelegateHandle.IsAllocated)
				{
					nativeMediaSourcePauseDelegateHandle.Free();
				}
				if (nativeMediaSourceErrorDelegateHandle.IsAllocated)
				{
					nativeMediaSourceErrorDelegateHandle.Free();
				}
				if (nativeMediaSourceDownloadErrorDelegateHandle.IsAllocated)
				{
					nativeMediaSourceDownloadErrorDelegateHandle.Free();
				}
				if (nativeMediaSourceRenderVideoFrameDelegateHandle.IsAllocated)
				{
					nativeMediaSourceRenderVideoFrameDelegateHandle.Free();
				}
				if (nativeMediaSourceRenderHwVideoFrameDelegateHandle.IsAllocated)
				{
					nativeMediaSourceRenderHwVideoFrameDelegateHandle.Free();
				}
				if (nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegateHandle.IsAllocated)
				{
					nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegateHandle.Free();
				}
				if (nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegateHandle.IsAllocated)
				{
					nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegateHandle.Free();
				}
				if (nativeMediaSourceAcquisitionStatisticsUpdatedDelegateHandle.IsAllocated)
				{
					nativeMediaSourceAcquisitionStatisticsUpdatedDelegateHandle.Free();
				}
				if (nativeMediaSourceStatusChangedDelegateHandle.IsAllocated)
				{
					nativeMediaSourceStatusChangedDelegateHandle.Free();
				}
				if (nativeAdditionalMediaSourceStatusChangedDelegateHandle.IsAllocated)
				{
					nativeAdditionalMediaSourceStatusChangedDelegateHandle.Free();
				}
				if (nativeAdditionalMediaSourceOutOfSyncDelegateHandle.IsAllocated)
				{
					nativeAdditionalMediaSourceOutOfSyncDelegateHandle.Free();
				}
				if (nativeMediaSourceMediaStreamInfoChangedDelegateHandle.IsAllocated)
				{
					nativeMediaSourceMediaStreamInfoChangedDelegateHandle.Free();
				}
				if (nativeMediaSourceDownloadStatisticsUpdatedDelegateHandle.IsAllocated)
				{
					nativeMediaSourceDownloadStatisticsUpdatedDelegateHandle.Free();
				}
				if (nativeMediaSourcePlaybackCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourcePlaybackCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourceDownloadCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourceDownloadCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourceDownloadPausedForCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourceDownloadPausedForCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourceDownloadResumedForCriticalPerformancesDelegateHandle.IsAllocated)
				{
					nativeMediaSourceDownloadResumedForCriticalPerformancesDelegateHandle.Free();
				}
				if (nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegateHandle.IsAllocated)
				{
					nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegateHandle.Free();
				}
				if (nativeMediaSourceUnlockVideoRenderingBufferPoolDelegateHandle.IsAllocated)
				{
					nativeMediaSourceUnlockVideoRenderingBufferPoolDelegateHandle.Free();
				}

				// Pooled video buffers are cleared after the wrapper is gone, so the native side
				// holds no buffer pointers from this pool.
				this.managedBufferPool.Clear();
				this.IsInit = false;
			}
		}
    }
}
