namespace Spark.Cameras
{
    using System;
    using System.Linq;
    using Spark.Cameras.MediaSources;
    using Spark.Cameras.Services.FirmwareUpgrade;
    using Spark.Cameras.Services.NetworkParametersChangeMonitor;
    using Spark.Cameras.Services.Reboot;
    using Spark.Interop.MediaData;
    using Spark.Media;
    using Spark.Sdk.Cameras.Streams.Archive;
    using Spark.Sdk.Cameras.Streams.RecordingControl;
    using Spark.Client.Sdk;
    using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
    using ArchiveStream = Spark.Sdk.Cameras.Streams.Archive.Stream;
    using ArchiveStateStream = Spark.Sdk.Cameras.Streams.ArchiveState.Stream;
    using RecordingControlStream = Spark.Sdk.Cameras.Streams.RecordingControl.Stream;

    /// <summary>
    /// Spark protocol camera realization.
    /// </summary>
    public class SparkProtocolCamera : AbstractArchiveCamera, ILiveCamera
    {
        /// <summary>
        /// Internal <see cref="InternalLiveCamera"/> instance.
        /// </summary>
        private readonly InternalLiveCamera internalLiveCamera;

        /// <summary>
        /// Internal <see cref="InternalSparkProtocolArchiveCamera"/> instance.
        /// </summary>
        private readonly InternalSparkProtocolArchiveCamera internalArchiveCamera;

        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="camera"><see cref="IDevice"/> instance.</param>
        /// <param name="resolver"><see cref="IBaseMediaSource"/> instance.</param>
        /// <param name="manager"><see cref="IMediaSourcesManager"/> instance.</param>
        public SparkProtocolCamera(IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            ISdkFactory sdkFactory,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
            : base(camera, resolver, manager, firmwareUpgradeProcessFactory,
                networkParametersChangeProcessFactory, rebootProcessFactory)
        {
            internalLiveCamera = new InternalLiveCamera(this, resolver, camera, manager);
            internalArchiveCamera = new InternalSparkProtocolArchiveCamera(this, resolver, camera);
            disposed = false;
        }

        /// <summary>
        /// Indicates whether the underlying <see cref="IDevice"/> supports virtual PZT.
        /// </summary>
        public override bool IsVirtualPtzSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the underlying <see cref="IDevice"/> supports thumbnails.
        /// </summary>
        public bool AreThumbnailsSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates whether the underlying device supports manual recordings.
        /// </summary>
        public override bool IsManualRecordingSupported
        {
            get { return HasArchive; }
        }

        /// <summary>
        /// Indicates whether the underlying <see cref="IDevice"/> has archive.
        /// </summary>
        public override bool HasArchive
        {
            get { return false; }
        }


        /// <summary>
        /// Starts live media data.
        /// </summary>
        public override void Play()
        {
        }

        /// <summary>
        /// Starts live media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to play.</param>
        public void Play(Guid encoderUid)
        {
            internalLiveCamera.Play(encoderUid);
        }

        /// <summary>
        /// Starts archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to play.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        public void Play(Guid encoderUid, Recording recording, float scale = 1.0f)
        {
            internalArchiveCamera.Play(encoderUid, recording, scale);
        }

        /// <summary>
        /// Starts archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to play.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="startTime"><see cref="DateTime"/> specifying starting time.</param>
        /// <param name="stopTime"><see cref="DateTime"/> specifying stopping time.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        public void Play(Guid encoderUid, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1.0f)
        {
            startTime = startTime.HasValue ? startTime.Value : recording.StartTime;
            internalArchiveCamera.Play(encoderUid, recording, startTime, stopTime, scale);
        }

        /// <summary>
        /// Starts archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to play.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="startTime"><see cref="double"/> specifying start time.</param>
        /// <param name="stopTime"><see cref="double"/> specifying stop time.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        public void Play(Guid encoderUid, Recording recording, double startTime = 0.0, double stopTime = -1.0, float scale = 1.0f)
        {
            DateTime? stopDateTime = null;
            if (stopTime != -1.0)
            {
                stopDateTime = recording.StartTime.AddSeconds(stopTime);
            }

            internalArchiveCamera.Play(encoderUid, recording, recording.StartTime.AddSeconds(startTime), stopDateTime, scale);
        }

        /// <summary>
        /// Stops live media data.
        /// </summary>
        public override void Stop()
        {
        }

        /// <summary>
        /// Waits for live media data to stop.
        /// </summary>
        public override void WaitForStop()
        {
        }

        /// <summary>
        /// Pauses live media data.
        /// </summary>
        public override void Pause()
        {
        }

        /// <summary>
        /// Starts downloading live media data.
        /// </summary>
        public override void Download()
        {
        }

        /// <summary>
        /// Starts downloading live media data.
        /// </summary>
        public override void Download(DownloadParameters parameters)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Starts downloading live media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to download.</param>
        /// <param name="parameters"><see cref="DownloadParameters"/> to use.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Starts downloading archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to download.</param>
        /// <param name="parameters"><see cref="DownloadParameters"/> to use.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        /// <param name="fps"><see cref="float"/> specifying play fps.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1.0f, double fps = -1.0)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Starts downloading archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to download.</param>
        /// <param name="parameters"><see cref="DownloadParameters"/> to use.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="startTime"><see cref="DateTime"/> specifying starting time.</param>
        /// <param name="stopTime"><see cref="DateTime"/> specifying stopping time.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        /// <param name="fps"><see cref="float"/> specifying play fps.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording,
            DateTime? startTime = null, DateTime? stopTime = null, float scale = 1.0f, double fps = -1.0)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Starts downloading archive media data on the specified <see cref="Guid"/> encoder.
        /// </summary>
        /// <param name="encoderUid">Encoder identifier to download.</param>
        /// <param name="parameters"><see cref="DownloadParameters"/> to use.</param>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="startTime"><see cref="double"/> specifying start time.</param>
        /// <param name="stopTime"><see cref="double"/> specifying stop time.</param>
        /// <param name="scale"><see cref="float"/> specifying play scale.</param>
        /// <param name="fps"><see cref="float"/> specifying play fps.</param>
        public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording,
            double startTime = 0.0, double stopTime = -1.0, float scale = 1.0f, double fps = -1.0)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Stops downloading live media data.
        /// </summary>
        public override void StopDownload()
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Waits for live media data to stop downloading.
        /// </summary>
        public override void WaitForStopDownload()
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Downloads thumbnails on the first encoder.
        /// </summary>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="thumbnailsNumber"><see cref="uint"/> specifying the number of thumbnails to download.</param>
        public void DownloadThumbnails(Recording recording, uint thumbnailsNumber = 0)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Downloads thumbnails on the first encoder.
        /// </summary>
        /// <param name="recording"><see cref="Recording"/> specifying archive date and name.</param>
        /// <param name="startTime"><see cref="DateTime"/> specifying starting time.</param>
        /// <param name="stopTime"><see cref="DateTime"/> specifying stopping time.</param>
        /// <param name="thumbnailsNumber"><see cref="uint"/> specifying the number of thumbnails to download.</param>
        public void DownloadThumbnails(Recording recording, DateTime? startTime = null, DateTime? stopTime = null, uint thumbnailsNumber = 0)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Retrieves the previous frame on the first encoder.
        /// </summary>
        public void GetPreviousFrame()
        {
            internalArchiveCamera.GetPreviousFrame();
        }

