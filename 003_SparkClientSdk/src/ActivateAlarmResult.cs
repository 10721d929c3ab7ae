
/*
 * Wraps the outcome of an alarm activation command: the sent, answered and succeeded flags kept by
 * the base result, plus the operation details that came with the answer.
 */
namespace Spark.Client.Sdk
{
    public class ActivateAlarmResult : CommandResult
    {
        public OpResultDetails ResultDetails { get; private set; }

        public ActivateAlarmResult(bool commandSent, bool answerReceived, bool commandSucceeded, OpResultDetails opResultDetails) : base(commandSent, answerReceived, commandSucceeded)
        {
            this.ResultDetails = opResultDetails;
        }

        public static new ActivateAlarmResult FromAnswer(bool result, OpResultDetails opResultDetails)
        {
            return new ActivateAlarmResult(true, true, result, opResultDetails) ;
        }

        public static new ActivateAlarmResult NoAnswer()
        {
            // This factory takes no commandSent argument, so all three flags are false and the
            // details are None.
            return new ActivateAlarmResult(false, false, false, OpResultDetails.None);
        }
    }
}
