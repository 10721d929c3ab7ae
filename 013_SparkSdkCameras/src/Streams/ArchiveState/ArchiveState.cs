using System;
using System.Xml.Serialization;
using Spark.Sdk.Cameras.Sys.Time;

namespace Spark.Sdk.Cameras.Streams.ArchiveState
{
    /// <summary>
    /// The archive state of every recorded stream.
    /// </summary>
    [XmlRoot("archivestate")]
    public class ArchiveState
    {
        public ArchiveState()
        {
            Streams = new Stream[0];
        }

        [XmlElement("stream")]
        public Stream[] Streams { get; set; }
    }

    /// <summary>
    /// The archive state of one recorded stream: how many recordings it holds and the time range they cover.
    /// </summary>
    public class Stream
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("recordings")]
        public int Recordings { get; set; }

        [XmlIgnore]
        public DateTime? StartTime { get; set; }

        [XmlIgnore]
        public DateTime? StopTime { get; set; }

        [XmlElement("starttime")]
        public string StartTimeString
        {
            get { return StartTime.HasValue ? RtspIso8601DateTimeConverter.ConvertToInvariantString(StartTime) : null; }
            set { StartTime = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value); }
        }

        [XmlElement("stoptime")]
        public string StopTimeString
        {
            get { return StopTime.HasValue ? RtspIso8601DateTimeConverter.ConvertToInvariantString(StopTime) : null; }
            set { StopTime = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value); }
        }
    }
}
