/*
 * Holds the auto-acknowledge settings, an enabled flag and a time value, each kept as text in its
 * own child of the XML element and converted with the Sdk bool and int helpers.
 */
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("auto_ack")]
    internal class EventAlarmAcknowledgeAutoAck : ComplexElement, IEventAlarmAcknowledgeAutoAck
    {
        public EventAlarmAcknowledgeAutoAck()
        { }

        public EventAlarmAcknowledgeAutoAck(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        [ElementName("enabled")]
        public bool Enabled
        {
            get
            {
                return GetElementValue<bool>(() => this.Enabled).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.Enabled, value.ToSdkString());
            }
        }
        /// <summary>
        /// Any int is accepted and written unchanged through ToSdkString; no range check is
        /// applied.
        /// </summary>
        [ElementName("time")]
        public int Time
        {
            get
            {
                return GetElementValue<int>(() => this.Time).ToSdkInt32();
            }
            set
            {
                SetElementValue<int>(() => this.Time, value.ToSdkString());
            }
        }
    }
}
