namespace Spark.Cameras
{
    using System;
    using System.IO;

    using Spark.Cameras.MediaSources;
    using Spark.Interop.MediaData;

    /// <summary>
    /// Provides access to the live features.
    /// </summary>
    /// <remarks>
    /// Please notice that a live camera is also a media source; hence all methods defined by the
    /// <see cref="MediaSources.IMediaSource"/> interface are available.<br />
    /// The <see cref="IDisposable.Dispose"/> method calls the Stop method defined by the <see cref="MediaSources.IMediaSource"/> interface.
    /// </remarks>
    public interface ILiveCamera : ICamera, IMediaSource, IDisposable
    {
        /// <summary>
        /// Start playing the video and audio coming from the specified encode channel.
        /// </summary>
        /// <param name="encoderUid"></param>
        void Play(Guid encoderUid);

        /// <summary>
        /// Download and write permanently to destination the streams from current encode channel.
        /// </summary>
        /// <param name="parameters">Describes parameters of save process.</param>
        void Download(DownloadParameters parameters);

        void Download(Guid encoderUid, DownloadParameters parameters);

        Stream GetLiveSnapshot(Guid encoderUid);
    }
}
