using System;

namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    [Flags]
    public enum DiscoveryProtocol : uint
    {
        /// <summary>
        /// Undefined protocol
        /// </summary>
        Unknown = 0x0,
        /// <summary>
        /// Bonjour as defined by RFC 6762
        /// </summary>
        Bonjour = 0x1,
        /// <summary>
        /// Universal Plug and Play Protocol
        /// </summary>
        UPnP = 0x2,
        /// <summary>
        /// Video Product Protocol
        /// </summary>
        Onvif = 0x4,
        Max = 0x3,
        /// <summary>
        /// Activate all protocols
        /// </summary>
        All = 0xFFFFFFFF
    }
}
