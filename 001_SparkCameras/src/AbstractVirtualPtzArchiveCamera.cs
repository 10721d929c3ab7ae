using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Client.Sdk;
using Spark.DAL.ObjectModel;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.VirtualPtz;
using System;
using System.IO;
using System.Linq;
using MoveTo = Spark.Sdk.Cameras.VirtualPtz.MoveTo;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using ArchiveState = Spark.Sdk.Cameras.Streams.ArchiveState;
using RecordingControl = Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Localization;

namespace Spark.Cameras
{
    public abstract class AbstractVirtualPtzArchiveCamera : AbstractArchiveCamera, ILiveCamera, ICamera, IMediaSource, IDisposable, IArchiveCamera, IVirtualPtzCamera
    {

        #region Public properties

        /// <summary>
        /// An internal implementation of the <see cref="ILiveCamera"/> interface.
        /// </summary>
        internal readonly InternalLiveCamera internalLiveCamera;

        /// <summary>
        /// An internal implementation of the <see cref="IArchiveCamera"/> interface.
        /// </summary>
        internal readonly InternalArchiveCamera internalArchiveCamera;

        /// <summary>
        /// An internal implementation of the <see cref="IVirtualPtzCamera"/> interface.
        /// </summary>
        internal readonly InternalVirtualPtzCamera internalVirtualPtzCamera;

        /// <summary>
        /// Indicates whether manual recording control is supported.
        /// </summary>
        public abstract override bool IsManualRecordingSupported
        {
            get;
        }

