/*
 * Describes one acknowledgement step, with its text content and a reject-failure flag, both read
 * from and written to children of the step's XML element.
 */
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("step")]
    internal class EventAlarmAcknowledgeStep : ComplexElement, IEventAlarmAcknowledgeStep
    {
        public EventAlarmAcknowledgeStep()
        { }

        public EventAlarmAcknowledgeStep(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        [ElementName("content")]
        public string Content
        {
            get
            {
                return GetElementValue<string>(() => this.Content);
            }
            set
            {
                SetElementValue<string>(() => this.Content, value);
            }
        }
        /// <summary>
        /// Written with ToSdkString and read with ToSdkBool, so it uses the same boolean text
        /// format as the other alarm settings.
        /// </summary>
        [ElementName("reject_failure")]
        public bool RejectFailure
        {
            get
            {
                return GetElementValue<bool>(() => this.RejectFailure).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.RejectFailure, value.ToSdkString());
            }
        }
    }

}
