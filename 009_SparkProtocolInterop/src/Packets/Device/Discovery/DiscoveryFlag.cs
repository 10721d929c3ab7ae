using System;

namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    [Flags]
    public enum DiscoveryFlag : uint
    {
        None = 0x0,
        ClearCache = 0x1,
        /// <summary>
        /// ClearCache is the only flag at the time of writing
        /// </summary>
        Max = 0x1,
        /// <summary>
        /// activate all functions
        /// </summary>
        All = 0xFFFFFFFF
    }
}
