using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Spark.Media;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources.Wrapper;
using Spark.Interop.MediaSources.Helpers;
using Spark.Utils.Exceptions;
using Cpp = Spark.Utils.Cpp;

namespace Spark.Interop.MediaSources
{
	public unsafe partial class MediaSourcePipelineNet : AbstractMediaSource, IDisposable
	{
		#region Initialization

		/// <summary>
		/// Creates the native pipeline with this object's callbacks and hands it the acquisition parameters.
		/// </summary>
		protected virtual void Init(AcquisitionParameters parameters)
		{
			this.EnsureArgumentIsNotNull(parameters, "Init(AcquisitionParameters parameters) - parameters cannot be null");

			var callbacks = new MediaSourcePipelineCallbacks();
			callbacks.Start = Keep(ref nativeMediaSourceStartDelegate, ref nativeMediaSourceStartDelegateHandle, NativeMediaSourceStart);
			callbacks.Stop = Keep(ref nativeMediaSourceStopDelegate, ref nativeMediaSourceStopDelegateHandle, NativeMediaSourceStop);
			callbacks.Pause = Keep(ref nativeMediaSourcePauseDelegate, ref nativeMediaSourcePauseDelegateHandle, NativeMediaSourcePause);
			callbacks.Error = Keep(ref nativeMediaSourceErrorDelegate, ref nativeMediaSourceErrorDelegateHandle, NativeMediaSourceError);
			callbacks.DownloadError = Keep(ref nativeMediaSourceDownloadErrorDelegate, ref nativeMediaSourceDownloadErrorDelegateHandle, NativeMediaSourceDownloadError);
			callbacks.RenderVideoFrame = Keep(ref nativeMediaSourceRenderVideoFrameDelegate, ref nativeMediaSourceRenderVideoFrameDelegateHandle, NativeMediaSourceRenderVideoFrame);
			callbacks.RenderHwVideoFrame = Keep(ref nativeMediaSourceRenderHwVideoFrameDelegate, ref nativeMediaSourceRenderHwVideoFrameDelegateHandle, NativeMediaSourceRenderHwVideoFrame);
			callbacks.FrameCorruptedOrNotFound = Keep(ref nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegate, ref nativeMediaSourceVideoFrameCorruptedOrNotFoundDelegateHandle, NativeMediaSourceFrameCorruptedOrNotFound);
			callbacks.FirstMediaBufferDownloaded = Keep(ref nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegate, ref nativeMediaSourceFirstMediaBufferDownloadedCallbackDelegateHandle, NativeMediaSourceFirstMediaBufferDownloaded);
			callbacks.AcquisitionStatisticsUpdated = Keep(ref nativeMediaSourceAcquisitionStatisticsUpdatedDelegate, ref nativeMediaSourceAcquisitionStatisticsUpdatedDelegateHandle, NativeMediaSourceAcquisitionStatisticsUpdated);
			callbacks.StatusChanged = Keep(ref nativeMediaSourceStatusChangedDelegate, ref nativeMediaSourceStatusChangedDelegateHandle, NativeMediaSourceStatusChanged);
			callbacks.AdditionalMediaSourceStatusChanged = Keep(ref nativeAdditionalMediaSourceStatusChangedDelegate, ref nativeAdditionalMediaSourceStatusChangedDelegateHandle, NativeAdditionalMediaSourceStatusChanged);
			callbacks.AdditionalMediaSourceOutOfSync = Keep(ref nativeAdditionalMediaSourceOutOfSyncDelegate, ref nativeAdditionalMediaSourceOutOfSyncDelegateHandle, NativeAdditionalMediaSourceOutOfSync);
			callbacks.MediaStreamInfoChanged = Keep(ref nativeMediaSourceMediaStreamInfoChangedDelegate, ref nativeMediaSourceMediaStreamInfoChangedDelegateHandle, NativeMediaSourceMediaStreamInfoChanged);
			callbacks.DownloadStatisticsUpdated = Keep(ref nativeMediaSourceDownloadStatisticsUpdatedDelegate, ref nativeMediaSourceDownloadStatisticsUpdatedDelegateHandle, NativeMediaSourceDownloadStatisticsUpdated);
			callbacks.PlaybackCriticalPerformances = Keep(ref nativeMediaSourcePlaybackCriticalPerformancesDelegate, ref nativeMediaSourcePlaybackCriticalPerformancesDelegateHandle, NativeMediaSourcePlaybackCriticalPerformances);
			callbacks.PlaybackPausedForCriticalPerformances = Keep(ref nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegate, ref nativeMediaSourcePlaybackPausedForCriticalPerformancesDelegateHandle, NativeMediaSourcePlaybackPausedForCriticalPerformances);
			callbacks.PlaybackResumedForCriticalPerformances = Keep(ref nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegate, ref nativeMediaSourcePlaybackResumedForCriticalPerformancesDelegateHandle, NativeMediaSourcePlaybackResumedForCriticalPerformances);
			callbacks.DownloadCriticalPerformances = Keep(ref nativeMediaSourceDownloadCriticalPerformancesDelegate, ref nativeMediaSourceDownloadCriticalPerformancesDelegateHandle, NativeMediaSourceDownloadCriticalPerformances);
			callbacks.DownloadPausedForCriticalPerformances = Keep(ref nativeMediaSourceDownloadPausedForCriticalPerformancesDelegate, ref nativeMediaSourceDownloadPausedForCriticalPerformancesDelegateHandle, NativeMediaSourceDownloadPausedForCriticalPerformances);
			callbacks.DownloadResumedForCriticalPerformances = Keep(ref nativeMediaSourceDownloadResumedForCriticalPerformancesDelegate, ref nativeMediaSourceDownloadResumedForCriticalPerformancesDelegateHandle, NativeMediaSourceDownloadResumedForCriticalPerformances);
			callbacks.GetAndLockVideoRenderingBufferPool = Keep(ref nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegate, ref nativeMediaSourceGetAndLockVideoRenderingBufferPoolDelegateHandle, NativeMediaSourceGetAndLockVideoRenderingBufferPool);
			callbacks.UnlockVideoRenderingBufferPool = Keep(ref nativeMediaSourceUnlockVideoRenderingBufferPoolDelegate, ref nativeMediaSourceUnlockVideoRenderingBufferPoolDelegateHandle, NativeMediaSourceUnlockVideoRenderingBufferPool);

			m_mediaSourcePipeline = Internal.NewMediaSourcePipelineWrapper(callbacks, null);
			if (m_mediaSourcePipeline == null)
			{
				throw new BadAllocException(String.Format("Init() - failed to create the native media source - [MediaSource id = {0}]", Uid));
			}

			this.CheckAndSetMediaSourceParameters();
		}

