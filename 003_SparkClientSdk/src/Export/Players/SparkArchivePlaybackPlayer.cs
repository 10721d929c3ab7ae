/*
 * Plays back one recorded stream from an archive folder. Initialize stores the normalized archive
 * path before the base setup, and the recorded stream builds media source parameters against that
 * path. The start and stop notifications keep the stream's IsPlayingback flag in step with the
 * player.
 */
using System;
using System.IO;

namespace Spark.Client.Sdk.Export.Players
{
    using Spark.Media;
    using Spark.Interop.MediaData;
    using Spark.Client.Sdk.Players;

    class SparkArchivePlaybackPlayer : PlaybackPlayer
    {
        private string archivePath;

        public SparkArchivePlaybackPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
            this.archivePath = string.Empty;
        }

        public void Initialize(PlaybackPlayerParameters parameters, IRecordedStream recordedStream, string archivePath)
        {
            // Stored before InternalInitialize so CreateMediaSourceParameters sees the final path;
            // for example, D:\Archive\ is kept as D:\Archive.
            this.archivePath = Path.GetFullPath(archivePath).TrimEnd('\\');

            this.InternalInitialize(parameters, recordedStream);
        }



        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var recorded_stream = stream as RecordedStream;
            if (!(stream is RecordedStream))
                throw new ArgumentException("Stream is not a recorded stream.", "stream");

            // Uses the recorded stream's playback parameters, whereas the export and thumbnails
            // players use its export parameters.
            return recorded_stream.CreatePlaybackMediaSourceParameters(archivePath);
        }



        protected override void FireOnStart()
        {
            base.FireOnStart();
            SetPlayingbackStatus(true);
        }

        protected override void FireOnStop()
        {
            base.FireOnStop();
            SetPlayingbackStatus(false);
        }

        private void SetPlayingbackStatus(bool value)
        {
            var recorded_stream = SourceStream as RecordedStream;
            if (recorded_stream != null)
            {
                recorded_stream.IsPlayingback = value;
            }
        }
    }
}
