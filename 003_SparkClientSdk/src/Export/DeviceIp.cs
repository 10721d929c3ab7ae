/*
 * Holds a device's IP address and port as elements of a complex element. The port is stored as
 * text and converted to and from ushort on each access.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class DeviceIp : ComplexElement, IDeviceIp
    {
        public DeviceIp()
            : base()
        {
        }

        [ElementName(Constants.Elements.Address)]
        public string IpAddress
        {
            get { return GetElementValue<string>(() => IpAddress, string.Empty); }
            set { SetElementValue<string>(() => IpAddress, value); }
        }

        [ElementName(Constants.Elements.Port)]
        public ushort Port
        {
            // An absent port element falls back to "0", so an unset port reads as 0.
            get { return GetElementValue<ushort>(() => Port, "0").ToSdkUInt16(); }
            set { SetElementValue<ushort>(() => Port, value.ToSdkString()); }
        }
    }
}
