/*
 * Maps an XML response root with a recctrl child onto Recctrl, keeping an empty default instance
 * when that element is absent.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams.RecordingControl
{
    [XmlRoot("response")]
    [XmlInclude(typeof(Recctrl))]

    public class RecctrlResponse : BaseResponse
    {
        public RecctrlResponse()
        {
            Recctrl = new Recctrl();
        }

        [XmlElement("recctrl")]
        public Recctrl Recctrl { get; set; }
    }
}
