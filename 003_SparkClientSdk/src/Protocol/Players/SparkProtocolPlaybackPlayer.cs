/*
 * Playback player for recorded streams. Initialize hands the parameters and stream to the base
 * InternalInitialize, and the media source parameters come from the recorded stream's playback
 * parameters.
 */
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Media;
using System;

namespace Spark.Client.Sdk.Protocol.Players
{
    internal class SparkProtocolPlaybackPlayer : PlaybackPlayer
    {
        public SparkProtocolPlaybackPlayer(IBaseMediaSourceResolver resolver)
            : base(resolver)
        {
        }

        public void Initialize(PlaybackPlayerParameters parameters, IRecordedStream recordedStream)
        {
            InternalInitialize(parameters, recordedStream);
        }

        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Only the concrete RecordedStream type is accepted; another IStream implementation
            // raises an ArgumentException.
            var recordedStream = stream as RecordedStream;
            if (recordedStream == null)
            {
                throw new ArgumentException("Stream is not a recorded stream.", "stream");
            }

            return recordedStream.CreatePlaybackMediaSourceParameters();
        }
    }
}
