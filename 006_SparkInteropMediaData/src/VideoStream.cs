/*
 * Describes one video stream: codec, frame size, frame rate and frame count, alongside the
 * inherited bit rate.
 */
using System;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class VideoStream : BaseStream
    {
        public VideoCodecIds CodecId { get; set; }

        public uint FrameWidth { get; set; }

        public uint FrameHeight { get; set; }

        public double Fps { get; set; }

        public uint TotalFramesNumber { get; set; }
    }
}
