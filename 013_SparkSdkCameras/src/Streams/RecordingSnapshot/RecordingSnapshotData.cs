using System;
using System.Xml.Serialization;
using Spark.Sdk.Cameras.Sys.Time;

namespace Spark.Sdk.Cameras.Streams.RecordingSnapshot
{
    /// <summary>
    /// Describes the recorded frame nearest to a requested time: its stream, its recording and the frame itself.
    /// </summary>
    [XmlRoot("recsnapshot")]
    public class RecordingSnapshotData
    {
        public RecordingSnapshotData()
        {
            Stream = new SnapshotStream();
        }

        [XmlElement("stream")]
        public SnapshotStream Stream { get; set; }

        public class SnapshotStream
        {
            public SnapshotStream()
            {
                Recording = new SnapshotRecording();
            }

            [XmlAttribute("id")]
            public string Id { get; set; }

            [XmlElement("recording")]
            public SnapshotRecording Recording { get; set; }
        }

        public class SnapshotRecording
        {
            public SnapshotRecording()
            {
                Frame = new SnapshotFrame();
            }

            [XmlAttribute("id")]
            public string Id { get; set; }

            [XmlElement("frame")]
            public SnapshotFrame Frame { get; set; }
        }

        public class SnapshotFrame
        {
            [XmlIgnore]
            public DateTime? Time { get; set; }

            [XmlAttribute("time")]
            public string TimeString
            {
                get { return Time.HasValue ? RtspIso8601DateTimeConverter.ConvertToInvariantString(Time) : null; }
                set { Time = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value); }
            }

            [XmlAttribute("width")]
            public int Width { get; set; }

            [XmlAttribute("height")]
            public int Height { get; set; }
        }
    }
}
