/*
 * Maps an XML response root carrying a recsnapshot child element onto RecordingSnapshotData, on
 * top of the BaseResponse fields.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.RecordingSnapshot
{
    [XmlRoot("response")]
    [XmlInclude(typeof(RecordingSnapshotData))]
    public class RecordingSnapshotDataResponse : BaseResponse
    {
        public RecordingSnapshotDataResponse()
        {
            // This default remains when the recsnapshot element is absent, so callers still get an
            // object rather than null.
            RecordingSnapshot = new RecordingSnapshotData();
        }

        [XmlElement("recsnapshot")]
        public RecordingSnapshotData RecordingSnapshot { get; set; }
    }
}
