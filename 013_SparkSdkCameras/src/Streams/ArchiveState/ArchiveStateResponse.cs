/*
 * Maps an XML response root element whose archivestate child is read into an ArchiveState, on top
 * of the BaseResponse fields.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.ArchiveState
{
    [XmlRoot("response")]
    [XmlInclude(typeof(ArchiveState))]

    public class ArchiveStateResponse : BaseResponse
    {
        public ArchiveStateResponse()
        {
            // Serializer-set values replace this default, so the property stays non-null when the
            // archivestate element is absent.
            ArchiveState = new ArchiveState();
        }

        [XmlElement("archivestate")]
        public ArchiveState ArchiveState { get; set; }
    }
}
