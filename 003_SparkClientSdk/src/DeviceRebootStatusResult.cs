/*
 * Reports a device's reboot status. The constructor is private, so instances come only from
 * FromAnswer, which stores the given RebootStatus, and from NoAnswer, which sets
 * RebootStatus.Unknown.
 */
namespace Spark.Client.Sdk
{
    public class DeviceRebootStatusResult : Result
    {
        private DeviceRebootStatusResult(bool commandSent, bool answerReceived, RebootStatus rebootStatus) : base(commandSent, answerReceived)
        {
            RebootStatus = rebootStatus;
        }

        public RebootStatus RebootStatus { get; private set; }

        public static DeviceRebootStatusResult FromAnswer(string message, int progress, RebootStatus rebootStatus)
        {
            return new DeviceRebootStatusResult(true, true, rebootStatus);
        }

        public static DeviceRebootStatusResult NoAnswer(bool commandSent)
        {
            return new DeviceRebootStatusResult(commandSent, false, RebootStatus.Unknown);
        }
    }
}
