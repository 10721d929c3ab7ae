using System.Linq;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Network
{
    /// <summary>
    /// The response from a 'sys net' request.
    /// </summary>
    [XmlRoot("response")]
    [XmlInclude(typeof(Network))]
    public class NetworkResponse : BaseResponse
    {
        public NetworkResponse()
        {
            Network = new Network();
        }

        /// <summary>
        /// The network information.
        /// </summary>
        [XmlElement("net")]
        public Network Network { get; set; }
    }
}
