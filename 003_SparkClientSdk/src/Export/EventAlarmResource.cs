/*
 * Wraps one entry of an alarm's resources list and exposes only its uid, which is written with
 * ToSdkString and parsed back with ToSdkGuid.
 */
using System;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("resource")]
    internal class EventAlarmResource : ComplexElement, IEventAlarmResource
    {
        public EventAlarmResource()
        { }

        public EventAlarmResource(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        [ElementName("uid")]
        public Guid Uid
        {
            get
            {
                return GetElementValue<Guid>(() => this.Uid).ToSdkGuid();
            }
            set
            {
                SetElementValue<Guid>(() => this.Uid, value.ToSdkString());
            }
        }
    }
}
