/*
 * Sets up an export player that downloads a recorded stream. Initialize passes its parameters
 * straight to the base class. The two overrides build acquisition parameters and media source
 * parameters, and both accept only ExportPlayerParameters and a RecordedStream. Start sets a
 * format queue size and asks the base media source to download between optional start and stop
 * times.
 */
using System.Linq;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Media;
using System.Windows.Media;


namespace Spark.Client.Sdk.Protocol.Players
{
    class SparkProtocolExportPlayer : ExportPlayer
    {
        /// <summary>
        /// <see cref="SparkProtocolExportPlayer"/> class constructor.
        /// </summary>
        /// <param name="resolver">Media source resolver.</param>
        public SparkProtocolExportPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
        }

        /// <summary>
        /// Initialize export player.
        /// </summary>
        /// <param name="parameters">Player parameters.</param>
        /// <param name="recordedStream">Main source stream.</param>
        public void Initialize(ExportPlayerParameters parameters, IRecordedStream recordedStream)
        {
            InternalInitialize(parameters, recordedStream);
        }

        /// <summary>
        /// Starts download.
        /// </summary>
        /// <param name="parameters">Download parameters.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        public override void Start(DownloadParameters parameters, System.DateTime? startTime, System.DateTime? stopTime)
        {
            // This overwrites whatever queue size the caller set, and it changes the caller's
            // parameters object in place. The value matches VideoDecodersQueueSize in
            // CreateAcquisitionParameters.
            parameters.FormatParameters.FormatQueueSize = 500;
            // If baseMediaSource is null, Start returns without downloading or raising an error.
            if (baseMediaSource != null)
                baseMediaSource.Download(parameters, startTime, stopTime, 0f);
        }

        /// <summary>
        /// Creates acquisition parameters for player.
        /// </summary>
        /// <param name="parameters">Player parameters.</param>
        /// <param name="mainSourceStream">Main source stream.</param>
        /// <returns>Acquisition parameters.</returns>
        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            // A wrong parameter type fails here with an ArgumentException naming the argument,
            // rather than failing later with a null reference.
            var typedParameters = parameters as ExportPlayerParameters;
            if (typedParameters == null)
                throw new System.ArgumentException("Player parameters are not ExportPlayerParameters.", "parameters");

            var recordedStream = mainSourceStream as RecordedStream;
            if (recordedStream == null)
                throw new System.ArgumentException("Main source stream is not a recorded stream.", "mainSourceStream");

            // Decoding is fixed to Bgr24 frames, the IntelIPP library and one decoder; only the
            // GPU flag comes from the caller.
            var result = new AcquisitionParameters
            {
                MainMediaSourceParameters = CreateMediaSourceParameters(mainSourceStream),

                DecodedFramePixelFormat = System.Windows.Media.PixelFormats.Bgr24,
                DecodingLibrary = CodecsLibrary.IntelIPP,
                GpuDecoding = typedParameters.GpuDecoding,
                VideoDecodersNumber = 1,
                VideoDecodersQueueSize = 500
            };

            // The same main parameters object goes into one list only. Video wins when the stream
            // has both video and analytics sources, and with neither it appears only as
            // MainMediaSourceParameters.
            if(recordedStream.SourceVideoStreams.Any())
            {
                result.VideoMediaSourcesParameters.Add(result.MainMediaSourceParameters);
            }
            else if(recordedStream.SourceAnalyticsStreams.Any())
            {
                result.MetadataMediaSourcesParameters.Add(result.MainMediaSourceParameters);
            }

            return result;
        }

        /// <summary>
        /// Create media source parameters for stream.
        /// </summary>
        /// <param name="stream">Stream.</param>
        /// <returns>Media source parameters.</returns>
        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            var recordedStream = stream as RecordedStream;
            // Null is already rejected above, so this only rejects non-recorded streams.
            if (!(stream is RecordedStream))
                throw new System.ArgumentException("Stream is not a recorded stream.", "stream");

            return recordedStream.CreateExportMediaSourceParameters();
        }
    }
}
