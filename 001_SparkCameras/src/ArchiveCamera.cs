using System;
using System.IO;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Media;
using Spark.Cameras.MediaSources;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Streams.Archive;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using Time = Spark.Sdk.Cameras.Sys.Time.Time;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using System.Linq;

namespace Spark.Cameras {
  public class ArchiveCamera : AbstractArchiveCamera, IArchiveCamera {
    internal readonly InternalLiveCamera internalLiveCamera;
    internal readonly InternalArchiveCamera internalArchiveCamera;

    private bool disposed;

    public ArchiveCamera(
      IBaseMediaSourceResolver resolver,
      IMediaSourcesManager manager,
      IDevice camera,
      IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
      INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
      IRebootProcessFactory rebootProcessFactory)
      : base(
        camera,
        resolver,
        manager,
        firmwareUpgradeProcessFactory: firmwareUpgradeProcessFactory,
        networkParametersChangeProcessFactory: networkParametersChangeProcessFactory,
        rebootProcessFactory: rebootProcessFactory) {
      internalLiveCamera = new InternalLiveCamera(this, resolver, camera, manager);
      internalArchiveCamera = new InternalArchiveCamera(this, resolver, camera);

      disposed = false;
    }

    public override bool IsVirtualPtzSupported {
      get { return false; }
    }

    public override bool IsManualRecordingSupported {
      get { return false; }
    }

    /// <summary>
    /// Allows to know if thumbnails are supported.
    /// </summary>
    public bool AreThumbnailsSupported {
      get { return true; }
    }

    public override void Play() {
    }

    /// <summary>
    /// Plays live stream.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    public void Play(Guid encoderUid) {
      internalLiveCamera.Play(encoderUid);
    }

    /// <summary>
    /// Plays the recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="scale">Scale.</param>
    public void Play(Guid encoderUid, Recording recording, float scale = 1F) {
      if (CurrentRecording != null && CurrentRecording.IsTheSameRecording(recording)) {
        if (baseMediaSource.IsPlaying || baseMediaSource.IsPaused) {
          internalArchiveCamera.Play(encoderUid, recording, scale: scale);
          return;
        }
      }

      internalArchiveCamera.Play(encoderUid, recording, startTime: recording.StartTime, stopTime: null, scale: scale);
    }

    /// <summary>
    /// Plays the recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="startTime">Specifies the time from which the recording is supposed to be played.</param>
    /// <param name="stopTime">Specifies the time to which the recording is supposed to be played.</param>
    /// <param name="scale">Scale.</param>
    public void Play(
      Guid encoderUid,
      Recording recording,
      DateTime? startTime = null,
      DateTime? stopTime = null,
      float scale = 1F) {
      startTime = startTime ?? recording.StartTime;

      internalArchiveCamera.Play(encoderUid, recording, startTime, stopTime, scale);
    }

    /// <summary>
    /// Plays the recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="startTime">Specifies at which second after recording start time the playback should start.</param>
    /// <param name="stopTime">Specifies at which second after recording start time the playback should stop.</param>
    /// <param name="scale">Scale.</param>
    public void Play(Guid encoderUid, Recording recording, double startTime = 0, double stopTime = -1, float scale = 1F) {
      DateTime? _stopTime = null;

      if (stopTime != -1) {
        _stopTime = recording.StartTime.AddSeconds(stopTime);
      }

      internalArchiveCamera.Play(encoderUid, recording, startTime: recording.StartTime.AddSeconds(startTime), stopTime: _stopTime, scale: scale);

      CurrentRecording = recording;
    }

    public override void Stop() {
    }

    public override void WaitForStop() {
    }

    public override void Pause() {
    }

    public override void Download() {
    }

    public override void Download(DownloadParameters parameters) {
      internalLiveCamera.Download(parameters);
    }

    /// <summary>
    /// Allows to download live stream.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="parameters">Download parameters.</param>
    public void Download(Guid encoderUid, DownloadParameters parameters) {
      internalLiveCamera.Download(encoderUid, parameters);
    }

