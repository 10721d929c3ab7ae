/*
 * Extends DeviceResult with one success flag for a device command. FromAnswer records an answered
 * command with the device's details. NoAnswer records an unsuccessful one with None details and
 * passes commandSent through unchanged.
 */
namespace Spark.Client.Sdk
{
    public class DeviceCommandResult : DeviceResult
    {
        protected DeviceCommandResult(bool commandSent, bool answerReceived, bool commandSucceeded, DeviceResultDetails deviceAnswerDetails)
            : base(commandSent, answerReceived, deviceAnswerDetails)
        {
            CommandSucceeded = commandSucceeded;
        }

        public bool CommandSucceeded { get; private set; }

        public static DeviceCommandResult FromAnswer(bool commandSucceeded, DeviceResultDetails deviceAnswerDetails)
        {
            return new DeviceCommandResult(true, true, commandSucceeded, deviceAnswerDetails);
        }

        public static DeviceCommandResult NoAnswer(bool commandSent)
        {
            return new DeviceCommandResult(commandSent, false, false, DeviceResultDetails.None);
        }
    }
}
