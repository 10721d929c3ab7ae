/*
 * Holds a device's NTP server list and the result code of the query. NoAnswer sets the code to
 * Error and the list to null.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class DeviceGetNtpSettingsResult : Result
    {
        public DeviceGetNtpSettingsResult(bool commandSent, bool answerReceived, DeviceNtpResult getNtpResult, List<string> ntpServers) : base(commandSent, answerReceived)
        {
            NtpServers = ntpServers;
            GetNpResult = getNtpResult;
        }

        public List<string> NtpServers { get; private set; }

        /// <summary>
        /// Error whenever there was no answer, so test this before enumerating NtpServers.
        /// </summary>
        public DeviceNtpResult GetNpResult { get; private set; }

        public static DeviceGetNtpSettingsResult FromAnswer(DeviceNtpResult getNtpResult, List<string> ntpServers)
        {
            return new DeviceGetNtpSettingsResult(true, true, getNtpResult, ntpServers);
        }

        public static DeviceGetNtpSettingsResult NoAnswer(bool commandSent)
        {
            return new DeviceGetNtpSettingsResult(commandSent, false, DeviceNtpResult.Error, null);
        }
    }
}
