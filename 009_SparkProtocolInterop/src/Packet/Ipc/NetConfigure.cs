using System;
using Spark.Protocol.Interop.Common;

namespace Spark.Protocol.Interop.Packet.Ipc
{
	public class NetConfigure : Spark.Protocol.Interop.Packet.Ipc.Packet
	{
	    /// <summary>Asks the node for its configuration.</summary>
	    public unsafe NetConfigure(Guid receiver) : base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
	    {
	        NewNative(typeof(NetConfigure), "receiver", receiver, "request_type", RequestTypeValues.Read);
	    }

	    /// <summary>The node's administrator credentials the request is made with.</summary>
	    public string Username { get { return GetFieldOr<string>("username", null); } set { SetField("username", value); } }

	    public string Password { get { return GetFieldOr<string>("password", null); } set { SetField("password", value); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new NetConfigure((Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)packet); }

		[Flags]
		public enum WriteFlagValues: uint
		{
			None                = 0,
			Identity            = 1,
			Authentication      = 2,
			ConfiguredModules   = 4,
			AvailableModules    = 8,
			NetworkEntities     = 16,
			NetworkBlackList    = 32,
			NetworkAuthorities  = 64
		}

		public enum RequestTypeValues: int
		{
			None            = 0,
			Write           = 1,
			Read            = 2,
			WriteThenRead   = 3,
			// the name 003 writes a configuration with
			Set             = Write
		}

		public enum WriteTypeValues: int
		{
			None            = 0,
			Full            = 1,
			Add             = 2,
			Delete          = 3,
			Update          = 4,
			UpdateExisting  = 5
		}

		public unsafe NetConfigure(
			Guid receiver,
			RequestTypeValues request_type, WriteTypeValues write_type, UInt32 write_flags,
			NetworkConfiguration configuration
			) :
			base((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure* block = (Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)Module1.@new(24ul);
				bool constructed = false;
				Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure* packet;
				try
				{
					if(block != null)
					{
						boost.uuids.uuid uid = Convert.ToUid(receiver);
						packet = Module1.ConstructNetConfigure(block, uid, (Spark.Protocol.Packet.Ipc.NetConfigure.request_type_t)request_type, (Spark.Protocol.Packet.Ipc.NetConfigure.write_type_t)write_type, (Spark.Protocol.Packet.Ipc.NetConfigure.write_flags_t)write_flags, configuration.m_configuration);
						constructed = true;
					}
					else
					{
						packet = (Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure*)0L;
						constructed = true;
					}
				}
				finally
				{
					if (!constructed)
						Module1.delete((void*)block, 24ul);
				}
				m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet;
				completed = true;
			}
			finally
			{
				if (!completed)
					base.Dispose(true);
			}
		}

		internal unsafe NetConfigure(Spark.Protocol.cppWrapper.Packet.Ipc.NetConfigure* packet) : base(
			((Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)packet)
		)	{ }
	}
}
