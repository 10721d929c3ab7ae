/*
 * Models a recctrl XML element with one stream child; the constructor presets an empty Stream so
 * it stays non-null when that element is missing.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.RecordingControl
{
    [XmlRoot("recctrl")]
    [XmlInclude(typeof(Stream))]

    public class SingleRecctrl
    {
        public SingleRecctrl()
        {
            Stream = new Stream();
        }

            [XmlElement("stream")]
            public Stream Stream
            {
                get;
                set;
            }
    }
}
