using Spark.Protocol.cppWrapper.Packets.Device;
namespace Spark.Protocol.Interop.Packets.Device
{
	public class SetDateAndTimeAnswer : Spark.Protocol.Interop.Packets.Device.SetDateAndTime
	{
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SetDateAndTimeAnswer((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer*)packet); }

		public unsafe SetDateAndTimeAnswer(Spark.Protocol.Interop.Packets.Device.SetDateAndTime request, Spark.Protocol.Interop.Packets.Device.DeviceDateTimeResult result) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)null)
		{
			bool completed = false;
			try
			{
				Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer* memory = (Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer*)Module1.@new(24);
				bool initialized = false;
				Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer* native_packet;
				try
				{
					if (memory == null)
					{
						native_packet = null;
						initialized = true;
					}
					else
					{
						native_packet = Module1.create_set_date_time_answer_packet(memory, (Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)(request.m_packet), (Spark.Protocol.Packets.Device.datetime_result_t)result);
						initialized = true;
					}
				}
				finally
				{
					if (!initialized)
					{
						Module1.delete(memory, 24);
					}
				}
				this.m_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)native_packet;
				completed = true;
			}
			finally
			{
				if (!completed)
				{
					base.Dispose(true);
				}
			}
		}
		internal unsafe SetDateAndTimeAnswer(Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTimeAnswer* packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)packet)
		{}
		internal unsafe SetDateAndTimeAnswer(Spark.Protocol.Interop.Packet.Ipc.Packet packet) : base((Spark.Protocol.cppWrapper.Packets.Device.SetDateAndTime*)packet.m_packet)
		{}
	}
}
