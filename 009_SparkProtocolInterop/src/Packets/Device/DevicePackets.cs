using System;

using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Protocol.Interop.Packets.Device
{
    public class Reboot : InterModulePacket
    {
        public Reboot(Guid device)
            : base(WireIdOf(typeof(Reboot)), Guid.Empty, Guid.Empty, Guid.Empty)
        {
            SetField("device", device);
        }

        public bool Result { get { return GetFieldOr("result", false); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new Reboot((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe Reboot(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class RebootAnswer : Reboot
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RebootAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe RebootAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class RebootStatus : InterModulePacket
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RebootStatus((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe RebootStatus(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class RebootStatusAnswer : RebootStatus
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new RebootStatusAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe RebootStatusAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class FactoryDefaults : InterModulePacket
    {
        public FactoryDefaults(Guid device, DeviceFactoryDefaultsType type)
            : base(WireIdOf(typeof(FactoryDefaults)), Guid.Empty, Guid.Empty, Guid.Empty)
        {
            SetField("device", device);
            SetField("type", type);
        }

        public bool Result { get { return GetFieldOr("result", false); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FactoryDefaults((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe FactoryDefaults(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class FactoryDefaultsAnswer : FactoryDefaults
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FactoryDefaultsAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe FactoryDefaultsAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class SupportedDevices : InterModulePacket
    {

        public SupportedDevices(Guid src_module, Guid dst_module)

            : base(WireIdOf(typeof(SupportedDevices)), src_module, dst_module, Guid.Empty) { }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SupportedDevices((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe SupportedDevices(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class SupportedDevicesAnswer : SupportedDevices
    {

        /// <summary>Vendor and model pairs (a vendor with an empty model supports any of its models).</summary>

        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> Result

        {

            get { return GetFieldOr<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>>("result", null) ?? new System.Collections.Generic.KeyValuePair<string, string>[0]; }

        }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new SupportedDevicesAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe SupportedDevicesAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class ConfigurationOptions : InterModulePacket
    {
        public ConfigurationOptions(Guid device)
            : base(WireIdOf(typeof(ConfigurationOptions)), Guid.Empty, Guid.Empty, Guid.Empty)
        {
            SetField("device", device);
        }

        public DeviceOptionsContentType ContentType { get { return GetFieldOr("content_type", DeviceOptionsContentType.None); } }

        /// <summary>The device's options as an XML document.</summary>
        public string Content { get { return GetFieldOr("content", string.Empty); } }

        public OpResultDetails Details { get { return GetFieldOr("details", OpResultDetails.None); } }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ConfigurationOptions((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe ConfigurationOptions(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }

    public class ConfigurationOptionsAnswer : ConfigurationOptions
    {
        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new ConfigurationOptionsAnswer((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet); }

        internal unsafe ConfigurationOptionsAnswer(Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket* packet) : base(packet) { }
    }
}
