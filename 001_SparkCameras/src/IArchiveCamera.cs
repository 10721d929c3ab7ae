/*
 * Defines the archive camera contract on top of ICamera and IMediaSource: playback, download,
 * frame stepping, thumbnails, archive listing, snapshots and recording control. Operations address
 * one encoder by Guid, plus a Recording or an optional time window. Most queries come in two
 * forms: one covers all encoders and returns an array, and one takes an encoderUid and returns a
 * single item.
 */
namespace Spark.Cameras
{
    using System;
    using Spark.Interop.MediaData;
    using Spark.Sdk.Cameras.Streams.Archive;

    /// <summary>
    /// Provides access to the archive features.
    /// </summary>
    /// <remarks>
    /// Please notice that an archive camera is also a media source; hence all methods defined by the
    /// <see cref="MediaSources.IMediaSource"/> interface are available.<br />
    /// The <see cref="IDisposable.Dispose"/> method calls the Stop method defined by the
    /// <see cref="MediaSources.IMediaSource"/> interface.
    /// </remarks>
    public interface IArchiveCamera : ICamera, MediaSources.IMediaSource, IDisposable
    {
        /// <summary>
        /// Gets whether the thumbnails are supported or not.
        /// </summary>
        bool AreThumbnailsSupported { get; }

        Recording CurrentRecording { get; }

        bool IsFrameStepByStepSupported { get; }

        bool IsSeekToSingleFrameSupported { get; }

        /// <summary>
        /// This overload takes no time window; the next one adds nullable startTime and stopTime,
        /// both defaulting to null, with the same scale default of 1.0.
        /// </summary>
        void Play(
            Guid encoderUid,
            Recording recording,
            float scale = 1.0F);

        void Play(
            Guid encoderUid,
            Recording recording,
            DateTime? startTime = null,
            DateTime? stopTime = null,
            float scale = 1.0F);

        /// <summary>
        /// The Download overloads follow the Play pair, but also take DownloadParameters and an fps
        /// argument whose default is -1.
        /// </summary>
        void Download(
            Guid encoderUid,
            DownloadParameters parameters,
            Recording recording,
            float scale = 1.0F,
            double fps = -1);

        void Download(
            Guid encoderUid,
            DownloadParameters parameters,
            Recording recording,
            DateTime? startTime = null,
            DateTime? stopTime = null,
            float scale = 1.0F,
            double fps = -1);

        /// <summary>
        /// thumbnailsNumber is unsigned and defaults to 0 when omitted; the second overload adds
        /// optional start and stop bounds.
        /// </summary>
        void DownloadThumbnails(
            Recording recording,
            uint thumbnailsNumber = 0);

        void DownloadThumbnails(
            Recording recording,
            DateTime? startTime = null,
            DateTime? stopTime = null,
            uint thumbnailsNumber = 0);

        void GetPreviousFrame();
        void GetNextFrame();
        void GetFrame(
            Guid encoderUid,
            Recording recording,
            DateTime timestamp);

        /// <summary>
        /// Without an encoderUid these return one Stream per element of an array; with one they
        /// return a single Stream. Each also has a form bounded by nullable start and stop times.
        /// </summary>
        Stream[] GetArchive();

        Stream GetArchive(Guid encoderUid);

        Stream[] GetArchive(DateTime? startTime, DateTime? stopTime);

        Stream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime);

        Stream GetThumbnails();

        Stream GetThumbnails(DateTime? startTime, DateTime? stopTime);

        /// <summary>
        /// The First and Last variants add an unsigned fn or ln argument to the same four shapes as
        /// GetArchive.
        /// </summary>
        Stream[] GetArchiveFirst(uint fn);

        Stream GetArchiveFirst(Guid encoderUid, uint fn);

        Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn);

        Stream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn);

        Stream[] GetArchiveLast(uint ln);

        Stream GetArchiveLast(Guid encoderUid, uint ln);

        Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln);

        Stream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln);

        /// <summary>
        /// Stream names here are fully qualified because the unqualified Stream in this file refers
        /// to the one imported from Sdk.Cameras.Streams.Archive.
        /// </summary>
        Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState();

        Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(Guid encoderUid);

        /// <summary>
        /// Returns a raw System.IO.Stream for one timestamp, while GetRecordingSnapshotData returns
        /// a structured RecordingSnapshotData for the same three arguments.
        /// </summary>
        System.IO.Stream GetRecordingSnapshot(
            Guid encoderUid,
            Recording recording,
            DateTime timestamp);

        Sdk.Cameras.Streams.RecordingSnapshot.RecordingSnapshotData GetRecordingSnapshotData(
            Guid encoderUid,
            Recording recording,
            DateTime timestamp);

        Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl();

        Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(Guid encoderUid);

        /// <summary>
        /// Sends one RecordingCommand with its RecordingContext to a single encoder; delay is
        /// passed as a TimeSpan.
        /// </summary>
        void DoRecordingControl(
            Guid encoderUid,
            Sdk.Cameras.Streams.RecordingControl.RecordingCommand recordingCommand,
            Sdk.Cameras.Streams.RecordingControl.RecordingContext recordingContext,
            TimeSpan delay);
    }
}