        /// <summary>
        /// Indicates whether archive thumbnails are supported.
        /// </summary>
        public abstract bool AreThumbnailsSupported
        {
            get;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of AbstractVirtualPtzArchiveCamera.
        /// </summary>
        /// <param name="camera">A camera.</param>
        /// <param name="resolver">A base media source resolver.</param>
        /// <param name="manager">A media sources manager.</param>
        /// <param name="firmwareUpgradeProcessFactory">A process factory to manage different firmware upgrade processes.</param>
        /// <param name="networkParametersChangeProcessFactory">A process factory to manage different network parameters change monitors.</param>
        /// <param name="rebootProcessFactory">A process factory to manage different reboot processes.</param>
        public AbstractVirtualPtzArchiveCamera(
            IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory) :
            base(camera, resolver, manager, firmwareUpgradeProcessFactory, networkParametersChangeProcessFactory, rebootProcessFactory)
        {
            this.internalLiveCamera = new InternalLiveCamera(this, resolver, camera, manager);
            this.internalArchiveCamera = new InternalArchiveCamera(this, resolver, camera);
            this.internalVirtualPtzCamera = new InternalVirtualPtzCamera(this, resolver, camera, manager);
            this.disposed = false;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Indicates whether Virtual Pan-Tilt-Zoom navigation is supported.
        /// </summary>
        public override bool IsVirtualPtzSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Plays the current MediaSourceEncoder.
        /// </summary>
        public override void Play()
        { }

        /// <summary>
        /// Plays the specified MediaSourceEncoder
        /// </summary>
        /// <param name="encoderUid">Id of the MediaSourceEncoder to be played</param>
        public virtual void Play(Guid encoderUid)
        {
            this.internalLiveCamera.Play(encoderUid);
        }

        /// <summary>
        /// Plays a recording
        /// </summary>
        /// <param name="encoderUid">Id of the encoder where archive recording is played</param>
        /// <param name="recording">Recording to be played</param>
        /// <param name="scale">Scale</param>
        public virtual void Play(Guid encoderUid, Recording recording, float scale = 1)
        {
            this.internalArchiveCamera.Play(encoderUid, recording, scale);
        }

        /// <summary>
        /// Plays a recording (starting from the given time and playing till the given time) 
        /// </summary>
        /// <param name="encoderUid">Id of the encoder where archive recording is played</param>
        /// <param name="recording">Recording to be played</param>
        /// <param name="startTime">Time from which the recording should start</param>
        /// <param name="stopTime">Time at which recording should stop</param>
        /// <param name="scale">Scale</param>
        public virtual void Play(Guid encoderUid, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1.0F)
        {
            this.internalArchiveCamera.Play(encoderUid, recording, startTime, stopTime, scale);
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder.
        /// </summary>
        public override void Stop()
        { }

        /// <summary>
        /// Stops the current MediaSourceEncoder and wait for it to finish if any operation is pending.
        /// </summary>
        public override void WaitForStop()
        { }

        /// <summary>
        /// Pauses the current MediaSourceEncoder.
        /// </summary>
        public override void Pause()
        { }

        /// <summary>
        /// Downloads the current MediaSourceEncoder.
        /// </summary>
        public override void Download()
        { }

        /// <summary>
        /// Downloads the current MediaSourceEncoder.
        /// </summary>
        /// <param name="parameters">The visualization controls associated with this camera.</param>
        public override void Download(DownloadParameters parameters)
        {
            this.internalLiveCamera.Download(parameters);
        }

        /// <summary>
        /// Downloads the specified MediaSourceEncoder.
        /// </summary>
        /// <param name="encoderUid">Id of the MediaSourceEncoder to be downloaded</param>
        /// <param name="parameters">The visualization controls associated with this camera.</param>
        public virtual void Download(Guid encoderUid, DownloadParameters parameters)
        {
            this.internalLiveCamera.Download(encoderUid, parameters);
        }

        /// <summary>
        /// Downloads a recording
        /// </summary>
        /// <param name="encoderUid">Id of the encoder where archive recording is downloaded</param>
        /// <param name="parameters">Visualization controls associated with this camera</param>
        /// <param name="recording">Recording to be downloaded</param>
        /// <param name="scale">Zoom</param>
        /// <param name="fps">FrameRate</param>
        public virtual void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1f, double fps = -1)
        {
            this.internalArchiveCamera.Download(encoderUid, parameters, recording, scale, fps);
        }

        /// <summary>
        /// Downloads a recording (starting from the given time and playing till the given time) 
        /// </summary>
        /// <param name="encoderUid">Id of the encoder where archive recording is downloaded</param>
        /// <param name="parameters">Visualization controls associated with this camera</param>
        /// <param name="recording">Recording to be downloaded</param>
        /// <param name="startTime">Time from which the recording should start</param>
        /// <param name="stopTime">Time at which recording should stop</param>
        /// <param name="scale">Zoom</param>
        /// <param name="fps">FrameRate</param>
        public virtual void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, DateTime? startTime = null, DateTime? stopTime = null, float scale = 1, double fps = -1)
        {
            this.internalArchiveCamera.Download(encoderUid, parameters, recording, startTime, stopTime, scale, fps);
        }

        /// <summary>
        /// Stops the current MediaSourceEncoder download.
        /// </summary>
        public override void StopDownload()
        { }

        /// <summary>
        /// Stops the current MediaSourceEncoder download and wait for it to finish if any operation is pending.
        /// </summary>
        public override void WaitForStopDownload()
        { }

        /// <summary>
        /// Downloads thumbnails for the specified recording
        /// </summary>
        /// <param name="recording">Recording for which thumbnails should be downloaded</param>
        /// <param name="thumbnailsNumber">Thumbnails number (Automatically calculated if {=0})</param>
        public void DownloadThumbnails(Recording recording, uint thumbnailsNumber = 0U)
        {
            this.internalArchiveCamera.DownloadThumbnails(recording, thumbnailsNumber);
        }

        /// <summary>
        /// Downloads thumbnails (identified with the given time starting/stopping boundaries) for the specified recording
        /// </summary>
        /// <param name="recording">Recording for which thumbnails should be downloaded</param>
        /// <param name="startTime">Time from which the thumbnails should start</param>
        /// <param name="stopTime">Time at which thumbnails should stop</param>
        /// <param name="thumbnailsNumber">Thumbnails number (Automatically calculated if {=0})</param>
        public void DownloadThumbnails(Recording recording, DateTime? startTime = null, DateTime? stopTime = null, uint thumbnailsNumber = 0U)
        {
            this.internalArchiveCamera.DownloadThumbnails(recording, startTime, stopTime, thumbnailsNumber);
        }

        /// <summary>
        /// Plays the previous frame
        /// </summary>
        public void GetPreviousFrame()
        {
            internalArchiveCamera.GetPreviousFrame();
        }

        /// <summary>
        /// Plays the next frame
        /// </summary>
        public void GetNextFrame()
        {
            internalArchiveCamera.GetNextFrame();
        }

        /// <summary>
        /// Plays the desired frame
        /// </summary>
        /// <param name="encoderUid">Id of the encoder where archive recording is played</param>
        /// <param name="recording">Recording to be played</param>
        /// <param name="timestamp">Playback starting position (A snapshot will be taken)</param>
        public void GetFrame(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            this.internalArchiveCamera.GetFrame(encoderUid, recording, timestamp);
        }

        /// <summary>
        /// Gets the current virtual pan tilt zoom position.
        /// </summary>
        /// <returns>Current virtual pan tilt zoom position.</returns>
        public virtual MoveTo GetPosition()
        {
            return this.internalVirtualPtzCamera.GetPosition();
        }

        /// <summary>
        /// Moves to the given position.
        /// </summary>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        /// <param name="x">Virtual x position</param>
        /// <param name="y">Virtual y position</param>
        /// <param name="reference">Movement refenrence</param>
        public virtual void MoveTo(int? w, int? h, int? x, int? y, Reference reference)
        {
            this.internalVirtualPtzCamera.MoveTo(w, h, x, y, reference);
        }

        /// <summary>
        /// Moves to the given position.
        /// </summary>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        /// <param name="x">Virtual x position</param>
        /// <param name="y">Virtual y position</param>
        /// <param name="reference">Movement refenrence</param>
        /// <param name="m">Movement type</param>
        /// <param name="t">Movement duration</param>
        public virtual void MoveTo(int? w, int? h, int? x, int? y, Reference reference, MoveToMethod m, int t)
        {
            this.internalVirtualPtzCamera.MoveTo(w, h, x, y, reference, m, t);
        }

        /// <summary>
        /// Stops the current virtual PTZ movements.
        /// </summary>
        public virtual void Move()
        {
            this.internalVirtualPtzCamera.Move();
        }

        /// <summary>
        /// Virtual PTZ movements in 2D space.
        /// </summary>
        /// <param name="z">Zoom factor</param>
        /// <param name="m">Movement type</param>
        public virtual void Move(int z, MoveMethod m)
        {
            this.internalVirtualPtzCamera.Move(z, m);
        }

        /// <summary>
        /// Virtual PTZ movements in 2D space.
        /// </summary>
        /// <param name="x">Virtual x position</param>
        /// <param name="y">Virtual y position</param>
        /// <param name="m">Movement type</param>
        public virtual void Move(int? x, int? y, MoveMethod m)
        {
            this.internalVirtualPtzCamera.Move(x, y, m);
        }

        /// <summary>
        /// Virtual PTZ movements in 3D space.
        /// </summary>
        /// <param name="z">Zoom factor</param>
        /// <param name="x">Virtual x position</param>
        /// <param name="y">Virtual y position</param>
        /// <param name="m">Movement type</param>
        public virtual void Move(int? z, int? x, int? y, MoveMethod m)
        {
            this.internalVirtualPtzCamera.Move(z, x, y, m);
        }

        /// <summary>
        /// Gets the recordings in an array of stream if there are any ones available.
        /// </summary>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchive()
        {
            return this.internalArchiveCamera.GetArchive();
        }

        /// <summary>
        /// Gets the available recordings for given encoder if there are any ones available.
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchive(Guid encoderUid)
        {
            return this.internalArchiveCamera.GetArchive(encoderUid);
        }

        /// <summary>
        /// Gets the recordings in time range in an array of stream if there are any ones available.
        /// </summary>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return this.internalArchiveCamera.GetArchive(startTime, stopTime);
        }

