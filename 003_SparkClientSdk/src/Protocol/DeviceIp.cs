/*
 * Holds a device's network address as two string elements in the ComplexElement store, converting
 * the port between ushort and text on each access.
 */
namespace Spark.Client.Sdk.Protocol
{
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;

    internal class DeviceIp : ComplexElement, IDeviceIp
    {
        public DeviceIp()
        {
        }

        [ElementName("address")]
        public string IpAddress
        {
            get { return this.GetElementValue(() => IpAddress, string.Empty); }

            set { this.SetElementValue(() => IpAddress, value); }
        }

        [ElementName("port")]
        public ushort Port
        {
            // The port is stored as text: the setter writes ToSdkString of the number, and the
            // getter parses with ToSdkUInt16, reading "0" and so returning 0 while the element is
            // unset.
            get { return this.GetElementValue(() => Port, "0").ToSdkUInt16(); }

            set { this.SetElementValue(() => Port, value.ToSdkString()); }
        }
    }
}
