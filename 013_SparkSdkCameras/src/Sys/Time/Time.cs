using System;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Time
{
    /// <summary>
    /// The camera's clock: the current UTC time and the Olson DB name of its time zone.
    /// </summary>
    [XmlRoot("time")]
    public class Time
    {
        [XmlIgnore]
        public DateTime? Utc { get; set; }

        [XmlElement("utc")]
        public string UtcString
        {
            get { return Utc.HasValue ? RtspIso8601DateTimeConverter.ConvertToInvariantString(Utc) : null; }
            set { Utc = RtspIso8601DateTimeConverter.ConvertFromInvariantString(value); }
        }

        [XmlElement("timezone")]
        public string TimeZone { get; set; }
    }
}