        /// <summary>
        /// Retrieves the next frame on the first encoder.
        /// </summary>
        public void GetNextFrame()
        {
            internalArchiveCamera.GetNextFrame();
        }

        /// <summary>
        /// Retrieves a frame on the specified encoder at the specified timestamp.
        /// </summary>
        public void GetFrame(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            internalArchiveCamera.GetFrame(encoderUid, recording, timestamp);
        }

        /// <summary>
        /// Subscribes for auto play.
        /// </summary>
        public void SubscribeForAutoPlay()
        {
            // Auto play is not allowed for SparkProtocolCamera.
        }

        /// <summary>
        /// Unsubscribes for auto play.
        /// </summary>
        public void UnsubscribeForAutoPlay()
        {
            // Auto play is not allowed for SparkProtocolCamera.
        }

        /// <summary>
        /// Indicates whether the <see cref="ICamera"/> is subscribed for auto play.
        /// </summary>
        public bool IsSubscribedForAutoPlay
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the current encoder parameters.
        /// </summary>
        internal override void SetCurrentEncoderParameters(
            Recording recording, double fps = -1.0, uint thumbnailsNumber = 0)
        {
        }

        /// <summary>
        /// Asynchronously retrieves the recording control data on each encoder.
        /// </summary>
        /// <returns>An array of <see cref="RecordingControlStream"/> containing control data. <c>null</c> on error.</returns>
        public virtual RecordingControlStream[] GetRecordingControl()
        {
            return internalArchiveCamera.GetRecordingControl();
        }

