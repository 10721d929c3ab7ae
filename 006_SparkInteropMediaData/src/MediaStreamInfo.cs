/*
 * Collects the streams found in one piece of media, grouped by kind into three string-keyed
 * dictionaries, along with a duration and optional UTC start and stop times. HasVideo, HasAudio,
 * HasMetadata and IsEmpty are computed from the dictionary counts on each read. Adding or removing
 * entries therefore changes them immediately, with no separate flag to keep in step.
 */
using System;
using System.Collections.Generic;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class MediaStreamInfo
    {
        public bool HasVideo
        {
            get { return VideoStreams.Count > 0; }
        }

        public bool HasAudio
        {
            get {return AudioStreams.Count > 0; }
        }

        public bool HasMetadata
        {
            get {return MetadataStreams.Count > 0; }
        }

        public bool IsEmpty
        {
            get { return !HasVideo && !HasAudio && !HasMetadata; }
        }

        /// <summary>
        /// The private setter lets callers edit entries but not replace the dictionary, which the
        /// constructor always creates.
        /// </summary>
        public Dictionary<string, VideoStream> VideoStreams { get; private set; }

        public Dictionary<string, AudioStream> AudioStreams { get; private set; }

        public Dictionary<string, MetadataStream> MetadataStreams { get; private set; }

        public double Duration { get; set; }

        public DateTime? UtcStartTime { get; set; }

        public DateTime? UtcStopTime { get; set; }

        public MediaStreamInfo()
        {
            VideoStreams = new Dictionary<string, VideoStream>();
            AudioStreams = new Dictionary<string, AudioStream>();
            MetadataStreams = new Dictionary<string, MetadataStream>();
            Duration = 0.0;
            UtcStartTime = null;
            UtcStopTime = null;
        }
    }
}
