/*
 * Reports the outcome of setting a device's NTP servers as one DeviceNtpResult code, read through
 * SetNpResult. FromAnswer stores the device's code. NoAnswer sets Error and passes commandSent
 * through.
 */
namespace Spark.Client.Sdk
{
    public class DeviceSetNtpSettingsResult : Result
    {
        public DeviceSetNtpSettingsResult(bool commandSent, bool answerReceived, DeviceNtpResult setNtpResult) : base(commandSent, answerReceived)
        {
            SetNpResult = setNtpResult;
        }

        public DeviceNtpResult SetNpResult { get; private set; }

        public static DeviceSetNtpSettingsResult FromAnswer(DeviceNtpResult setNtpResult)
        {
            return new DeviceSetNtpSettingsResult(true, true, setNtpResult);
        }

        public static DeviceSetNtpSettingsResult NoAnswer(bool commandSent)
        {
            return new DeviceSetNtpSettingsResult(commandSent, false, DeviceNtpResult.Error);
        }
    }
}
