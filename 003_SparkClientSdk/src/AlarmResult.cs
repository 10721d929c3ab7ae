/*
 * Holds a single alarm from an answered request, or no alarm when the answer never arrived.
 */
namespace Spark.Client.Sdk
{
    public class AlarmResult : Result
    {
        public IAlarm Alarm { get; private set; }

        public AlarmResult(bool commandSent, bool answerReceived, IAlarm alarm)
            : base(commandSent, answerReceived)
        {
            this.Alarm = alarm;
        }

        public static AlarmResult FromAnswer(IAlarm alarm)
        {
            return new AlarmResult(true, true, alarm);
        }

        public static AlarmResult NoAnswer(bool commandSent)
        {
            // Alarm is null here, so callers must check AnswerReceived or null before using it.
            return new AlarmResult(commandSent, false, null);
        }
    }
}
