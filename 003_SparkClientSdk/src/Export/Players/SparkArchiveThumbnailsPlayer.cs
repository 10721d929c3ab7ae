/*
 * Produces thumbnails from one recorded stream in an archive folder. Initialize stores the
 * normalized archive path before the base setup, and the parameter builders route the stream's
 * export parameters into a single video decoder. Start rewrites the source URL with the sampling
 * interval and then plays the requested range. As in the export player, the source is fixed, so
 * adding or removing streams throws, and the start and stop notifications set and clear the
 * stream's IsExporting flag.
 */
using System;
using System.Linq;
using System.IO;

namespace Spark.Client.Sdk.Export.Players
{
    using Spark.Media;
    using Spark.Interop.MediaData;
    using Spark.Client.Sdk.Players;

    class SparkArchiveThumbnailsPlayer : ThumbnailsPlayer
    {
        private string archivePath;


        public SparkArchiveThumbnailsPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
            this.archivePath = string.Empty;
        }

        public void Initialize(ThumbnailsPlayerParameters parameters, IRecordedStream recordedStream, string archivePath)
        {
            // Must run before Start, because Start embeds this path in the source URL.
            this.archivePath = Path.GetFullPath(archivePath).TrimEnd('\\');

            this.InternalInitialize(parameters, recordedStream);
        }

        public override void Start(DateTime? startTime, DateTime? stopTime, uint interval)
        {
            // With no base media source, the call does nothing.
            if (baseMediaSource != null)
            {
                // Replaces the main source URL with the archive path plus query options. For
                // D:\Archive and interval 5, the URL becomes D:\Archive?fps=0.0&interval=5. It is
                // rewritten just before Play, so each Start uses its own interval.
                baseMediaSource.Parameters.MainMediaSourceParameters.Url = string.Format("{0}?fps=0.0&interval={1}", archivePath, interval);
                baseMediaSource.Play(startTime, stopTime);
            }
        }

        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            var tpp = parameters as ThumbnailsPlayerParameters;
            if (tpp == null)
                throw new ArgumentException("Player parameters are not ThumbnailsPlayerParameters.", "parameters");

            var main_stream = mainSourceStream as RecordedStream;
            if (main_stream == null)
                throw new ArgumentException("Main source stream is not a recorded stream.", "mainSourceStream");

            // Same decoder setup as the export player: FFmpeg, 24-bit BGR output and one decoder
            // with queue size 50, with GPU use taken from the caller's parameters.
            var acq_params = new AcquisitionParameters
            {
                MainMediaSourceParameters = main_stream.CreateExportMediaSourceParameters(archivePath),
                DecodedFramePixelFormat = System.Windows.Media.PixelFormats.Bgr24,
                DecodingLibrary = CodecsLibrary.Ffmpeg,
                GpuDecoding = tpp.GpuDecoding,
                VideoDecodersNumber = 1,
                VideoDecodersQueueSize = 50
            };

            // Unlike the export player, this always adds the main source as a video source, with
            // no check that the stream has any video.
            acq_params.VideoMediaSourcesParameters.Add(acq_params.MainMediaSourceParameters);

            return acq_params;
        }

        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var recorded_stream = stream as RecordedStream;
            if (!(stream is RecordedStream))
                throw new ArgumentException("Stream is not a recorded stream.", "stream");

            return recorded_stream.CreateExportMediaSourceParameters(archivePath);
        }


        public override void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters)
        {
            throw new InvalidOperationException("Cannot add additional streams on a Thumbnails Player.");
        }

        public override void RemoveStream(Guid streamUid)
        {
            throw new InvalidOperationException("Cannot remove additional streams from a Thumbnails Player.");
        }
        


        protected override void FireOnStart()
        {
            base.FireOnStart();
            // Thumbnail extraction reuses the IsExporting flag rather than a separate one.
            SetExportingStatus(true);
        }

        protected override void FireOnStop()
        {
            base.FireOnStop();
            SetExportingStatus(false);
        }

        private void SetExportingStatus(bool value)
        {
            var recorded_stream = SourceStream as RecordedStream;
            if (recorded_stream != null)
            {
                recorded_stream.IsExporting = value;
            }
        }
    }
}
