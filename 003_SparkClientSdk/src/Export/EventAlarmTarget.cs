/*
 * Wraps one entry of an alarm's targets list; like the resource entry, its only value is a uid
 * converted between text and Guid by the Sdk helpers.
 */
using System;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("target")]
    internal class EventAlarmTarget : ComplexElement, IEventAlarmTarget
    {
        public EventAlarmTarget()
        { }

        public EventAlarmTarget(XmlElement xmlElement, Resource resource)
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