        /// <summary>
        /// Gets the recordings in time range for given encoder if there are any ones available.
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime)
        {
            return this.internalArchiveCamera.GetArchive(encoderUid, startTime, stopTime);
        }

        /// <summary>
        /// Gets the thumbnails recordings if there are any ones available.
        /// </summary>
        /// <returns>A stream containing the available thumbnails recordings or null.</returns>
        public virtual Stream GetThumbnails()
        {
            return this.internalArchiveCamera.GetThumbnails();
        }

        /// <summary>
        /// Gets the thumbnails recordings in time range if there are any ones available.
        /// </summary>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <returns>A stream containing the available thumbnails recordings or null.</returns>
        public virtual Stream GetThumbnails(DateTime? startTime, DateTime? stopTime)
        {
            return this.internalArchiveCamera.GetThumbnails(startTime, stopTime);
        }

        /// <summary>
        /// Gets the recordings in an array of stream if there are any ones available (only the first n frames).
        /// </summary>
        /// <param name="fn">First frames number</param>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchiveFirst(uint fn)
        {
            return this.internalArchiveCamera.GetArchiveFirst(fn);
        }

        /// <summary>
        /// Gets the available recordings for given encoder if there are any ones available (only the first n frames).
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <param name="fn">First frames number</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchiveFirst(Guid encoderUid, uint fn)
        {
            return this.internalArchiveCamera.GetArchiveFirst(encoderUid, fn);
        }

