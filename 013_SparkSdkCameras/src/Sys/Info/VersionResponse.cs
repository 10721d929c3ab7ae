using System;
using System.Linq;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Info
{
    /// <summary>
    /// The response from a 'info version' request.
    /// </summary>
    [XmlRoot("response")]
    [XmlInclude(typeof(Version))]
    public class VersionResponse : BaseResponse
    {
        public VersionResponse()
        {
            Version = new Version();
        }

        /// <summary>
        /// The version information.
        /// </summary>
        [XmlElement("version")]
        public Version Version { get; set; }
    }
}
