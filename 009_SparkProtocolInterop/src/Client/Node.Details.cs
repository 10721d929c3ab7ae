/*
 * What a node tells about itself (name, type, addresses, ports, build, router, clocks) read from
 * the native client, and the modules of its last configuration.
 */
using System;
using System.Collections.Generic;

namespace Spark.Protocol.Interop.Client
{
    public partial class Node
    {
        /// <summary>The modules the node's last configuration announced (the same objects the client raised).</summary>
        internal List<Module> m_modules = new List<Module>();

        public List<Module> Modules { get { return m_modules; } }

        private unsafe object Field(string name)
        {
            var client = m_client;
            if (client == null || client.m_client == null) return null;
            return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_GetNodeField(client.m_client, Spark.Protocol.Interop.Convert.ToUid(Uid), name);
        }

        public string Name { get { return Field("name") as string ?? string.Empty; } }

        public string Type { get { return Field("type") as string ?? string.Empty; } }

        public string Address { get { return Field("address") as string ?? string.Empty; } }

        public string IpAddress { get { return Field("ip") as string ?? string.Empty; } }

        public string HostName { get { return Field("hostname") as string ?? string.Empty; } }

        public ushort Port { get { return Field("port") as ushort? ?? 0; } }

        public ushort StreamingPort { get { return Field("streaming_port") as ushort? ?? 0; } }

        public ulong BuildNumber { get { return Field("build") as ulong? ?? 0; } }

        public Guid Router { get { return Field("router") as Guid? ?? Guid.Empty; } }

        public bool HasUtcTime { get { return Field("utc_offset") is TimeSpan; } }

        /// <summary>The node's clock in UTC (this machine's clock moved by the node's offset).</summary>
        public DateTime UtcTime { get { var offset = Field("utc_offset") as TimeSpan?; return DateTime.UtcNow + (offset ?? TimeSpan.Zero); } }

        public bool HasLocalTime { get { return Field("local_offset") is TimeSpan; } }

        public DateTime LocalTime { get { var offset = Field("local_offset") as TimeSpan?; return UtcTime + (offset ?? TimeSpan.Zero); } }
    }
}
