/*
 * Maps an XML response root whose recctrl child holds one stream, reading it into SingleRecctrl
 * under the same element name RecctrlResponse uses.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.RecordingControl
{
    [XmlRoot("response")]
    [XmlInclude(typeof(SingleRecctrl))]

    public class SingleRecctrlResponse : BaseResponse
    {
        public SingleRecctrlResponse()
        {
            Recctrl = new SingleRecctrl();
        }

        [XmlElement("recctrl")]
        public SingleRecctrl Recctrl { get; set; }
    }
}
