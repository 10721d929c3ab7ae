/*
 * Carries the outcome of an alarm request: whether the command went out, whether an answer came
 * back, a pass/fail flag and a detail code. FromAnswer builds the answered case. NoAnswer builds
 * the unanswered case with a false result and a None detail. ResultDetailsToString turns the
 * detail code into a localized text from Strings.
 */
using Spark.Localization;
namespace Spark.Client.Sdk
{
    public class AlarmRequestDetailedResult : Result
    {
        /// <summary>
        /// Protected, so callers get instances from FromAnswer or NoAnswer, or through a subclass.
        /// </summary>
        protected AlarmRequestDetailedResult(bool commandSent, bool answerReceived, bool result, OpResultDetails opResultDetails)
            : base(commandSent, answerReceived)
        {
            Result = result;
            ResultDetails = opResultDetails;
        }

        public bool Result { get; private set; }

        public OpResultDetails ResultDetails { get; private set; }

        public static AlarmRequestDetailedResult FromAnswer(bool result, OpResultDetails opResultDetails)
        {
            return new AlarmRequestDetailedResult(true, true, result, opResultDetails);
        }

        public static AlarmRequestDetailedResult NoAnswer(bool commandSent)
        {
            // With no answer, the result is forced to false and the detail to None, so
            // ResultDetailsToString then returns the localized None text.
            return new AlarmRequestDetailedResult(commandSent, false, false, OpResultDetails.None);
        }

        public string ResultDetailsToString()
        {
            switch (ResultDetails)
            {
                case(OpResultDetails.None):
                    return Strings.None;
                case(OpResultDetails.Unsupported):
                    return Strings.Unsupported;
                case(OpResultDetails.NotFound):
                    return Strings.NotFound;
                case(OpResultDetails.NotEnoughPrivileges):
                    return Strings.NotEnoughPrivileges;
                case(OpResultDetails.AlreadyAlarmed):
                    return Strings.AlreadyAlarmed;
                case(OpResultDetails.AlreadyAssigned):
                    return Strings.AlreadyAssigned;
                case(OpResultDetails.AlreadyAcknowledged):
                    return Strings.AlreadyAcknowledged;
                case(OpResultDetails.CommentNeeded):
                    return Strings.CommentNeeded;
                case(OpResultDetails.NoManualTrigger):
                    return Strings.NoManualTrigger;
                case(OpResultDetails.SomethingNotCompleted):
                    return Strings.SomethingNotCompleted;
                case(OpResultDetails.GenericFailure):
                    return Strings.GenericFailure;
                // Any detail value not listed above, such as a number cast to OpResultDetails,
                // yields an empty string instead of throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
