using System.Linq;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Time
{
    /// <summary>
    /// The response from a 'sys time' request.
    /// </summary>
    [XmlRoot("response")]
    [XmlInclude(typeof(Time))]
    public class TimeResponse : BaseResponse
    {
        public TimeResponse()
        {
            Time = new Time();
        }

        /// <summary>
        /// The time information.
        /// </summary>
        [XmlElement("time")]
        public Time Time { get; set; }
    }
}
