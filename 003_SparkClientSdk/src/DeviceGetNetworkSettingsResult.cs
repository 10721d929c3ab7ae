/*
 * Holds a device's network interfaces in a dictionary keyed by string, along with the DeviceResult
 * details. FromAnswer stores the dictionary as given. NoAnswer uses None details and a null
 * dictionary, so callers must test NetworkInterfaces for null before looking up or iterating
 * interfaces.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class DeviceGetNetworkSettingsResult : DeviceResult
    {
        public DeviceGetNetworkSettingsResult(bool commandSent, bool answerReceived, DeviceResultDetails getNetworkResult, Dictionary<string, DeviceNetworkInterface> deviceNetworkInterfaces) : base(commandSent, answerReceived, getNetworkResult)
        {
            NetworkInterfaces = deviceNetworkInterfaces;
        }

        public Dictionary<string, DeviceNetworkInterface> NetworkInterfaces { get; private set; }

        public static DeviceGetNetworkSettingsResult FromAnswer(DeviceResultDetails getNetworkResult, Dictionary<string, DeviceNetworkInterface> deviceNetworkInterfaces)
        {
            return new DeviceGetNetworkSettingsResult(true, true, getNetworkResult, deviceNetworkInterfaces);
        }

        public static DeviceGetNetworkSettingsResult NoAnswer(bool commandSent)
        {
            return new DeviceGetNetworkSettingsResult(commandSent, false, DeviceResultDetails.None, null);
        }
    }
}
