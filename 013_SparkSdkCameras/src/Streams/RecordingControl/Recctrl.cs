using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.RecordingControl
{
    /// <summary>
    /// The recording control state of every stream.
    /// </summary>
    [XmlRoot("recctrl")]
    public class Recctrl
    {
        public Recctrl()
        {
            Streams = new Stream[0];
        }

        [XmlElement("stream")]
        public Stream[] Streams { get; set; }
    }

    /// <summary>
    /// The recording control state of one stream: whether it is recording now.
    /// </summary>
    public class Stream
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("recording")]
        public bool Recording { get; set; }
    }
}
