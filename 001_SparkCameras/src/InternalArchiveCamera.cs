using System;
using log4net;
using Spark.Client.Sdk;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Interop.MediaData;
using Spark.Localization;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;

namespace Spark.Cameras
{
	/// <summary>
	/// Internal archive camera extension.
	/// </summary>
	internal class InternalArchiveCamera
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(InternalArchiveCamera));

		#region Protected fields

		protected readonly AbstractArchiveCamera abstractCamera;
		protected readonly IBaseMediaSourceResolver resolver;
		protected readonly IDevice camera;

		protected double lastFpsValue;

		#endregion // Protected fields

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="abstractCamera">Abstract camera object.</param>
		/// <param name="resolver">Media source resolver.</param>
		/// <param name="camera">Camera.</param>
		public InternalArchiveCamera(
			AbstractArchiveCamera abstractCamera,
			IBaseMediaSourceResolver resolver,
			IDevice camera
		)
		{
			this.abstractCamera = abstractCamera;
			this.resolver = resolver;
			this.camera = camera;
			lastFpsValue = -1;
		}

		#endregion // Constructor

		#region Public methods

		/// <summary>
		/// Resolves the base media source.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="fps">Frames per second rate.</param>
		/// <param name="thumbnailsNumber">Thumbnails number.</param>
		/// <exception cref="System.ArgumentException">
		/// Encoder is expected to be recorded on archived camera
		/// </exception>
		public virtual void ResolveBaseMediaSource(
			Guid encoderUid,
			Recording recording,
			double fps = -1,
			uint thumbnailsNumber = 0
		)
		{
			EnsureEncoderType(encoderUid);

			IRecordedStream archiveEncoder = FindEncoder(encoderUid);

			abstractCamera.PreviousEncoder = abstractCamera.CurrentEncoder;
			abstractCamera.CurrentEncoder = archiveEncoder;

			abstractCamera.SetCurrentEncoderParameters(recording, fps, thumbnailsNumber);

			abstractCamera.CurrentRecording = recording;

			abstractCamera.baseMediaSource = resolver.ResolveTransient(abstractCamera.CurrentEncoder.Uid, new AcquisitionParameters());
		}

		/// <summary>
		/// Builds the base media source.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="fps">Frames per second rate.</param>
		protected virtual void BuildBaseMediaSource(
			Guid encoderUid,
			Recording recording,
			double fps = -1
		)
		{
			if ((abstractCamera.CurrentEncoder == null)
			|| ((abstractCamera.CurrentEncoder.Uid != encoderUid)
			||  ((abstractCamera.CurrentRecording != null) && (!abstractCamera.CurrentRecording.IsTheSameRecording(recording)))
			||  ((abstractCamera.CurrentRecording == null) || (lastFpsValue != fps))))
			{
				if (abstractCamera.baseMediaSource != null)
				{
					abstractCamera.DetachBaseMediaSourceEvents();
					abstractCamera.ReleaseBaseMediaSource();
				}

				lastFpsValue = fps;

				// Do not supply thumbnails, if thumbnails are not to play
				ResolveBaseMediaSource(encoderUid, recording, fps);

				abstractCamera.AttachBaseMediaSourceEvents();
			}
			else
			{
				abstractCamera.CurrentRecording = recording;
			}
		}

		/// <summary>
		/// Plays from specified encoder.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="scale">The scale.</param>
		public void Play(Guid encoderUid, Recording recording, float scale = 1.0f)
		{
			EnsureEncoderType(encoderUid);

			BuildBaseMediaSource(encoderUid, recording);

			log.InfoFormat(Strings.MediaSourcePlayingInterval,
				camera.Name,
				abstractCamera.CurrentEncoder.Name,
				"----", "----", scale
			);

			try
			{
				abstractCamera.baseMediaSource.Play(scale);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Plays from specified encoder over specified interval.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="scale">The scale.</param>
		public void Play(Guid encoderUid, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1.0f)
		{
			EnsureEncoderType(encoderUid);

			BuildBaseMediaSource(encoderUid, recording);

			log.InfoFormat(Strings.MediaSourcePlayingInterval,
				camera.Name,
				abstractCamera.CurrentEncoder.Name,
				startTime.HasValue ? startTime.ToString() : "----",
				stopTime.HasValue ? stopTime.ToString() : "----",
				scale
			);

			try
			{
				abstractCamera.baseMediaSource.Play(startTime, stopTime, scale);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Play.
		/// </summary>
		public void Play()
		{
			try
			{
				abstractCamera.baseMediaSource.Play();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Pause.
		/// </summary>
		public void Pause()
		{
			try
			{
				abstractCamera.baseMediaSource.Pause();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Stop.
		/// </summary>
		public void Stop()
		{
			try
			{
				abstractCamera.baseMediaSource.Stop();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Blocks until playback is stopped.
		/// </summary>
		/// <exception cref="System.ApplicationException">
		/// Exception if stop was failed.
		/// </exception>
		public void WaitForStop()
		{
			try
			{
				abstractCamera.baseMediaSource.WaitForStop();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		#region Download

		/// <summary>
		/// Download.
		/// </summary>
		/// <exception cref="System.ApplicationException">
		/// Exception if download was failed.
		/// </exception>
		public void Download()
		{
			if (abstractCamera.IsInDownload)
			{
				if (abstractCamera.IsPaused)
				{
					abstractCamera.baseMediaSource.Download();
				}
			}
		}

		/// <summary>
		/// Download.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="parameters">Parameters.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="fps">Frames per second rate.</param>
		/// <exception cref="System.ApplicationException">
		/// Exception if download was failed.
		/// </exception>
		public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1.0f, double fps = -1)
		{
			EnsureEncoderType(encoderUid);

			BuildBaseMediaSource(encoderUid, recording, fps);

			log.InfoFormat(Strings.MediaSourceDownloadingInterval,
				camera.Name,
				abstractCamera.CurrentEncoder.Name,
				recording.Id,
				"----",
				"----",
				scale
			);

			try
			{
				abstractCamera.baseMediaSource.Download(parameters, scale);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Download.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="parameters">Parameters.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="scale">The scale.</param>
		/// <param name="fps">Frames per second rate.</param>
		/// <exception cref="System.ApplicationException">
		/// Exception if download was failed.
		/// </exception>
		public void Download(
			Guid encoderUid,
			DownloadParameters parameters,
			Recording recording,
			DateTime? startTime = null,
			DateTime? stopTime = null,
			float scale = 1.0f,
			double fps = -1
		)
		{
			EnsureEncoderType(encoderUid);

			BuildBaseMediaSource(encoderUid, recording, fps);

			log.InfoFormat(Strings.MediaSourceDownloadingInterval,
				camera.Name,
				abstractCamera.CurrentEncoder.Name,
				recording.Id,
				startTime.HasValue ? startTime.Value.ToString(Strings.DateTimeAccurateDebugStringFormat) : "----",
				stopTime.HasValue ? stopTime.Value.ToString(Strings.DateTimeAccurateDebugStringFormat) : "----",
				scale
			);

			try
			{
				abstractCamera.baseMediaSource.Download(parameters, startTime, stopTime, scale);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Stop download.
		/// </summary>
		public void StopDownload()
		{
			try
			{
				if (abstractCamera.IsInDownload)
				{
					abstractCamera.baseMediaSource.StopDownload();
				}
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Blocks until download has finish.
		/// </summary>
		public void WaitForStopDownload()
		{
			try
			{
				if (abstractCamera.IsInDownload)
				{
					abstractCamera.baseMediaSource.WaitForStopDownload();
				}
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		#endregion // Download

		#region Thumbnails

		/// <summary>
		/// Downloads thumbnails for supplied recording.
		/// </summary>
		/// <param name="recording">Recording.</param>
		/// <param name="thumbnailsNumber">Thumbnails number.</param>
		public void DownloadThumbnails(Recording recording, uint thumbnailsNumber = 0)
		{
			EnsureThumbnailsAreSupported();

			resolveThumbnailsMediaSource(recording, thumbnailsNumber);

			try
			{
				if (thumbnailsNumber == 0)
				{
					log.Info(string.Format(
						Strings.MediaSourcePlayingAllThumbnails, camera.Name));
				}
				else
				{
					log.Info(string.Format(
						Strings.MediaSourcePlayingThumbnails, camera.Name, thumbnailsNumber));
				}

				abstractCamera.baseMediaSource.Play();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Downloads thumbnails for supplied recording over specified interval.
		/// </summary>
		/// <param name="recording">Recording.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="thumbnailsNumber">Thumbnails number.</param>
		public void DownloadThumbnails(Recording recording, DateTime? startTime = null, DateTime? stopTime = null, uint thumbnailsNumber = 0)
		{
			EnsureThumbnailsAreSupported();

			resolveThumbnailsMediaSource(recording, thumbnailsNumber);

			try
			{
				if (thumbnailsNumber == 0)
				{
					log.Info(string.Format(
						Strings.MediaSourcePlayingAllThumbnailsInterval,
						camera.Name,
						startTime.HasValue ? startTime.ToString() : "----",
						stopTime.HasValue ? stopTime.ToString() : "----")
					);
				}
				else
				{
					log.Info(string.Format(
						Strings.MediaSourcePlayingThumbnailsInterval,
						camera.Name,
						thumbnailsNumber,
						startTime.HasValue ? startTime.Value.ToString(Strings.DateTimeAccurateDebugStringFormat) : "----",
						stopTime.HasValue ? stopTime.Value.ToString(Strings.DateTimeAccurateDebugStringFormat) : "----")
					);
				}

				abstractCamera.baseMediaSource.Play(startTime, stopTime, 1.0f);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Resolves MediaSource for thumbnails.
		/// </summary>
		/// <param name="recording">Recording.</param>
		/// <param name="thumbnailsNumber">Thumbnails number.</param>
		private void resolveThumbnailsMediaSource(Recording recording, uint thumbnailsNumber = 0)
		{
		}

		#endregion // Thumbnails

		#region GetFrame

		/// <summary>
		/// Get previous frame.
		/// </summary>
		public void GetPreviousFrame()
		{
			try
			{
				abstractCamera.baseMediaSource.GetPreviousFrame();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Get next frame.
		/// </summary>
		public void GetNextFrame()
		{
			try
			{
				abstractCamera.baseMediaSource.GetNextFrame();
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		/// <summary>
		/// Get frame.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recording">Recording.</param>
		/// <param name="timestamp">The timestamp.</param>
		public void GetFrame(Guid encoderUid, Recording recording, DateTime timestamp)
		{
			EnsureEncoderType(encoderUid);

			BuildBaseMediaSource(encoderUid, recording);

			log.DebugFormat(
				Strings.MediaSourceGetFrameTimestamp,
				timestamp.ToString(Strings.DateTimeAccurateDebugStringFormat),
				camera.Name,
				abstractCamera.CurrentEncoder.Name);

			try
			{
				abstractCamera.baseMediaSource.GetFrame(timestamp);
			}
			catch (Exception exc)
			{
				log.Error(exc.Message, exc);
				throw;
			}
		}

		#endregion // GetFrame

		#endregion // Public methods

		#region Public virtual methods

		#region GetArchive

		/// <summary>
		/// Gets stream segments from Archive for all available MediaSource streams.
		/// Specifies continuous streams, which has not been exported yet.
		/// </summary>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchive()
		{
			return (new Stream[] { });
		}

		/// <summary>
		/// Gets stream segments from Archive for L3D media source specified by encoder uid.
		/// Specifies continuous streams, which has not been exported yet.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchive(Guid encoderUid)
		{
			return (new Stream());
		}

		/// <summary>
		/// Gets stream segments from Archive for all available MediaSource streams over specified interval.
		/// Specifies continuous streams, which has not been exported yet.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
		{
			return (new Stream[]{});
		}

		/// <summary>
		/// Gets stream segments from Archive for L3D media source specified by encoder uid over specified interval.
		/// Specifies continuous streams, which has not been exported yet.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime)
		{
			return new Stream();
		}

		/// <summary>
		/// Gets thumbnail segments from Archive for all available thumbnails media sources.
		/// Series, which has not been unwind yet are specified as trailing.
		/// </summary>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetThumbnails()
		{
			return (new Stream());
		}

		/// <summary>
		/// Gets thumbnails segments from Archive for all available thumbnails media sources over specified interval.
		/// Series, which has not been unwind yet are specified as trailing.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetThumbnails(DateTime? startTime, DateTime? stopTime)
		{
			return (new Stream());
		}

		#endregion // GetArchive

		#region GetArchiveFirst

		/// <summary>
		/// Gets first fn segments from Archive for all media sources.
		/// </summary>
		/// <param name="fn">First FN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchiveFirst(uint fn)
		{
			return (new Stream[]{});
		}

		/// <summary>
		/// Gets first fn segments from Archive for media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="fn">First FN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchiveFirst(Guid encoderUid, uint fn)
		{
			return (new Stream());
		}

		/// <summary>
		/// Gets first fn segments from Archive over specified interval for media sources.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="fn">First FN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
		{
			return (new Stream[]{});
		}

		/// <summary>
		/// Gets first fn segments from Archive over specified interval for media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="fn">First FN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn)
		{
			return new Stream();
		}

		#endregion // GetArchiveFirst

		#region GetArchiveLast

		/// <summary>
		/// Gets last ln segments from Archive for all media sources.
		/// </summary>
		/// <param name="ln">Last LN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchiveLast(uint ln)
		{
			return (new Stream[]{});
		}

		/// <summary>
		/// Gets last ln segments from Archive for media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="ln">Last LN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchiveLast(Guid encoderUid, uint ln)
		{
			return (new Stream());
		}

		/// <summary>
		/// Gets last ln segments from Archive over specified interval for all media sources.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="ln">Last LN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
		{
			return (new Stream[]{});
		}

		/// <summary>
		/// Gets last ln segments from Archive over specified interval for media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="startTime">Start time.</param>
		/// <param name="stopTime">Stop time.</param>
		/// <param name="ln">Last LN.</param>
		/// <returns>
		/// Result array of GetArchiveResult.
		/// </returns>
		public virtual Stream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln)
		{
			return new Stream();
		}

		#endregion // GetArchiveLast

		#region GetArchiveState

		/// <summary>
		/// Gets stream statistics from Archive for all available MediaSource streams..
		/// </summary>
		/// <returns>
		/// GetArchiveStateResult array.
		/// </returns>
		public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState()
		{
			return new Spark.Sdk.Cameras.Streams.ArchiveState.Stream[] { };
		}

		/// <summary>
		/// Gets stream statistics from Archive for L3D media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <returns>
		/// GetArchiveStateResult array.
		/// </returns>
		public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(Guid encoderUid)
		{
			return (new Spark.Sdk.Cameras.Streams.ArchiveState.Stream());
		}

		#endregion // GetArchiveState

		#region GetRecordingSnapshot

		/// <summary>
		/// Gets the recording snapshot for supplied encoder of the media source.
		/// Returned image could be represented as a data backed with System.IO.Stream from any required format (JPEG, TIFF, PNG etc.).
		/// Image format is determined by the client. If client doesn't supply a format then 
		/// the image will be coded to JPEG form by default.
		/// </summary>
		/// <param name="encoderUid">The encoder uid.</param>
		/// <param name="recording">The recording.</param>
		/// <param name="timestamp">The timestamp.</param>
		/// <returns>The RecordingSnapshotData.</returns>
		public virtual System.IO.Stream GetRecordingSnapshot(Guid encoderUid, Recording recording, DateTime timestamp)
		{
			return null;
		}

		/// <summary>
		/// Gets the recording snapshot for supplied encoder of the media source.
		/// Returned image is represented as a raw bytes (RecordingSnapshotData) and formed according to the current settings of streams file.
		/// </summary>
		/// <param name="encoderUid">The encoder uid.</param>
		/// <param name="recording">The recording.</param>
		/// <param name="timestamp">The timestamp.</param>
		/// <returns>The RecordingSnapshotData.</returns>
		public virtual RecordingSnapshotData GetRecordingSnapshotData(Guid encoderUid, Recording recording, DateTime timestamp)
		{
			return (new RecordingSnapshotData());
		}

		#endregion // GetRecordingSnapshot

		#region GetRecordingControl

		/// <summary>
		/// Gets stream statistics from RecordingControl for all available MediaSource streams..
		/// </summary>
		/// <returns>
		/// RecordingControlResult array.
		/// </returns>
		public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl()
		{
			return new Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] {};
		}

		/// <summary>
		/// Gets stream statistics from RecordingControl for L3D media source specified by encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <returns>
		/// RecordingControlResult array.
		/// </returns>
		public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(Guid encoderUid)
		{
			return (new Spark.Sdk.Cameras.Streams.RecordingControl.Stream());
		}

		#endregion // GetRecordingControl

		#region DoRecordingControl

		/// <summary>
		/// Performs recording control action, described by recordingCommand.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <param name="recordingCommand">Recording command.</param>
		/// <param name="recordingContext">Recording context, for example: expiration date etc.</param>
		/// <param name="delay">Delay.</param>
		/// <exception cref="System.ArgumentException">
		/// Encoder is expected to be recordable on recordable camera
		/// </exception>
		public virtual void DoRecordingControl(
			Guid encoderUid,
			RecordingCommand recordingCommand,
			RecordingContext recordingContext,
			TimeSpan delay
		)
		{
		}

		#endregion // DoRecordingControl

		#endregion // Public virtual methods

		#region Protected methods

		/// <summary>
		/// Checks whether encoder with specified is supported to be archiving streams.
		/// Throws exception if not.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		protected void EnsureEncoderType(Guid encoderUid)
		{
			throw new ArgumentException(string.Format(
				Strings.MediaSourceEncoderTypeIsNotRecorded, encoderUid));
		}

		/// <summary>
		/// Ensures thumbnails are supported.
		/// </summary>
		/// <exception cref="NotSupportedException">Camera {0} doesn't support thumbnails.</exception>
		protected void EnsureThumbnailsAreSupported()
		{
			throw new NotSupportedException(string.Format(
				Strings.ThumbnailsNotSupported, camera.Name));
		}

		/// <summary>
		/// Finds archive encoder by supplied encoder uid.
		/// </summary>
		/// <param name="encoderUid">Encoder uid.</param>
		/// <returns>Encoder.</returns>
		protected IRecordedStream FindEncoder(Guid encoderUid)
		{
			return (null);
		}

		#endregion // Protected methods
	}
}
