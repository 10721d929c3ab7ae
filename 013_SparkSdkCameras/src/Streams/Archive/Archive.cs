using System;
using System.Xml.Serialization;
using Spark.Sdk.Cameras.Sys.Time;

namespace Spark.Sdk.Cameras.Streams.Archive
{
    [XmlRoot("response")]
    [XmlInclude(typeof(Archive))]
    public class ArchiveResponse : BaseResponse
    {
        public ArchiveResponse()
        {
            Archive = new Archive();
        }

        [XmlElement("archive")]
        public Archive Archive { get; set; }
    }

    [XmlRoot("response")]
    [XmlInclude(typeof(SingleArchive))]
    public class SingleArchiveResponse : BaseResponse
    {
        public SingleArchiveResponse()
        {
            Archive = new SingleArchive();
        }

        [XmlElement("archive")]
        public SingleArchive Archive { get; set; }
    }

    /// <summary>
    /// The recordings of every stream.
    /// </summary>
    [XmlRoot("archive")]
    public class Archive
    {
        public Archive()
        {
            Streams = new Stream[0];
        }

        [XmlElement("stream")]
        public Stream[] Streams { get; set; }
    }

    /// <summary>
    /// The recordings of one stream.
    /// </summary>
    [XmlRoot("archive")]
    public class SingleArchive
    {
        public SingleArchive()
        {
            Stream = new Stream();
        }

        [XmlElement("stream")]
        public Stream Stream { get; set; }
    }

    /// <summary>
    /// A recorded stream and its recordings.
    /// </summary>
    public class Stream
    {
        private Recording[] recordings;

        public Stream()
        {
            Recordings = new Recording[0];
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// The stream's recordings; empty, never null, when it has none (the serializer sets null for a stream
        /// without a recording element).
        /// </summary>
        [XmlElement("recording")]
        public Recording[] Recordings
        {
            get { return recordings; }
            set { recordings = value ?? new Recording[0]; }
        }
    }

    /// <summary>
    /// One recording of a stream: its encoding and the time range it covers (StopTime is null while it is still recording).
    /// </summary>
    public class Recording
    {
        public Recording()
        {
            Resolution = new Sys.Info.Resolution();
            Video = VideoEncoder.None;
            Audio = AudioEncoder.None;
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("quality")]
        public int Quality { get; set; }

        [XmlElement("fps")]
        public double Fps { get; set; }

        [XmlElement("video")]
        public VideoEncoder Video { get; set; }

        [XmlElement("audio")]
        public AudioEncoder Audio { get; set; }

        [XmlElement("render")]
        public Render Render { get; set; }

        [XmlElement("resolution")]
        public Sys.Info.Resolution Resolution { get; set; }

        [XmlIgnore]
        public DateTime StartTime { get; set; }

        [XmlIgnore]
        public DateTime? StopTime { get; set; }

        [XmlElement("starttime")]
        public string StartTimeString
        {
            get { return RtspIso8601DateTimeConverter.ConvertToInvariantString(StartTime); }
            set { StartTime = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value) ?? DateTime.MinValue; }
        }

        [XmlElement("stoptime")]
        public string StopTimeString
        {
            get { return StopTime.HasValue ? RtspIso8601DateTimeConverter.ConvertToInvariantString(StopTime) : null; }
            set { StopTime = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value); }
        }

        /// <summary>
        /// Start of the range the recording was asked within (set by listings made on the client side).
        /// </summary>
        [XmlIgnore]
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// End of the range the recording was asked within (set by listings made on the client side).
        /// </summary>
        [XmlIgnore]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Tells whether the other recording is the same recording of the stream (same id and start).
        /// </summary>
        public bool IsTheSameRecording(Recording recording)
        {
            if (recording == null) return false;
            if (ReferenceEquals(this, recording)) return true;
            return Id == recording.Id && StartTime == recording.StartTime;
        }
    }
}