		/// <summary>
		/// Keeps the delegate and a handle on it for as long as the native side may call it.
		/// </summary>
		private static T Keep<T>(ref T field, ref GCHandle handle, T callback) where T : class
		{
			field = callback;
			handle = GCHandle.Alloc(callback);
			return callback;
		}

		/// <summary>
		/// Hands the current acquisition parameters to the native pipeline.
		/// </summary>
		protected void CheckAndSetMediaSourceParameters()
		{
			AcquisitionParameters parameters = this.Parameters;
			this.EnsureArgumentIsNotNull(parameters.MainMediaSourceParameters, 
				String.Format("CheckAndSetMediaSourceParameters() - the main media source parameters cannot be null - [MediaSource id = {0}]", Uid));

			uint errorCode = Internal.MediaSourcePipeline_SetMediaSourceParameters(
				m_mediaSourcePipeline,
				parameters.MainMediaSourceParameters,
				Convert.ToPixelFormat(parameters.DecodedFramePixelFormat),
				parameters.VideoDecodersQueueSize,
				parameters.VideoMediaSourcesParameters.Count,
				parameters.MetadataMediaSourcesParameters.Count);
			string errorMessage = String.Format("CheckAndSetMediaSourceParameters() - failed to set the media source parameters, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
		}

		/// <summary>
		/// Describes an error code by the name of its <see cref="ReturnCodes"/> constant.
		/// </summary>
		protected static string GetErrorMessage(uint errorCode)
		{
			FieldInfo field = typeof(ReturnCodes)
				.GetFields(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(f => f.IsLiteral && f.FieldType == typeof(uint) && (uint)f.GetRawConstantValue() == errorCode);
			if (field != null)
			{
				return field.Name;
			}
			if (ReturnCodes.IsRtspStatusCode(errorCode))
			{
				return String.Format("RTSP status {0}", errorCode - ReturnCodes.RTSP_MIN_STATUS_CODE + 100);
			}
			if (ReturnCodes.IsSocketError(errorCode))
			{
				return String.Format("socket error {0}", errorCode - ReturnCodes.SOCKET_ERROR_OFFSET);
			}
			return String.Format("unknown error {0}", errorCode);
		}

		#endregion

		#region Download

		public override void Download(DownloadParameters parameters, DateTime? startTime, DateTime? stopTime, float scale)
		{
			string errorMessageId = String.Format("Download(DownloadParameters parameters, DateTime startTime, DateTime stopTime) - failed to download, the current object is not initialized - [MediaSource id = {0}]", Uid);
			this.EnsureIsInit(errorMessageId);
			this.EnsureArgumentIsNotNull(parameters, "Download(DownloadParameters parameters, DateTime startTime, DateTime stopTime) - parameters cannot be null");

			if (this.IsStopped)
			{
				this.CheckAndSetMediaSourceParameters();
			}

			Cpp.DateTime* cppStartTime = Convert.ToDateTimeCppPtr(startTime);
			Cpp.DateTime* cppStopTime = Convert.ToDateTimeCppPtr(stopTime);

			uint errorCode = Internal.MediaSourcePipeline_Download(m_mediaSourcePipeline, parameters.Serialize(), cppStartTime, cppStopTime, scale);

			if (cppStartTime != null)
			{
				Internal.delete(cppStartTime, 8ul);
			}
			if (cppStopTime != null)
			{
				Internal.delete(cppStopTime, 8ul);
			}

			string errorMessage = String.Format("Download(DownloadParameters parameters, DateTime startTime, DateTime stopTime) - failed to download, error code = {0} - error description = {1} - [MediaSource id = {2}]", errorCode, GetErrorMessage(errorCode), Uid);
			this.EnsureIsNotFailed(errorCode, errorMessage);
			this.DownloadParameters = parameters;
		}

		#endregion

		#region Native callbacks

		/// <summary>
		/// A decoded frame is in a buffer lent by the managed pool: it is copied into a frame buffer the receivers own.
		/// </summary>
		protected void NativeMediaSourceRenderVideoFrame(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			void* buffer,
			ulong size,
			uint width,
			uint height,
			uint stride,
			Spark.Media.PixelFormats pixelFormat,
			Cpp.DateTime* utcFrameTime,
			double normalPlayTime,
			uint frameIndex)
		{
			var frame = new VideoFrameBuffer(width, height, Convert.ToPixelFormat(pixelFormat));
			using (var mapped = frame.LockWrite())
			{
				ulong length = Math.Min(size, frame.TotalSize);
				Buffer.MemoryCopy(buffer, mapped.Value.Scan0PtrWithoutOffset.ToPointer(), frame.TotalSize, length);
			}
			frame.UtcFrameTime = Convert.ToDateTime(utcFrameTime);
			frame.NormalPlayTime = normalPlayTime;
			frame.FrameIndex = frameIndex;

			this.FireOnNewVideoFrameBuffer(new VideoFrameBufferArgs(frame));
		}

		protected void NativeMediaSourceRenderHwVideoFrame(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			HwRenderingVideoFrameWrapper* frame)
		{
			this.FireOnNewHwVideoFrame(new HwVideoFrameArgs(new HwRenderingVideoFrame(frame)));
		}

		protected void NativeMediaSourceFrameCorruptedOrNotFound(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			Cpp.DateTime* utcFrameTime)
		{
			this.FireOnVideoFrameCorruptedOrNotFound(new VideoFrameCorruptedOrNotFoundArgs(Convert.ToDateTime(utcFrameTime)));
		}

		protected void NativeMediaSourceFirstMediaBufferDownloaded(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			Cpp.DateTime* utcFrameTime)
		{
			this.FireOnFirstMediaBufferDownloaded(new FirstMediaBufferDownloadedArgs(Convert.ToDateTime(utcFrameTime)));
		}

		protected void NativeMediaSourceAcquisitionStatisticsUpdated(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			double bandwidth,
			double streamFps)
		{
			this.FireOnStatisticsUpdated(new StatisticsArgs(bandwidth, streamFps));
		}

		protected void NativeMediaSourceMediaStreamInfoChanged(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			uint width,
			uint height,
			double fps,
			double duration)
		{
			var info = new MediaStreamInfo();
			info.VideoStreams.Add(Uid.ToString(), new VideoStream { FrameWidth = width, FrameHeight = height, Fps = fps });
			info.Duration = duration;
			this.FireOnMediaStreamInfoChanged(new MediaStreamInfoArgs(info));
		}

		protected void NativeMediaSourceDownloadStatisticsUpdated(
			MediaSourcePipelineWrapper* mediaSource,
			void* userData,
			double bandwidth,
			double streamFps,
			double writeBandwidth,
			double percentage,
			Cpp.TimeSpan* downloadedStreamDuration,
			Cpp.TimeSpan* remainingTime,
			uint lastDownloadedFrameIndex,
			Cpp.DateTime* lastDownloadedUtcFrameTime)
		{
			this.FireOnDownloadStatisticsUpdated(new DownloadStatisticsArgs(bandwidth, streamFps, writeBandwidth, percentage,
				Convert.ToTimeSpan(downloadedStreamDuration), Convert.ToTimeSpan(remainingTime),
				lastDownloadedFrameIndex, Convert.ToDateTime(lastDownloadedUtcFrameTime)));
		}

		#endregion
	}
}
