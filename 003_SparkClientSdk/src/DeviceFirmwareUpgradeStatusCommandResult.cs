/*
 * Reports a firmware upgrade's state: a status value, a message and a progress number. FromAnswer
 * copies the device's values. NoAnswer uses an empty message, zero progress and
 * FirmwareUpgradeStatus.Unknown, so an unanswered status query reads as Unknown.
 */
namespace Spark.Client.Sdk
{
    public class DeviceFirmwareUpgradeStatusCommandResult : Result
    {
        public DeviceFirmwareUpgradeStatusCommandResult(bool commandSent, bool answerReceived, string message, int progress, FirmwareUpgradeStatus firmwareUpgradeStatusResult) : base(commandSent, answerReceived)
        {
            FirmwareUpgradeStatusResult = firmwareUpgradeStatusResult;
            Message = message;
            Progress = progress;
        }

        public FirmwareUpgradeStatus FirmwareUpgradeStatusResult { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Stored as given with no range check. Nothing here limits it to 0 to 100.
        /// </summary>
        public int Progress { get; private set; }

        public static DeviceFirmwareUpgradeStatusCommandResult FromAnswer(string message, int progress, FirmwareUpgradeStatus firmwareUpgradeStatusResult)
        {
            return new DeviceFirmwareUpgradeStatusCommandResult(true, true, message, progress, firmwareUpgradeStatusResult);
        }

        public static DeviceFirmwareUpgradeStatusCommandResult NoAnswer(bool commandSent)
        {
            return new DeviceFirmwareUpgradeStatusCommandResult(commandSent, false, string.Empty, 0, FirmwareUpgradeStatus.Unknown);
        }
    }
}
