namespace Spark.Protocol.Interop.Packets.Device
{
    /// <summary>Whether a network protocol of a camera is on, and its port.</summary>
    public class DeviceNetworkProtocolInfo
    {
        public DeviceNetworkProtocolInfo(bool enabled, ushort port)
        {
            Enabled = enabled;
            Port = port;
        }

        public bool Enabled { get; private set; }
        public ushort Port { get; private set; }
    }
}