        /// <summary>
        /// Gets the recordings in time range in an array of stream if there are any ones available (only the first n frames).
        /// </summary>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <param name="fn">First frames number</param>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return this.internalArchiveCamera.GetArchiveFirst(startTime, stopTime, fn);
        }

        /// <summary>
        /// Gets the recordings in time range for given encoder if there are any ones available (only the first n frames).
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <param name="fn">First frames number</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            return this.internalArchiveCamera.GetArchiveFirst(encoderUid, startTime, stopTime, fn);
        }

        /// <summary>
        /// Gets the recordings in an array of stream if there are any ones available (only the last n frames).
        /// </summary>
        /// <param name="ln">Last frames number</param>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchiveLast(uint ln)
        {
            return this.internalArchiveCamera.GetArchiveLast(ln);
        }

        /// <summary>
        /// Gets the available recordings for given encoder if there are any ones available (only the last n frames).
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <param name="ln">Last frames number</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchiveLast(Guid encoderUid, uint ln)
        {
            return this.internalArchiveCamera.GetArchiveLast(encoderUid, ln);
        }

        /// <summary>
        /// Gets the recordings in time range in an array of stream if there are any ones available (only the last n frames).
        /// </summary>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <param name="ln">Last frames number</param>
        /// <returns>An array of stream containing all available recordings or null.</returns>
        public virtual Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return this.internalArchiveCamera.GetArchiveLast(startTime, stopTime, ln);
        }

        /// <summary>
        /// Gets the recordings in time range for given encoder if there are any ones available (only the last n frames).
        /// </summary>
        /// <param name="encoderUid">An encoder unique identifier.</param>
        /// <param name="startTime">Start time of time range</param>
        /// <param name="stopTime">Stop time of time range</param>
        /// <param name="ln">Last frames number</param>
        /// <returns>A stream containing the available recordings or null.</returns>
        public virtual Stream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            return this.internalArchiveCamera.GetArchiveLast(encoderUid, startTime, stopTime, ln);
        }

        /// <summary>
        /// Gets the archive state at the current time if there are any recordings available.
        /// </summary>
        /// <returns>An array of stream containing all available recordings states or null.</returns>
        public virtual ArchiveState.Stream[] GetArchiveState()
        {
            return this.internalArchiveCamera.GetArchiveState();
        }

        /// <summary>
        /// Gets the archive state at the current time if there are any recordings available.
        /// </summary>
        /// <param name="encoderUid">Id of the encoder state must be retrieved.</param>
        /// <returns>A stream containing the available recordings states or null.</returns>
        public virtual ArchiveState.Stream GetArchiveState(Guid encoderUid)
        {
            return this.internalArchiveCamera.GetArchiveState(encoderUid);
        }

        /// <summary>
        /// Gets a snapshot for given encoder
        /// </summary>
        /// <param name="encoderUid">Encoder identifier for the stamped image</param>
        public virtual System.IO.Stream GetLiveSnapshot(Guid encoderUid)
        {
            return this.internalVirtualPtzCamera.GetLiveSnapshot(encoderUid);
        }

        /// <summary>
        /// Gets an image stamped with the given timestamp in recording pointed by encoder UId
        /// </summary>
        /// <param name="encoderUid">Encoder Id that contains the matching timestamped recording</param>
        /// <param name="recording">Matching recording for the encoder</param>
        /// <param name="timestamp">Required timestamp</param>
        public virtual System.IO.Stream GetRecordingSnapshot(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            return this.internalArchiveCamera.GetRecordingSnapshot(encoderUid, recording, timestamp);
        }

        /// <summary>
        /// Gets an image and metadata stamped with the given timestamp in recording pointed by encoder UId
        /// </summary>
        /// <param name="encoderUid">Encoder Id that contains the matching timestamped recording</param>
        /// <param name="recording">Matching recording for the encoder</param>
        /// <param name="timestamp">Required timestamp</param>
        public virtual RecordingSnapshotData GetRecordingSnapshotData(Guid encoderUid, Recording recording, DateTime timestamp)
        {
            return this.internalArchiveCamera.GetRecordingSnapshotData(encoderUid, recording, timestamp);
        }

        /// <summary>
        /// Gets all available recording control streams associated with this camera.
        /// </summary>
        /// <returns>An array of <see cref="RecordingControl.Stream"/> representing all available recording control streams associated with this camera.</returns>
        public virtual RecordingControl.Stream[] GetRecordingControl()
        {
            return this.internalArchiveCamera.GetRecordingControl();
        }

        /// <summary>
        /// Gets the recording control stream related to the supplied <see cref="MediaSourceEncoder"/> which is associated with this camera.
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier.</param>
        public virtual RecordingControl.Stream GetRecordingControl(Guid encoderUid)
        {
            return this.internalArchiveCamera.GetRecordingControl(encoderUid);
        }

        /// <summary>
        /// Sets the recording control stream described by its <see cref="RecordingCommand"/> with the given
        /// <see cref="RecordingContext"/> and delay. The given <see cref="MediaSourceEncoder"/> identifier
        /// will drive the recording control stream by correlation. 
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier driving the recording control stream.</param>
        /// <param name="recordingCommand">The recording command.</param>
        /// <param name="recordingContext">The recording context.</param>
        /// <param name="delay">The delay.</param>
        public virtual void DoRecordingControl(Guid encoderUid, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
            this.internalArchiveCamera.DoRecordingControl(encoderUid, recordingCommand, recordingContext, delay);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sets the current encoder parameters for the given recording.
        /// </summary>
        /// <param name="recording">A recording.</param>
        /// <param name="fps">FrameRate</param>
        /// <param name="thumbnailsNumber">Thumbnails number</param>
        internal abstract override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0);

        /// <summary>
        /// Resolves the base media source assotiated with the specified <see cref="MediaSourceEncoder"/>.
        /// </summary>
        /// <param name="encoderUid">The encoder unique identifier.</param>
        internal override void ResolveBaseMediaSource(Guid encoderUid)
        { }

        #endregion

        #region Protected methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"> True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (this.internalLiveCamera.IsSubscribedForAutoPlay)
                    {
                        this.internalLiveCamera.UnsubscribeForAutoPlay();
                    }
                }
                catch (Exception)
                { }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Used to determine whether the instance has already been disposed.
        /// </summary>
        private bool disposed;
    }
}
