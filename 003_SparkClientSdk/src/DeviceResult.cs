/*
 * Base result for device commands, adding a DeviceResultDetails value to the sent and answered
 * flags. Subclasses pass their details through the protected constructor. NoAnswer reports None
 * details.
 */
namespace Spark.Client.Sdk
{
    public class DeviceResult : Result
    {
        protected DeviceResult(bool commandSent, bool answerReceived, DeviceResultDetails deviceAnswerDetails)
            : base(commandSent, answerReceived)
        {
            AnswerDetails = deviceAnswerDetails;
        }

        public DeviceResultDetails AnswerDetails { get; private set; }

        public static DeviceResult FromAnswer(DeviceResultDetails deviceAnswerDetails)
        {
            return new DeviceResult(true, true, deviceAnswerDetails);
        }

        public static DeviceResult NoAnswer(bool commandSent)
        {
            return new DeviceResult(commandSent, false, DeviceResultDetails.None);
        }
    }
}
