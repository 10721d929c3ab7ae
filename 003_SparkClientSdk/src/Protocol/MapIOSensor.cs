/*
 * Map device for an I/O sensor, tagged "iosensor". Beyond the MapDevice members it adds
 * AuxOutputID, a Guid kept as the "auxoutputid" element's text and converted with ToSdkGuid and
 * ToSdkString.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Windows;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("iosensor")]
    internal class MapIOSensor : MapDevice, IMapIOSensor
    {
        public MapIOSensor(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("auxoutputid")]
        public Guid AuxOutputID
        {
            get
            {
                return this.GetElementValue<Guid>(() => this.AuxOutputID, "").ToSdkGuid();
            }

            set
            {
                this.SetElementValue<Guid>(() => this.AuxOutputID, value.ToSdkString());
            }
        }
    }
}