        /// <summary>
        /// Asynchronously retrieves the recording control data on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <returns>The recording control <see cref="RecordingControlStream"/>. Always returned a value.</returns>
        public virtual RecordingControlStream GetRecordingControl(Guid encoderUid)
        {
            return internalArchiveCamera.GetRecordingControl(encoderUid);
        }

        /// <summary>
        /// Asynchronously retrieves the archive on each encoder.
        /// </summary>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchive()
        {
            return internalArchiveCamera.GetArchive();
        }

        /// <summary>
        /// Asynchronously retrieves the archive on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchive(Guid encoderUid)
        {
            return internalArchiveCamera.GetArchive(encoderUid);
        }

        /// <summary>
        /// Asynchronously retrieves the archive on each encoder for the specified timespan.
        /// </summary>
        /// <param name="startTime"><see cref="DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetArchive(startTime, stopTime);
        }

        /// <summary>
        /// Asynchronously retrieves the archive on the specified encoder for the specified timespan.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="startTime"><see cref="DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetArchive(encoderUid, startTime, stopTime);
        }

        /// <summary>
        /// Asynchronously retrieves the thumbnails on the first encoder.
        /// </summary>
        /// <returns>The thumbnails <see cref="ArchiveStream"/>. Always returned a value.</returns>
        /// <remarks>
        /// The stream contains all available thumbnails.
        /// </remarks>
        public virtual ArchiveStream GetThumbnails()
        {
            return internalArchiveCamera.GetThumbnails();
        }

        /// <summary>
        /// Asynchronously retrieves the thumbnails on the first encoder for the specified period.
        /// </summary>
        /// <param name="startTime"><see cref="DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <returns>The thumbnails <see cref="ArchiveStream"/>. Always returned a value.</returns>
        /// <remarks>
        /// The stream contains all available thumbnails for the specified time period.
        /// </remarks>
        public virtual ArchiveStream GetThumbnails(DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetThumbnails(startTime, stopTime);
        }

        /// <summary>
        /// Asynchronously retrieves the archive state data on each encoder.
        /// </summary>
        /// <returns>An array of <see cref="ArchiveStateStream"/> containing archive state data. <c>null</c> on error.</returns>
        public virtual ArchiveStateStream[] GetArchiveState()
        {
            return internalArchiveCamera.GetArchiveState();
        }

        /// <summary>
        /// Asynchronously retrieves the archive state data on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <returns>The archive state data <see cref="ArchiveStateStream"/>. Always returned a value.</returns>
        public virtual ArchiveStateStream GetArchiveState(Guid encoderUid)
        {
            return internalArchiveCamera.GetArchiveState(encoderUid);
        }

        /// <summary>
        /// Executes a recording control operation.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="recordingCommand"><see cref="RecordingCommand"/> specifying the control command.</param>
        /// <param name="recordingContext"><see cref="RecordingContext"/> specifying the context.</param>
        /// <param name="delay"><see cref="TimeSpan"/> specifying the delay to apply. <see cref="TimeSpan.Zero"/> to apply no delay.</param>
        public virtual void DoRecordingControl(Guid encoderUid, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            internalArchiveCamera.DoRecordingControl(encoderUid, recordingCommand, recordingContext, delay);
        }

        /// <summary>
        /// Asynchronously retrieves the first archive records.
        /// </summary>
        /// <param name="fn"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchiveFirst(uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(fn);
        }

        /// <summary>
        /// Asynchronously retrieves the first archive records on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="fn"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchiveFirst(Guid encoderUid, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(encoderUid, fn);
        }

        /// <summary>
        /// Asynchronously retrieves the first archive records.
        /// </summary>
        /// <param name="startTime"><see cref="T:DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="T:DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <param name="fn"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(startTime, stopTime, fn);
        }

        /// <summary>
        /// Asynchronously retrieves the first archive records on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="startTime"><see cref="T:DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="T:DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <param name="fn"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(encoderUid, startTime, stopTime, fn);
        }

        /// <summary>
        /// Asynchronously retrieves the last archive records.
        /// </summary>
        /// <param name="ln"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchiveLast(uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(ln);
        }

        /// <summary>
        /// Asynchronously retrieves the last archive records on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="ln"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchiveLast(Guid encoderUid, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(encoderUid, ln);
        }

        /// <summary>
        /// Asynchronously retrieves the last archive records.
        /// </summary>
        /// <param name="startTime"><see cref="T:DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="T:DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <param name="ln"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>An array of <see cref="ArchiveStream"/> containing archive. <c>null</c> on error.</returns>
        public virtual ArchiveStream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(startTime, stopTime, ln);
        }

        /// <summary>
        /// Asynchronously retrieves the last archive records on the specified encoder.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <param name="startTime"><see cref="T:DateTime?"/> representing the start time. <c>null</c> specifying the beginning of the archive.</param>
        /// <param name="stopTime"><see cref="T:DateTime?"/> representing the stop time. <c>null</c> specifying the current live time of the archive.</param>
        /// <param name="ln"><see cref="uint"/> specifying the number of entries to retrieve. 0 specifying all.</param>
        /// <returns>The archive <see cref="ArchiveStream"/>. Always returned a value.</returns>
        public virtual ArchiveStream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(encoderUid, startTime, stopTime, ln);
        }

        /// <summary>
        /// Gets the live snapshot.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> of the encoder.</param>
        /// <returns>The live snapshot.</returns>
        public virtual System.IO.Stream GetLiveSnapshot(Guid encoderUid)
        {
            throw new InvalidOperationException("Snapshot is not allowed at the moment.");
        }

        /// <summary>
        /// Gets the recording snapshot.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> of the encoder.</param>
        /// <param name="recording"><see cref="Recording"/> object.</param>
        /// <param name="timestamp"><see cref="DateTime"/> when the snapshot was taken.</param>
        /// <returns>The recording snapshot.</returns>
        public virtual System.IO.Stream GetRecordingSnapshot(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            throw new InvalidOperationException("Snapshot is not allowed at the moment.");
        }

        /// <summary>
        /// Gets the recording snapshot data.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> of the encoder.</param>
        /// <param name="recording"><see cref="Recording"/> object.</param>
        /// <param name="timestamp"><see cref="DateTime"/> when the snapshot was taken.</param>
        /// <returns>The recording snapshot data.</returns>
        public virtual RecordingSnapshotData GetRecordingSnapshotData(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            throw new InvalidOperationException("Snapshot is not allowed at the moment.");
        }

        /// <summary>
        /// Resolves the underlying <see cref="IBaseMediaSource"/>.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        internal override void ResolveBaseMediaSource(Guid encoderUid)
        {
            throw new InvalidOperationException("Recorded encoder playback is not allowed at the moment.");
        }

        /// <summary>
        /// Gets the base media source or throws an exception if not available.
        /// </summary>
        /// <returns>The base media source.</returns>
        private IArchiveBaseMediaSource GetArchiveBaseMediaSourceOrThrow()
        {
            var source = baseMediaSource as IArchiveBaseMediaSource;
            if (source == null)
            {
                throw new ArgumentNullException();
            }

            return source;
        }

        /// <summary>
        /// Gets the base media source encoder or throws an exception if not available.
        /// </summary>
        /// <param name="encoderUid"><see cref="Guid"/> identifying the encoder.</param>
        /// <returns>The base media source encoder.</returns>
        private IStream GetMediaSourceEncoderOrThrow(Guid encoderUid)
        {
            return Camera.VideoInputs.SelectMany(vi => vi.VideoStreams).FirstOrDefault(vs => vs.Uid == encoderUid);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">Whether or not the method was called by <see cref="AbstractCamera.Dispose()"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (internalLiveCamera.IsSubscribedForAutoPlay)
                        {
                            internalLiveCamera.UnsubscribeForAutoPlay();
                        }
                    }
                    catch (Exception) { }

                    internalArchiveCamera.Dispose();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
