/*
 * Maps an XML response root whose archivestate child holds one stream, reading it into
 * SingleArchiveState under the same element name ArchiveStateResponse uses.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.ArchiveState
{
    [XmlRoot("response")]
    [XmlInclude(typeof(SingleArchiveState))]

    public class SingleArchiveStateResponse : BaseResponse
    {
        public SingleArchiveStateResponse()
        {
            SingleArchiveState = new SingleArchiveState();
        }

        [XmlElement("archivestate")]
        public SingleArchiveState SingleArchiveState { get; set; }
    }
}
