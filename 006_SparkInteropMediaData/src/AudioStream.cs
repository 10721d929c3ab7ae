/*
 * Describes one audio stream: its codec identifier plus the inherited bit rate.
 */
using System;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class AudioStream : BaseStream
    {
        public AudioCodecIds CodecId { get; set; }
    }
}
