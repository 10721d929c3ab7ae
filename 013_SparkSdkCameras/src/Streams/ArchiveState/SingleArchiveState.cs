/*
 * Models an archivestate XML element with one stream child; the constructor presets an empty
 * Stream so it stays non-null when that element is missing.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.ArchiveState
{
    [XmlRoot("archivestate")]
    [XmlInclude(typeof(Stream))]

    public class SingleArchiveState
    {
        public SingleArchiveState()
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