    /// <summary>
    /// Allows to download a recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="parameters">Download parameters.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="fps">FPS (Frames Per Second).</param>
    public void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1, double fps = -1) {
      internalArchiveCamera.Download(encoderUid, parameters, recording, startTime: recording.StartTime, stopTime: null, scale: scale, fps: fps);
    }

    /// <summary>
    /// Allows to download a recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="parameters">Download parameters.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="startTime">Specifies the time from which the recording is supposed to be played back and thus downloaded.</param>
    /// <param name="stopTime">Specifies the time to which the recording is supposed to be played back and thus downloaded.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="fps">FPS (Frames Per Second).</param>
    public void Download(
      Guid encoderUid,
      DownloadParameters parameters,
      Recording recording,
      DateTime? startTime = default(DateTime?),
      DateTime? stopTime = default(DateTime?),
      float scale = 1,
      double fps = -1) {
      startTime = startTime ?? recording.StartTime;

      internalArchiveCamera.Download(encoderUid, parameters, recording, startTime, stopTime, scale, fps);
    }

    /// <summary>
    /// Allows to download a recording.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="parameters">Download parameters.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="startTime">Specifies at which second after recording start time playback should start and thus downloading should begin.</param>
    /// <param name="stopTime">Specifies at which second after recording start time playback should stop and thus downloading should end.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="fps">FPS (Frames Per Second).</param>
    public void Download(
      Guid encoderUid,
      DownloadParameters parameters,
      Recording recording,
      double startTime = 0,
      double stopTime = -1,
      float scale = 1,
      double fps = -1) {
      DateTime? _stopTime = null;

      if (stopTime != -1) {
        _stopTime = recording.StartTime.AddSeconds(stopTime);
      }

      internalArchiveCamera.Download(encoderUid, parameters, recording, startTime: recording.StartTime.AddSeconds(startTime), stopTime: _stopTime, scale: scale, fps: fps);
    }

    public override void StopDownload() {
    }

    public override void WaitForStopDownload() {
    }

    /// <summary>
    /// Allows to download thumbnails.
    /// </summary>
    /// <param name="recording">Recording.</param>
    /// <param name="thumbnailsNumber">Thumbnails number.</param>
    public void DownloadThumbnails(Recording recording, uint thumbnailsNumber = 0) {
      internalArchiveCamera.DownloadThumbnails(recording, thumbnailsNumber);
    }

    /// <summary>
    /// Allows to download thumbnails.
    /// </summary>
    /// <param name="recording">Recording.</param>
    /// <param name="startTime">Specifies the time from which thumbnails are supposed to be downloaded.</param>
    /// <param name="stopTime">Specifies the time until which thumbnails are supposed to be downloaded.</param>
    /// <param name="thumbnailsNumber">Thumbnails number.</param>
    public void DownloadThumbnails(Recording recording, DateTime? startTime = null, DateTime? stopTime = null, uint thumbnailsNumber = 0) {
      internalArchiveCamera.DownloadThumbnails(recording, startTime, stopTime, thumbnailsNumber);
    }

    /// <summary>
    /// Get previous frame.
    /// </summary>
    public void GetPreviousFrame() {
      internalArchiveCamera.GetPreviousFrame();
    }

    /// <summary>
    /// Get next frame.
    /// </summary>
    public void GetNextFrame() {
      internalArchiveCamera.GetNextFrame();
    }

    /// <summary>
    /// Get frame.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <param name="recording">Recording.</param>
    /// <param name="timestamp">Timestamp.</param>
    public void GetFrame(Guid encoderUid, Recording recording, DateTime timestamp) {
      internalArchiveCamera.GetFrame(encoderUid, recording, timestamp);
    }

    internal override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0) {
    }

    /// <summary>
    /// Allows to retrieve all <see cref="Stream">streams</see> from all the encoders.
    /// </summary>
    /// <returns>List of <see cref="Stream">streams</see>.</returns>
    public virtual Stream[] GetArchive() {
      return GetArchiveBaseMediaSourceOrThrow().GetArchive();
    }

    /// <summary>
    /// Allows to retrieve <see cref="Stream">streams</see> from the specified encoder.
    /// </summary>
    /// <param name="encoderUid">Encoder UID.</param>
    /// <returns>List of <see cref="Stream">streams</see>.</returns>
    public virtual Stream GetArchive(Guid encoderUid) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);
      return GetArchiveBaseMediaSourceOrThrow().GetArchive(encoder.Uid.ToString());
    }

    public virtual Stream[] GetArchive(
      DateTime? startTime,
      DateTime? stopTime) {
      return GetArchiveBaseMediaSourceOrThrow().GetArchive(startTime, stopTime);
    }

    public virtual Stream GetArchive(
      Guid encoderUid,
      DateTime? startTime,
      DateTime? stopTime) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);

      return GetArchiveBaseMediaSourceOrThrow().GetArchive(
        encoder.Uid.ToString(),
        startTime,
        stopTime);
    }

    public virtual Stream GetThumbnails() {
      return new Stream();
    }

    public virtual Stream GetThumbnails(DateTime? startTime, DateTime? stopTime) {
      return new Stream();
    }

    public virtual Stream[] GetArchiveFirst(uint fn) {
      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveFirst(fn);
    }

    public virtual Stream GetArchiveFirst(Guid encoderUid, uint fn) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);

      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveFirst(
            encoder.Uid.ToString(),
            fn);
    }

    public virtual Stream[] GetArchiveFirst(
      DateTime? startTime,
      DateTime? stopTime,
      uint fn) {
      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveFirst(
            startTime,
            stopTime,
            fn);
    }

    public virtual Stream GetArchiveFirst(
      Guid encoderUid,
      DateTime? startTime,
      DateTime? stopTime,
      uint fn) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);

      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveFirst(
            encoder.Uid.ToString(),
            startTime,
            stopTime,
            fn);
    }

    public virtual Stream[] GetArchiveLast(uint ln) {
      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveLast(ln);
    }

    public virtual Stream GetArchiveLast(Guid encoderUid, uint ln) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);

      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveLast(
            encoder.Uid.ToString(),
            ln);
    }

    public virtual Stream[] GetArchiveLast(
      DateTime? startTime,
      DateTime? stopTime,
      uint ln) {
      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveLast(
            startTime,
            stopTime,
            ln);
    }

    public virtual Stream GetArchiveLast(
      Guid encoderUid,
      DateTime? startTime,
      DateTime? stopTime,
      uint ln) {
      var encoder = GetMediaSourceEncoderOrThrow(encoderUid);

      return
        GetArchiveBaseMediaSourceOrThrow()
          .GetArchiveLast(
            encoder.Uid.ToString(),
            startTime,
            stopTime,
            ln);
    }

    public static void MountArchive(SparkArchiveFormatParameters parameters) {
      SparkArchiveMediaSourcePipelineNet.MountArchive(parameters);
    }

    public static void UnmountArchive(string archivePath) {
      SparkArchiveMediaSourcePipelineNet.UnmountArchive(archivePath);
    }

    public static bool IsArchiveMounted(string archivePath) {
      return SparkArchiveMediaSourcePipelineNet.IsArchiveMounted(archivePath);
    }

    public static int CalculateAdditionalPathLength(string path, uint pathDept) {
      return SparkArchiveMediaSourcePipelineNet.CalculateAdditionalPathLength(path, (int)pathDept);
    }

    public static bool CheckArchivePathLength(string path, uint pathDepth) {
      return SparkArchiveMediaSourcePipelineNet.CheckArchivePathLength(path, (int)pathDepth);
    }

    /// <summary>
    /// Allows to get the live snapshot for the specified encoder UID.
    /// </summary>
    /// <param name="encoderUid">Encoder UID</param>
    /// <returns>Live snapshot</returns>
    public virtual System.IO.Stream GetLiveSnapshot(Guid encoderUid) {
      return internalLiveCamera.GetLiveSnapshot(encoderUid);
    }

    /// <summary>
    /// Allows to get the recording snapshot for the specified encoder UID, recording and timestamp.
    /// </summary>
    /// <param name="encoderUid">Encoder UID</param>
    /// <param name="recording"><see cref="Recording"/></param>
    /// <param name="timestamp">timestamp</param>
    /// <returns>Recording snapshot</returns>
    public virtual System.IO.Stream GetRecordingSnapshot(Guid encoderUid, Recording recording, DateTime timestamp) {
      return internalArchiveCamera.GetRecordingSnapshot(encoderUid, recording, timestamp);
    }

    /// <summary>
    /// Allows to get the rescording snapshot for the specified encoder UID, recording and timstamp.
    /// </summary>
    /// <param name="encoderUid">Encoder UID</param>
    /// <param name="recording"><see cref="Recording"/></param>
    /// <param name="timestamp">timestamp</param>
    /// <returns><see cref="RecordingSnapshotData"/></returns>
    public virtual RecordingSnapshotData GetRecordingSnapshotData(Guid encoderUid, Recording recording, DateTime timestamp) {
      return internalArchiveCamera.GetRecordingSnapshotData(encoderUid, recording, timestamp);
    }

    public override Time GetTime() {
      return new Time();
    }

    public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState() {
      return internalArchiveCamera.GetArchiveState();
    }

    public virtual Spark.Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(Guid encoderUid) {
      return internalArchiveCamera.GetArchiveState(encoderUid);
    }

    public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl() {
      return internalArchiveCamera.GetRecordingControl();
    }

    public virtual Spark.Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(Guid encoderUid) {
      return internalArchiveCamera.GetRecordingControl(encoderUid);
    }

    public virtual void DoRecordingControl(Guid encoderUid, Spark.Sdk.Cameras.Streams.RecordingControl.RecordingCommand recordingCommand, Spark.Sdk.Cameras.Streams.RecordingControl.RecordingContext recordingContext, TimeSpan delay) {
      internalArchiveCamera.DoRecordingControl(encoderUid, recordingCommand, recordingContext, delay);
    }

    internal override void ResolveBaseMediaSource(Guid encoderUid) {
    }

    private IArchiveBaseMediaSource GetArchiveBaseMediaSourceOrThrow() {
      var archiveMediaSource = baseMediaSource as IArchiveBaseMediaSource;

      if (archiveMediaSource == null) {
        throw new ArgumentNullException();
      }

      return archiveMediaSource;
    }

    private IStream GetMediaSourceEncoderOrThrow(Guid encoderUid) {
      var encoder =
        Camera
          .VideoInputs
          .SelectMany(vi => vi.VideoStreams)
          .FirstOrDefault(vs => vs.Uid == encoderUid);

      if (encoder == null) {
        throw new ArgumentException("Encoder not found.", "encoderUid");
      }

      return encoder;
    }

    protected override void Dispose(bool disposing) {
      if (!disposed) {
        try {
          if (internalLiveCamera.IsSubscribedForAutoPlay) {
            internalLiveCamera.UnsubscribeForAutoPlay();
          }
        } catch (Exception) {
        }

        disposed = true;
      }

      base.Dispose(disposing);
    }
  }
}
