/*
 * Plays a live stream. Initialize hands the parameters and the stream to the LivePlayer base, and
 * the stream itself builds the media source settings through CreateMediaSourceParameters.
 */
using System;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Protocol.Players
{
    class SparkProtocolLivePlayer : LivePlayer
    {
        public SparkProtocolLivePlayer(IBaseMediaSourceResolver resolver, ILivePlayersManager livePlayerManager) 
            : base(resolver, livePlayerManager) { }

        public void Initialize(LivePlayerParameters parameters, ILiveStream liveStream)
        {
            InternalInitialize(parameters, liveStream);
        }

        protected override MediaSourceParameters CreateMediaSourceParameters(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // After null has been rejected, any IStream that is not a LiveStream is rejected with
            // ArgumentException.
            var ls = stream as LiveStream;
            if (ls == null)
                throw new ArgumentException("Stream is not a live stream.", "stream");

            return ls.CreateMediaSourceParameters();
        }
    }
}
