/*
 * Abstract base for the CIAS map devices that have a field of view. It adds only SensorID, a Guid
 * kept as the "sensorid" element's text, converted with ToSdkGuid on read and ToSdkString on
 * write.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Windows;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    internal abstract class MapCIAS : MapDeviceFOV, IMapCIAS
    {
        public MapCIAS(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("sensorid")]
        public Guid SensorID
        {
            get
            {
                return this.GetElementValue<Guid>(() => this.SensorID, "").ToSdkGuid();
            }

            set
            {
                this.SetElementValue<Guid>(() => this.SensorID, value.ToSdkString());
            }
        }
    }
}
