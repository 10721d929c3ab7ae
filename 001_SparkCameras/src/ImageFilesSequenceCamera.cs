/*
 * A camera that serves both live and archive requests by handing each call to one of two helper
 * objects built in the constructor. Live playback, the encoder-less and encoder-specific live
 * downloads and live snapshots go to the live helper. Recordings, archive queries, thumbnails,
 * frame stepping, recording control and recording snapshots go to the archive helper. Both helpers
 * receive this camera, the resolver and the device, and only the live helper also gets the media
 * sources manager. On disposal the live helper is unsubscribed from auto-play if it is subscribed,
 * and the base class is then disposed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Media;
using Spark.Cameras.MediaSources;
using Spark.Client.Sdk;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Time;
using Spark.Cameras.Services.Reboot;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.FirmwareUpgrade;
using Stream = System.IO.Stream;
using ArchiveStream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using ArchiveStateStream = Spark.Sdk.Cameras.Streams.ArchiveState.Stream;
using Recording = Spark.Sdk.Cameras.Streams.Archive.Recording;
using Time = Spark.Sdk.Cameras.Sys.Time.Time;


namespace Spark.Cameras
{
    public class ImageFilesSequenceCamera : AbstractArchiveCamera, ILiveCamera, IArchiveCamera, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Readonly and created once in the constructor, so every call on this camera reaches the
        /// same two helpers for its whole lifetime; internal access lets other classes in this
        /// assembly use them directly.
        /// </summary>
        internal readonly InternalLiveCamera internalLiveCamera;
        internal readonly InternalArchiveCamera internalArchiveCamera;

        // bool to track whether Dispose has been called.
        private bool disposed;

        #endregion

        #region Public methods

        /// <summary>
        /// Initialize new instance of Image Files Sequence Camera.
        /// </summary>
        public ImageFilesSequenceCamera(
            IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
            : base(camera, resolver, manager, firmwareUpgradeProcessFactory, networkParametersChangeProcessFactory, rebootProcessFactory)
        {
            // The helpers are built after the base constructor has run, and each is handed this
            // instance so it can reach back to the owning camera.
            internalLiveCamera = new InternalLiveCamera(this, resolver, camera, manager);
            internalArchiveCamera = new InternalArchiveCamera(this, resolver, camera);
            disposed = false;
        }

        #endregion

        #region Public override properties

        /// <summary>
        /// Neither virtual PTZ nor manual recording is offered by this camera type.
        /// </summary>
        public override bool IsVirtualPtzSupported
        {
            get { return false; }
        }

        public override bool IsManualRecordingSupported
        {
            get { return false; }
        } 


        #endregion

        #region Public properties

        /// <summary>
        /// Always true for this camera, matching the thumbnail download and query methods below.
        /// </summary>
        public bool AreThumbnailsSupported
        {
            get { return true; }
        }

        #endregion

        #region Playback methods

        public override void Play()
        {
        }

        /// <summary>
        /// Live playback of the given encoder.
        /// </summary>
        public void Play(Guid encoderUid)
        {
            internalLiveCamera.Play(encoderUid);
        }

        /// <summary>
        /// Archive playback of a whole recording at the given scale, which defaults to 1.
        /// </summary>
        public void Play(Guid encoderUid, Recording recording, float scale = 1f)
        {
            internalArchiveCamera.Play(encoderUid, recording, scale);
        }

        /// <summary>
        /// The nullable start and stop times let a caller bound the playback window; both are
        /// forwarded unchanged with the scale.
        /// </summary>
        public void Play(Guid encoderUid, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1f)
        {
            internalArchiveCamera.Play(encoderUid, recording, startTime, stopTime, scale);
        }

        public override void Stop()
        {
        }

        public override void WaitForStop()
        {
        }

        public override void Pause()
        {
        }

        #endregion

        #region Download methods

        public override void Download()
        {
        }

        /// <summary>
        /// Unlike the archive overloads, this one names no encoder and goes to the live helper.
        /// </summary>
        public override void Download(DownloadParameters parameters)
        {
            internalLiveCamera.Download(parameters);
        }

        public void Download(Guid encoderUid, DownloadParameters parameters)
        {
            internalLiveCamera.Download(encoderUid, parameters);
        }

        /// <summary>
        /// An omitted fps reaches the archive helper as -1 and an omitted scale as 1.
        /// </summary>
        public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1f, double fps = -1)
        {
            internalArchiveCamera.Download(encoderUid, parameters, recording, scale, fps);
        }

        /// <summary>
        /// Same as the overload above, with nullable start and stop times forwarded to bound the
        /// downloaded span.
        /// </summary>
        public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1f, double fps = -1)
        {
            internalArchiveCamera.Download(encoderUid, parameters, recording, startTime, stopTime, scale, fps);
        }

        public override void StopDownload()
        {
        }

        public override void WaitForStopDownload()
        {
        }

        /// <summary>
        /// An omitted thumbnailsNumber is forwarded as 0.
        /// </summary>
        public void DownloadThumbnails(Recording recording, uint thumbnailsNumber = 0)
        {
            internalArchiveCamera.DownloadThumbnails(recording, thumbnailsNumber);
        }

        public void DownloadThumbnails(Recording recording, DateTime? startTime = null, DateTime? stopTime = null, uint thumbnailsNumber = 0)
        {
            internalArchiveCamera.DownloadThumbnails(recording, startTime, stopTime, thumbnailsNumber);
        }

        #endregion

        #region Frame methods

        /// <summary>
        /// Takes no arguments, so the frame it steps from is whatever position the archive helper
        /// already holds from earlier archive calls.
        /// </summary>
        public void GetPreviousFrame()
        {
            internalArchiveCamera.GetPreviousFrame();
        }

        public void GetNextFrame()
        {
            internalArchiveCamera.GetNextFrame();
        }

        /// <summary>
        /// Fetches a single frame of the recording at the given timestamp.
        /// </summary>
        public void GetFrame(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            internalArchiveCamera.GetFrame(encoderUid, recording, timestamp);
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Static and independent of any camera instance; the pattern and streamId, which defaults
        /// to an empty string, go straight to SingeImageMediaSourcePipelineNet and its result is
        /// returned unchanged.
        /// </summary>
        public static uint CalculateFullExpandedFilenamePathLenght(string filenamePattern, string streamId = "")
        {
            return SingeImageMediaSourcePipelineNet.CalculateFullExpandedFilenamePathLenght(filenamePattern, streamId);
        }

        #endregion

        #region Internal methods

        internal override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0)
        {
        }

        internal override void ResolveBaseMediaSource(Guid encoderUid)
        {
        }

        #endregion

        #region Archive methods

        /// <summary>
        /// The array overloads cover every encoder, and those taking an encoderUid return one
        /// stream; the nullable start and stop times are passed through as given.
        /// </summary>
        public virtual ArchiveStream[] GetArchive()
        {
            return internalArchiveCamera.GetArchive();
        }

        public virtual ArchiveStream GetArchive(Guid encoderUid)
        {
            return internalArchiveCamera.GetArchive(encoderUid);
        }

        public virtual ArchiveStream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetArchive(startTime, stopTime);
        }

        public virtual ArchiveStream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetArchive(encoderUid, startTime, stopTime);
        }

        /// <summary>
        /// Thumbnail queries return a single archive stream rather than one per encoder.
        /// </summary>
        public virtual ArchiveStream GetThumbnails()
        {
            return internalArchiveCamera.GetThumbnails();
        }

        public virtual ArchiveStream GetThumbnails(DateTime? startTime, DateTime? stopTime)
        {
            return internalArchiveCamera.GetThumbnails(startTime, stopTime);
        }

        /// <summary>
        /// The fn count, like ln in the GetArchiveLast overloads, is forwarded unchanged with
        /// whatever encoder and time filters the overload takes.
        /// </summary>
        public virtual ArchiveStream[] GetArchiveFirst(uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(fn);
        }

        public virtual ArchiveStream GetArchiveFirst(Guid encoderUid, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(encoderUid, fn);
        }

        public virtual ArchiveStream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(startTime, stopTime, fn);
        }

        public virtual ArchiveStream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return internalArchiveCamera.GetArchiveFirst(encoderUid, startTime, stopTime, fn);
        }

        public virtual ArchiveStream[] GetArchiveLast(uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(ln);
        }

        public virtual ArchiveStream GetArchiveLast(Guid encoderUid, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(encoderUid, ln);
        }

        public virtual ArchiveStream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(startTime, stopTime, ln);
        }

        public virtual ArchiveStream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return internalArchiveCamera.GetArchiveLast(encoderUid, startTime, stopTime, ln);
        }

        /// <summary>
        /// Archive state follows the same pattern as the queries above: the array form covers every
        /// encoder, and the encoderUid form returns one stream.
        /// </summary>
        public virtual ArchiveStateStream[] GetArchiveState()
        {
            return internalArchiveCamera.GetArchiveState();
        }

        public virtual ArchiveStateStream GetArchiveState(Guid encoderUid)
        {
            return internalArchiveCamera.GetArchiveState(encoderUid);
        }

        public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            return internalArchiveCamera.GetRecordingControl();
        }

        public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(Guid encoderUid)
        {
            return internalArchiveCamera.GetRecordingControl(encoderUid);
        }

        /// <summary>
        /// Command, context and delay are all forwarded as given, so the archive helper decides
        /// when and how the command is applied.
        /// </summary>
        public virtual void DoRecordingControl(Guid encoderUid, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            internalArchiveCamera.DoRecordingControl(encoderUid, recordingCommand, recordingContext, delay);
        }

        #endregion

        #region Snapshot methods

        /// <summary>
        /// Live snapshots come from the live helper, while the recording snapshots below come from
        /// the archive helper.
        /// </summary>
        public virtual Stream GetLiveSnapshot(Guid encoderUid)
        {
            return internalLiveCamera.GetLiveSnapshot(encoderUid);
        }

        public virtual Stream GetRecordingSnapshot(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            return internalArchiveCamera.GetRecordingSnapshot(encoderUid, recording, timestamp);
        }

        /// <summary>
        /// Takes the same encoder, recording and timestamp as GetRecordingSnapshot but returns
        /// RecordingSnapshotData rather than a Stream.
        /// </summary>
        public virtual RecordingSnapshotData GetRecordingSnapshotData(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            return internalArchiveCamera.GetRecordingSnapshotData(encoderUid, recording, timestamp);
        }

        #endregion

        #region Time methods

        /// <summary>
        /// Returns a newly constructed Time rather than reading a clock from the device.
        /// </summary>
        public override Time GetTime()
        {
            return new Time();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Disposes the image files camera object.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only on the first call.
            if (!disposed)
            {
                // A failure while unsubscribing is swallowed, so the camera is still marked
                // disposed and the base class is still disposed.
                try
                {
                    if (internalLiveCamera.IsSubscribedForAutoPlay)
                    {
                        internalLiveCamera.UnsubscribeForAutoPlay();
                    }
                }
                catch (Exception)
                {
                }
                disposed = true;
            }
            // Called on every Dispose call, including repeated ones, so the base class applies its
            // own guard.
            base.Dispose(disposing);
        }
        #endregion
    } 
}
