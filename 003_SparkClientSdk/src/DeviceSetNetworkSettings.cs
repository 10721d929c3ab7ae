/*
 * Result types for device network commands: setting DNS, reading network protocol settings and
 * backing up configuration. Each type pairs a FromAnswer factory, which marks the command as sent
 * and answered, with a NoAnswer factory. NoAnswer records only whether the command was sent and
 * fills the payload with a fallback value. DeviceNetworkProtocolInfo is the per-protocol value, an
 * enabled flag and a port, stored in the protocol settings map.
 */
using System;

namespace Spark.Client.Sdk
{
    public class DeviceSetDnsSettingsResult : Result
    {
        public DeviceDnsResult SetDnsSettingsResult { get; private set; }

        public DeviceSetDnsSettingsResult(bool commandSent, bool answerReceived, DeviceDnsResult setDnsSettingsResult) : base(commandSent, answerReceived)
        {
            this.SetDnsSettingsResult = setDnsSettingsResult;
        }

        public static DeviceSetDnsSettingsResult FromAnswer(DeviceDnsResult setDnsSettingsResult)
        {
            return new DeviceSetDnsSettingsResult(true, true, setDnsSettingsResult);
        }

        public static DeviceSetDnsSettingsResult NoAnswer(bool commandSent)
        {
            // Without an answer the DNS outcome is reported as DeviceDnsResult.Error, so callers
            // that read only SetDnsSettingsResult still see a failure.
            return new DeviceSetDnsSettingsResult(commandSent, false, DeviceDnsResult.Error);
        }

    }
    public class DeviceGetNetworkProtocolsSettingsResult : DeviceResult
    {
        /// <summary>
        /// Keyed by protocol name, each entry says whether that protocol is enabled and on which
        /// port. The map is null when no answer arrived.
        /// </summary>
        public System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> Values { get; private set; }

        public DeviceGetNetworkProtocolsSettingsResult(bool commandSent, bool answerReceived, DeviceResultDetails deviceResultDetails, System.Collections.Generic.Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> values)
            : base(commandSent, answerReceived, deviceResultDetails)
        {
            this.Values = values;
        }

        public static DeviceGetNetworkProtocolsSettingsResult FromAnswer(DeviceResultDetails deviceResultDetails, System.Collections.Generic.Dictionary<DeviceNetworkProtocolName,DeviceNetworkProtocolInfo> values)
        {
            return new DeviceGetNetworkProtocolsSettingsResult(true, true, deviceResultDetails, values);
        }

        public static DeviceGetNetworkProtocolsSettingsResult NoAnswer(bool commandSent)
        {
            // No answer gives DeviceResultDetails.None and a null map.
            return new DeviceGetNetworkProtocolsSettingsResult(commandSent, false, DeviceResultDetails.None, null);
        }
    }

    public class DeviceNetworkProtocolInfo
    {
        public DeviceNetworkProtocolInfo(bool enabled, ushort port)
        {
            this.Enabled = enabled;
            this.Port = port;
        }

        public bool Enabled { get; private set; }
        /// <summary>
        /// Being a ushort, the port is limited to the range 0 to 65535.
        /// </summary>
        public ushort Port { get; private set; }
    }


    public class DeviceBackupConfigurationResult : DeviceCommandResult
    {
        /// <summary>
        /// BufferSize is passed in separately from Buffer, and nothing here checks that it matches
        /// Buffer's length.
        /// </summary>
        public UInt32 BufferSize { get; private set; }
        public byte[] Buffer { get; private set; }

        public DeviceBackupConfigurationResult(bool commandSent, bool answerReceived, bool commandSucceded, DeviceResultDetails deviceResultDetails, UInt32 bufferSize, byte[] buffer) : base(commandSent, answerReceived, commandSucceded, deviceResultDetails)
        {
            this.BufferSize = bufferSize;
            this.Buffer = buffer;
        }

        public static DeviceBackupConfigurationResult FromAnswer(bool commandSucceded, DeviceResultDetails deviceResultDetails, UInt32 bufferSize, byte[] buffer)
        {
            return new DeviceBackupConfigurationResult(true, true, commandSucceded, deviceResultDetails, bufferSize, buffer);
        }

        public static DeviceBackupConfigurationResult NoAnswer(bool commandSent)
        {
            // No answer gives failure, no details, a size of 0 and a null buffer.
            return new DeviceBackupConfigurationResult(commandSent, false, false, DeviceResultDetails.None, 0, null);
        }
    }
}
