/*
 * Thumbnails player for recorded streams. Initialize hands the parameters and stream to the base
 * InternalInitialize. Acquisition is set up with a single decoder that produces Bgr24 frames, and
 * the media source parameters come from the recorded stream's export parameters, not its playback
 * ones.
 */
using System;
using System.Windows.Media;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Protocol.Players
{
    internal class SparkProtocolThumbnailsPlayer : ThumbnailsPlayer
    {
        public SparkProtocolThumbnailsPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
        }

        public void Initialize(ThumbnailsPlayerParameters parameters, IRecordedStream recordedStream)
        {
            InternalInitialize(parameters, recordedStream);
        }

        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters,
                                                                                       IStream mainSourceStream)
        {
            // Both type checks run before anything is built, so a wrong parameter or stream type
            // fails with an ArgumentException.
            var castedParameters = parameters as ThumbnailsPlayerParameters;
            if (castedParameters == null)
            {
                throw new ArgumentException("Player parameters are not ThumbnailsPlayerParameters.", "parameters");
            }
            if (!(mainSourceStream is RecordedStream))
            {
                throw new ArgumentException("Main source stream is not a recorded stream.", "mainSourceStream");
            }

            // The main source parameters are built by CreateMediaSourceParameters below, and GPU
            // decoding follows the caller's parameters; the decoder count and queue size are
            // fixed.
            var acquisitionParameters = new AcquisitionParameters
                                            {
                                                MainMediaSourceParameters = CreateMediaSourceParameters(mainSourceStream),
                                                DecodedFramePixelFormat = System.Windows.Media.PixelFormats.Bgr24,
                                                DecodingLibrary = CodecsLibrary.FFmbn,
                                                GpuDecoding = castedParameters.GpuDecoding,
                                                VideoDecodersNumber = 1,
                                                VideoDecodersQueueSize = 500,
                                            };
            // This runs after the initializer because the main parameters must exist before they
            // can be listed as a video source.
            acquisitionParameters.VideoMediaSourcesParameters.Add(acquisitionParameters.MainMediaSourceParameters);
            return acquisitionParameters;
        }


        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            var recordedStream = stream as RecordedStream;
            if (recordedStream == null)
            {
                throw new ArgumentException("Stream is not a recorded stream.", "stream");
            }

            // Export parameters are used here, whereas the playback player uses the stream's
            // playback parameters.
            return recordedStream.CreateExportMediaSourceParameters();
        }
    }
}
