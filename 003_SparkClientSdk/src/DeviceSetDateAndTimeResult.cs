/*
 * Reports whether setting a device's date and time worked, as one DeviceDateTimeResult code.
 * NoAnswer reports Error, so the code alone does not tell a missing reply from a device error. The
 * answered flag passed to the base does.
 */
namespace Spark.Client.Sdk
{
    public class DeviceSetDateAndTimeResult : Result
    {
        public DeviceSetDateAndTimeResult(bool commandSent, bool answerReceived, DeviceDateTimeResult setDateTimeResult) : base(commandSent, answerReceived)
        {
            SetDateTimeResult = setDateTimeResult;
        }

        public DeviceDateTimeResult SetDateTimeResult { get; private set; }

        public static DeviceSetDateAndTimeResult FromAnswer(DeviceDateTimeResult setDateTimeResult)
        {
            return new DeviceSetDateAndTimeResult(true, true, setDateTimeResult);
        }

        public static DeviceSetDateAndTimeResult NoAnswer(bool commandSent)
        {
            return new DeviceSetDateAndTimeResult(commandSent, false, DeviceDateTimeResult.Error);
        }
    }
}
