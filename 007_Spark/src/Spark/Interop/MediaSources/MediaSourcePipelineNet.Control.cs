/*
 * Wraps a native media source pipeline, reached through the pointer m_mediaSourcePipeline and the
 * Internal entry points, behind the AbstractMediaSource contract. Each control call checks IsInit
 * first. Where playback and download conflict, it also checks the download state. It then calls
 * the native function, formats an error message and passes the returned code to EnsureIsNotFailed,
 * which turns non-transient codes into typed exceptions through ThrowException. State queries read
 * the native object directly and return a fixed default when it is not initialized. Native
 * callbacks arrive through the protected Native* handlers, which convert native arguments and
 * raise managed events; the two buffer-pool handlers report failures as return codes instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Spark.Localization;
using Spark.Media;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources.Wrapper;
using Spark.Interop.MediaSources.Helpers;
using Cpp = Spark.Utils.Cpp;
using Spark.Utils.Exceptions;
using MediaSourceErrorArgs = Spark.Media.MediaSourceErrorArgs;
using VideoStreamInfo = Spark.Media.VideoStreamInfo;
using AudioStreamInfo = Spark.Media.AudioStreamInfo;
using Spark.Interop.MediaData.Exceptions;

using PlaybackCriticalPerformancesSources = Spark.Media.Pipeline.PlaybackCriticalPerformancesSources;
using DownloadCriticalPerformancesSources = Spark.Media.Pipeline.DownloadCriticalPerformancesSources;

namespace Spark.Interop.MediaSources
{
	public unsafe partial class MediaSourcePipelineNet : AbstractMediaSource, IDisposable
	{
		#region Public methods

		/// <summary>
		/// Determines whether this media source is initialized.
		/// </summary>
		public override bool IsInit
		{
			get
			{
				// Both parts must hold. Cleanup sets m_mediaSourcePipeline to null, so once it has
				// run this is false whatever the base flag says, and every control method then
				// throws NotInitException.
				return (base.IsInit && m_mediaSourcePipeline != null);
			}
			protected set
			{
				// Only the base flag is written here; the native pointer half of the condition is
				// set and cleared separately, for example by Cleanup.
				base.IsInit = value;
			}
		}

		public override void Play(DateTime? startTime, DateTime? stopTime, float scale)
		{		
			// The message is formatted on every call, including successful ones, because
			// EnsureIsInit takes the finished string rather than a factory.
			string errorMessageId = String.Format("Play(DateTime startTime, DateTime stopTime) - failed to play media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Playing is refused while a download is active unless the source is stopped. For
			// example, IsInDownload true with IsStopped false throws, while IsInDownload true with
			// IsStopped true passes.
			if (this.IsInDownload && !this.IsStopped)
			{
				throw new InvalidOperationException(
					string.Format(Strings.CannotPlayMediaSourceWhileDownloading, Uid));
			}

			// Each nullable bound becomes a native DateTime pointer; the null checks after the
			// call show a null input can produce a null pointer, which is passed to the native
			// play call as is.
			Cpp.DateTime* cppStartTime = Convert.ToDateTimeCppPtr(startTime);
			Cpp.DateTime* cppStopTime = Convert.ToDateTimeCppPtr(stopTime);

			// Source parameters are checked and applied only when starting from a stopped state; a
			// running or paused source keeps its current parameters.
			bool isStopRequired = this.IsStopped;
			if (isStopRequired)
			{
				this.CheckAndSetMediaSourceParameters();
			}

			uint errorCode = Internal.MediaSourcePipeline_Play(m_mediaSourcePipeline, cppStartTime, cppStopTime, scale);

			if (cppStartTime != null)
			{
				// Both native DateTime copies are deleted with size 8 right after the play call
				// and before the error check, so they are released even when EnsureIsNotFailed
				// goes on to throw.
				Internal.delete(cppStartTime, 8ul);
			}
			if (cppStopTime != null)
			{
				Internal.delete(cppStopTime, 8ul);
			}

			string errorMessage = String.Format("Play(DateTime startTime, DateTime stopTime) - failed to play media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			// Transient codes are not treated as failures. Any other code goes to ThrowException,
			// which returns quietly for SUCCESS and throws for everything else.
			EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Play(float scale)
		{
			string errorMessageId = String.Format("Play(float scale) - failed to play media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Same download rule as the overload with start and stop times: a running or paused
			// download blocks this call unless the source is stopped.
			if (this.IsInDownload && !this.IsStopped)
			{
				throw new InvalidOperationException(
					string.Format(Strings.CannotPlayMediaSourceWhileDownloading, Uid));
			}

			// Parameters are reapplied only when starting from stopped, as in the other Play
			// overloads.
			bool isStopRequired = this.IsStopped;
			if (isStopRequired)
			{
				this.CheckAndSetMediaSourceParameters();
			}

			uint errorCode = Internal.MediaSourcePipeline_Play(m_mediaSourcePipeline, scale);
			string errorMessage = String.Format("Play(float scale) - failed to play media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Play()
		{
			string errorMessageId = String.Format("Play() - failed to play media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Unlike the overloads that take a scale, this one also lets a paused source through
			// while IsInDownload is true. That makes Play() the only overload able to start
			// playback during a paused download.
			if (this.IsInDownload && !this.IsPaused && !this.IsStopped)
			{
				throw new InvalidOperationException(
					string.Format(Strings.CannotPlayMediaSourceWhileDownloading, Uid));
			}

			bool isStopRequired = this.IsStopped;
			if (isStopRequired)
			{
				this.CheckAndSetMediaSourceParameters();
			}

			uint errorCode = Internal.MediaSourcePipeline_Play(m_mediaSourcePipeline);
			string errorMessage = String.Format("Play() - failed to play media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Stop()
		{
			string errorMessageId = String.Format("Stop() - failed to stop media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Stop has no download check; only initialization and the native result code decide
			// whether it throws.
			uint errorCode = Internal.MediaSourcePipeline_Stop(m_mediaSourcePipeline);
			string errorMessage = String.Format("Stop() - failed to stop media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void WaitForStop()
		{
			string errorMessageId = String.Format("WaitForStop() - failed to wait for stop media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Whether this call blocks is up to the native side; the managed side only checks
			// initialization and the returned code.
			uint errorCode = Internal.MediaSourcePipeline_WaitForStop(m_mediaSourcePipeline);
			string errorMessage = String.Format("WaitForStop() - failed to wait for stop media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Pause()
		{
			string errorMessageId = String.Format("Pause() - failed to pause media source, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Pause has no precondition beyond initialization; a source that does not support
			// pausing is rejected by the native side through its returned code.
			uint errorCode = Internal.MediaSourcePipeline_Pause(m_mediaSourcePipeline); 
			string errorMessage = String.Format("Pause() - failed to pause media source, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void GetPreviousFrame()
		{
			string errorMessageId = String.Format("GetPreviousFrame() - failed to get previous frame, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Frame stepping is refused during any download, whether it is running or paused,
			// unlike Play() which tolerates a paused download.
			if (this.IsInDownload)
			{
				throw new InvalidOperationException(
					string.Format(Strings.CannotGetPreviousOrNextFrameWhileDownloading, Uid));
			}

			uint errorCode = Internal.MediaSourcePipeline_GetPreviousFrame(m_mediaSourcePipeline);
			string errorMessage = String.Format("GetPreviousFrame() - failed to get previous frame, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void GetNextFrame()
		{
			string errorMessageId = String.Format("GetNextFrame() - failed to get next frame, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);

			// Same download restriction as GetPreviousFrame.
			if (this.IsInDownload)
			{
				throw new InvalidOperationException(
					string.Format(Strings.CannotGetPreviousOrNextFrameWhileDownloading, Uid));
			}

			uint errorCode = Internal.MediaSourcePipeline_GetNextFrame(m_mediaSourcePipeline);
			string errorMessage = String.Format("GetNextFrame() - failed to get next frame, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Download()		
		{
			string errorMessageId = String.Format("Download() - failed to resume download, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);
			// Resuming needs an active download or a paused source; the call throws only when both
			// are false. For example, IsInDownload false with IsPaused true passes.
			if (!this.IsInDownload && !this.IsPaused)
			{
				throw new InvalidOperationException(
					String.Format(Strings.DownloadIsNotInProgressOrIsNotPaused, Uid));
			}

			uint errorCode = Internal.MediaSourcePipeline_Download(m_mediaSourcePipeline);
			string errorMessage = String
				.Format("Download() - failed to resume download - error code = {0} - error description = {1} - [MediaSource id = {2}]", 
					errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void Download(DownloadParameters parameters, float scale)
		{
			// Both bounds are null, so the four-argument Download overload receives no time window
			// and the given scale.
			DateTime? start = null, stop = null;
			this.Download(parameters, start, stop, scale);
		}

		public override void Download(DownloadParameters parameters)
		{
			DateTime? start = null, stop = null;
			// Same as the overload above but with a fixed scale of 1.
			this.Download(parameters, start, stop, 1);
		}

		public override void StopDownload()
		{
			string errorMessageId = String.Format("DownloadStop() - failed to resume download, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);
			// A paused source alone does not satisfy this check; IsInDownload must be true,
			// otherwise the call throws before reaching native code.
			if (!this.IsInDownload)
			{
				throw new InvalidOperationException(
					String.Format(Strings.DownloadIsNotInProgressOrIsNotPaused, Uid));
			}

			uint errorCode = Internal.MediaSourcePipeline_DownloadStop(m_mediaSourcePipeline);
			string errorMessage = String
				.Format("DownloadStop() - failed to stop download - error code = {0} - error description = {1} - [MediaSource id = {2}]",
				errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void WaitForStopDownload()
		{
			string errorMessageId = String.Format("WaitForStopDownload() - failed to resume download, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);
			// Same precondition as StopDownload: the call throws unless IsInDownload is true.
			if (!this.IsInDownload)
			{
				throw new InvalidOperationException(
					String.Format(Strings.DownloadIsNotInProgressOrIsNotPaused, Uid));
			}

			uint errorCode = Internal.MediaSourcePipeline_DownloadWaitForStop(m_mediaSourcePipeline);
			string errorMessage = String
				.Format("WaitForStopDownload() - failed to stop download - error code = {0} - error description = {1} - [MediaSource id = {2}]",
				errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		public override void ResetPlaybackCriticalPerformances()
		{
			// Unlike the control methods, this does not call EnsureIsInit and returns no code; the
			// current value of m_mediaSourcePipeline is passed straight through.
			Internal.MediaSourcePipeline_ResetPlaybackCriticalPerformances(m_mediaSourcePipeline);
		}

		public override void ResetDownloadCriticalPerformances()
		{
			// Same pattern as ResetPlaybackCriticalPerformances, applied to the download counters.
			Internal.MediaSourcePipeline_ResetDownloadCriticalPerformances(m_mediaSourcePipeline);
		}

		public override bool IsPlaying
		{
			get
			{
				// State queries return false when not initialized, so callers can poll them before
				// Init or after Cleanup without getting exceptions.
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsPlaying(m_mediaSourcePipeline);
			}
		}

		public override bool IsPausing
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsPausing(m_mediaSourcePipeline);
			}
		}

		public override bool IsPaused
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsPaused(m_mediaSourcePipeline);
			}
		}

		public override bool IsStopped
		{
			get
			{
				if (!this.IsInit)
				{
					// IsStopped is the one flag that reports true when uninitialized, so an
					// uninitialized source counts as stopped in the Play checks.
					return true;
				}

				return Internal.MediaSourcePipeline_IsStopped(m_mediaSourcePipeline);
			}
		}

		public override bool IsStarting
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsStarting(m_mediaSourcePipeline);
			}
		}

		public override bool IsStopping
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsStopping(m_mediaSourcePipeline);
			}
		}

		public override bool IsFaulted
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsFaulted(m_mediaSourcePipeline);
			}
		}

		public override bool IsStoppedEndStream
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsStoppedEndStream(m_mediaSourcePipeline);
			}
		}

		public override bool IsEndOfStream
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsEndOfStream(m_mediaSourcePipeline);
			}
		}

		public override MediaSourceStatus Status
		{
			get
			{
				if (!this.IsInit)
				{
					// Unknown is returned instead of calling native code when there is no
					// initialized pipeline.
					return MediaSourceStatus.Unknown;
				}

				return Internal.MediaSourcePipeline_GetStatus(m_mediaSourcePipeline);
			}
		}

		public override bool IsInDownload
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsInDownload(m_mediaSourcePipeline);
			}
		}

		public override uint LastError
		{
			get
			{
				// The native last error is preferred when initialized. If it is transient, or the
				// source is not initialized, the cached lastError field is returned instead; after
				// Cleanup, for example, only the cached value is available.
				if (this.IsInit)
				{					
					uint errorCode = Internal.MediaSourcePipeline_GetLastError(m_mediaSourcePipeline);
					if (Internal.IsTransientReturnCode(errorCode) == false)
					{
						return errorCode;
					}
				}

				return this.lastError;				
			}
		}

		public override bool IsPauseSupported
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsPauseSupported(m_mediaSourcePipeline);
			}
		}

		public override bool IsTrickPlaySupported
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsTrickPlaySupported(m_mediaSourcePipeline);
			}
		}

		public override bool IsFrameStepByStepSupported
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsFrameStepByStepSupported(m_mediaSourcePipeline);
			}
		}

		public override bool IsSeekToSingleFrameSupported
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_IsSeekToSingleFrameSupported(m_mediaSourcePipeline);
			}
		}

		public override bool HasMultipleMediaSources
		{
			get
			{
				if (!this.IsInit)
				{
					return false;
				}

				return Internal.MediaSourcePipeline_HasMultipleMediaSources(m_mediaSourcePipeline);
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline object starts.
		/// </summary>
		protected void NativeMediaSourceStart(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData)
		{
			// Invoked from native code through a delegate kept alive by a GCHandle; the native
			// arguments are not needed to raise the managed event.
			this.FireOnStart();
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline object pause.
		/// </summary>
		protected void NativeMediaSourcePause(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData)
		{
			// Same pattern as NativeMediaSourceStart; raises the managed pause event.
			this.FireOnPause();
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline object stops.
		/// </summary>
		protected void NativeMediaSourceStop(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData)
		{
			// Same pattern as NativeMediaSourceStart; raises the managed stop event.
			this.FireOnStop();
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline raises an error.
		/// </summary>
		protected void NativeMediaSourceError(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			uint errorCode,
			std.NativeGuidBlock* errorMessage,
			[MarshalAs(UnmanagedType.U1)] bool isAnUnrecoverableError)
		{
			// A media source error occurred, fire appropriate event.
			this.FireOnError(new MediaSourceErrorArgs(errorCode, 
				GetErrorMessage(errorCode), isAnUnrecoverableError));
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline raises notification for status change.
		/// </summary>
		protected void NativeMediaSourceStatusChanged(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			Cpp.MediaSourceStatus oldStatus,
			Cpp.MediaSourceStatus newStatus)
		{
			// The native old and new statuses are passed unchanged into StatusArgs.
			this.FireOnStatusChanged(new StatusArgs(oldStatus, newStatus));
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline raises notification for status change of additional media source.
		/// </summary>
		protected void NativeAdditionalMediaSourceStatusChanged(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			std.NativeGuidBlock* mediaSourceGuid,
			Cpp.MediaSourceStatus oldStatus,
			Cpp.MediaSourceStatus newStatus)
		{
			// The native GUID block is converted to a managed Guid so subscribers can identify
			// which additional source changed status.
			var mediaSourceId = Convert.ToGuid(mediaSourceGuid);

			this.FireOnAdditionalMediaSourceStatusChanged
				(new AdditionalMediaSourceStatusArgs(mediaSourceId, oldStatus, newStatus));
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline raises notification for change of the synchronization status of 
		/// additional media source with the main media source.
		/// </summary>
		protected void NativeAdditionalMediaSourceOutOfSync(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			std.NativeGuidBlock* mediaSourceGuid,
			[MarshalAs(UnmanagedType.U1)] bool isOutOfSync,
			Cpp.TimeSpan* frameSyncTolerance,
			Cpp.TimeSpan* outOfSyncAvg)
		{
			// Both native TimeSpan pointers and the GUID block are converted to managed values
			// before the event is raised.
			var outOfSyncAverage = Convert.ToTimeSpan(outOfSyncAvg);
			var syncTolerance = Convert.ToTimeSpan(frameSyncTolerance);
			var mediaSourceId = Convert.ToGuid(mediaSourceGuid);

			this.FireOnAdditionalMediaSourceOutOfSync(
				new AdditionalMediaSourceOutOfSyncArgs(mediaSourceId, isOutOfSync, syncTolerance, outOfSyncAverage));
		}

		/// <summary>
		/// This method is triggered when the source of the native MediaSourcePipeline raises an error.
		/// </summary>
		protected void NativeMediaSourceDownloadError(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			uint errorCode,
			std.NativeGuidBlock* errorMessage,
			[MarshalAs(UnmanagedType.U1)] bool isAnUnrecoverableError)
		{
			// A media source error occurred, fire appropriate event.
			this.FireOnDownloadError(new MediaSourceErrorArgs(errorCode,
				GetErrorMessage(errorCode), isAnUnrecoverableError));
		}

		/// <summary>
		/// This method is triggered when the play queue exceeds the critical amount.
		/// </summary>
		protected void NativeMediaSourcePlaybackCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource, 
			void* userData,
			PlaybackCriticalPerformancesSources playbackCriticalPerformancesSource,
			ushort maxQueueSize)
		{
			// The source of the overload and the maximum queue size are passed unchanged into the
			// event arguments.
			this.FireOnPlaybackCriticalPerformances(
				new PlaybackCriticalPerformancesArgs(playbackCriticalPerformancesSource, maxQueueSize));
		}

		/// <summary>
		/// This method is triggered when the playback is paused because performance reasons.
		/// </summary>
		protected void NativeMediaSourcePlaybackPausedForCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			PlaybackCriticalPerformancesSources playbackCriticalPerformancesSource)
		{
			// Only the source that triggered the pause is reported; no queue size is passed with
			// this notification.
			this.FireOnPlaybackPausedForCriticalPerformances(
				new PlaybackPausedForCriticalPerformancesArgs(playbackCriticalPerformancesSource));
		}

		/// <summary>
		/// This method is triggered when the playback was paused and the conditions
		/// for resuming it due to performance reasons are fulfilled.
		/// </summary>
		protected void NativeMediaSourcePlaybackResumedForCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData)
		{
			// Carries no arguments; subscribers learn only that playback resumed.
			this.FireOnPlaybackResumedForCriticalPerformances();
		}

		/// <summary>
		/// This method is triggered when the download queue exceeds the critical amount.
		/// </summary>
		protected void NativeMediaSourceDownloadCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			DownloadCriticalPerformancesSources downloadCriticalPerformancesSource,
			ushort maxQueueSize)
		{
			// Download counterpart of the playback critical-performance handler; source and
			// maximum queue size are forwarded unchanged.
			this.FireOnDownloadCriticalPerformances(
				new DownloadCriticalPerformancesArgs(downloadCriticalPerformancesSource, maxQueueSize));
		}

		/// <summary>
		/// This method is triggered when the download process was paused in order to save the performance.
		/// </summary>
		protected void NativeMediaSourceDownloadPausedForCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			DownloadCriticalPerformancesSources downloadCriticalPerformancesSource)
		{
			// Download counterpart of the playback-paused handler; only the triggering source is
			// reported.
			this.FireOnDownloadPausedForCriticalPerformances(
				new DownloadPausedForCriticalPerformancesArgs(downloadCriticalPerformancesSource));
		}

		/// <summary>
		/// This method is triggered when the download was paused in order to save the performance
		/// and the conditions for resuming it are fulfilled.
		/// </summary>
		protected void NativeMediaSourceDownloadResumedForCriticalPerformances(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData)
		{
			// Carries no arguments; subscribers learn only that the download resumed.
			this.FireOnDownloadResumedForCriticalPerformances();
		}

		/// <summary>
		/// This method is triggered when the buffer pool gets a buffer for upcoming decoder's yuv image.
		/// </summary>
		protected void NativeMediaSourceGetAndLockVideoRenderingBufferPool(
			MediaSourcePipelineWrapper* pMediaSourcePipeline,
			void* pUserData,
			void** buffer,
			ulong size,
			uint* errorCode)
		{
			*errorCode = this.GetAndLockManagedVideoBuffer(buffer, size);
		}

		/// <summary>
		/// This method is triggered when the buffer pool releases a buffer of decoder's yuv image.
		/// </summary>
		protected void NativeMediaSourceUnlockVideoRenderingBufferPool(
			MediaSourcePipelineWrapper* pMediaSourcePipeline,
			void* pUserData,
			void* buffer,
			uint* errorCode)
		{
			*errorCode = this.UnlockManagedVideoBuffer(buffer);
		}

		/// <summary>
		/// Returns image buffer from buffer pool.
		/// </summary>
		protected uint GetAndLockManagedVideoBuffer(void** buffer, ulong size)
		{
			// This runs on behalf of native code, so every exception is mapped to a return code
			// rather than allowed to cross back into the native caller.
			uint ret = ReturnCodes.SUCCESS;
			try
			{
				// The second argument, 500, is passed to the pool's GetAndLockVideoFrameBuffer; a
				// TimeoutException from it becomes ERROR_TIMED_OUT below.
				var usedFrameBuffer = 
					this.managedBufferPool.GetAndLockVideoFrameBuffer(size, 500);
				if (usedFrameBuffer != null)
				{
					// Native code receives the buffer address without offset.
					// UnlockManagedVideoBuffer later hands the pointer it receives straight to
					// UnlockFrameBuffer.
					IntPtr bufferPtr = usedFrameBuffer.BufferPtrWithoutOffset;
					*buffer = bufferPtr.ToPointer();
				}
				else
				{
					// A null buffer from the pool is reported as ERROR_UNKNOWN, and *buffer is
					// left untouched.
					ret = ReturnCodes.ERROR_UNKNOWN;
				}
			}
			catch (ArgumentException)
			{
				// The specific catches come before the general one; ArgumentException also catches
				// its subclasses such as ArgumentNullException.
				ret = ReturnCodes.ERROR_INVALID_FRAME_SIZE_NEGATIVE_OR_ZERO;
			}
			catch (OverflowException)
			{
				ret = ReturnCodes.ERROR_INVALID_FRAME_SIZE_LEAD_TO_OVERFLOW;
			}
			catch (System.IO.IOException)
			{
				ret = ReturnCodes.ERROR_OUT_OF_MEMORY;
			}
			catch (System.TimeoutException)
			{
				ret = ReturnCodes.ERROR_TIMED_OUT;
			}
			catch (Exception)
			{
				ret = ReturnCodes.ERROR_UNKNOWN;				
			}

			return ret;
		}

		/// <summary>
		/// Release image buffer to buffer pool.
		/// </summary>
		protected uint UnlockManagedVideoBuffer(void* buffer)
		{
			// Like GetAndLockManagedVideoBuffer, this maps every exception to a return code so
			// nothing propagates into native code.
			uint ret = ReturnCodes.SUCCESS;
			try
			{
				// The raw pointer from native code is wrapped as an IntPtr, the form the pool's
				// UnlockFrameBuffer takes.
				IntPtr pPtr = new IntPtr(buffer);
				this.managedBufferPool.UnlockFrameBuffer(pPtr);
			}
			catch (ArgumentException)
			{
				ret = ReturnCodes.ERROR_INVALID_FRAME_SIZE_NEGATIVE_OR_ZERO;
			}
			catch (OverflowException)
			{
				ret = ReturnCodes.ERROR_INVALID_FRAME_SIZE_LEAD_TO_OVERFLOW;
			}
			catch (System.IO.IOException)
			{
				ret = ReturnCodes.ERROR_OUT_OF_MEMORY;
			}
			catch (Exception)
			{
				ret = ReturnCodes.ERROR_UNKNOWN;				
			}

			return ret;
		}

		/// <summary>
		/// Detach all native event handlers to prevent freeing a registered delegates.
		/// </summary>
		protected void DetachAllNativeEventHandlers()
		{
			// The field is read once into a local so the null check and the native call use the
			// same value.
			MediaSourcePipelineWrapper* temp = m_mediaSourcePipeline;
			if (temp != null)
			{
				Internal.MediaSourcePipeline_DetachAllNativeEventHandlers(temp);
			}
		}

		#endregion

		#region Exception handling

		/// <summary>
		/// Declared with new, so it hides the base method and is reached only through calls made on
		/// this type, such as ThrowExceptionAndLogMessage.
		/// </summary>
		protected new void ThrowException(uint errorCode, string message)
		{
			if (errorCode != ReturnCodes.SUCCESS)
			{
				// Force throwing an RtspException on rtsp errors.
				if (errorCode >= ReturnCodes.RTSP_MIN_ERROR_STATUS_CODE && errorCode <= ReturnCodes.RTSP_MAX_STATUS_CODE)
				{
					throw new RtspException(message, errorCode);
				}

				switch (errorCode)
				{
					case ReturnCodes.ERROR_BAD_ALLOC:
						throw new BadAllocException(message);

					case ReturnCodes.ERROR_BUFFER_TOO_SHORT:
						throw new BufferTooShortException(message);

					case ReturnCodes.ERROR_INVALID_BUFFER:
						throw new InvalidBufferException(message);

					case ReturnCodes.ERROR_ARGUMENT_NULL:
						throw new ArgumentNullException(message);

					case ReturnCodes.ERROR_INVALID_ARGUMENT:
						throw new ArgumentException(message);

					case ReturnCodes.ERROR_NOT_INIT:
						throw new NotInitException(message);

					case ReturnCodes.ERROR_OPERATION_NOT_VALID:
						throw new InvalidOperationException(message);

					case ReturnCodes.ERROR_OPERATION_NOT_SUPPORTED:
						throw new UnsupportedCommandException(message);

					case ReturnCodes.ERROR_TIMED_OUT:
						throw new TimeoutException(message);

					case ReturnCodes.ERROR_NO_SUBSESSIONS:
						throw new NoSubsessionsException(message);

					case ReturnCodes.ERROR_CODEC_NOT_SUPPORTED:
						// The exception is built with VideoCodecIds.Undefined because the return
						// code alone does not identify a codec.
						throw new Spark.Interop.MediaData.Exceptions.VideoCodecNotSupportedException(VideoCodecIds.Undefined, message);

					default:
						break;
				}

				// Any non-success code that is neither in the RTSP range nor listed in the switch
				// ends as a plain Exception carrying the message.
				throw new Exception(message);
			}            
		}

		protected new void ThrowExceptionAndLogMessage(uint errorCode, string message)
		{
			// This only forwards to ThrowException; nothing is logged here.
			this.ThrowException(errorCode, message);
		}

		protected void EnsureIsInit(string errorMessageIfNotInit)
		{
			if (!this.IsInit)
			{
				throw new NotInitException(errorMessageIfNotInit);
			}
		}

		protected void EnsureIsNotFailed(uint errorCode, string errorMessageIfFailed)
		{
			// Transient codes are ignored; all others go to ThrowException, which throws for
			// anything except SUCCESS.
			if (Internal.IsTransientReturnCode(errorCode) == false)
			{
				this.ThrowExceptionAndLogMessage(errorCode, errorMessageIfFailed);
			}				
		}

		protected void EnsureArgumentIsNotNull(object argument, string errorMessageIfNull)
		{
			// The message is used as the ArgumentNullException parameter name, since that is what
			// the single-string constructor takes.
			if (argument == null)
			{
				throw new ArgumentNullException(errorMessageIfNull);
			}
		}
		#endregion

		#region Dispose.

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(
			[MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing true, InternalDispose() also sets the disposed flag; the finalizer
			// path calls InternalDispose(false), which does not.
			if (disposing)
			{
				// Release the unmanaged resources and dispose all other objects which this object owns.
				try
				{
					InternalDispose();
				}
				finally
				{
					// The finally block ensures the base class is disposed even when native
					// cleanup throws.
					base.Dispose(true);
				}
			}
			else
			{
				// Release the unmanaged resources only.
				try
				{
					// The finalizer path still detaches native handlers and runs Cleanup, so the
					// native wrapper and the GCHandles are released here too.
					InternalDispose(false);
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion
	}
}
