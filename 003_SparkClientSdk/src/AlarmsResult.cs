/*
 * Holds the alarms returned by a request. It is built through FromAnswer when an answer came and
 * NoAnswer otherwise.
 */
namespace Spark.Client.Sdk
{
    using System.Collections.Generic;

    public class AlarmsResult : Result
    {
        public IEnumerable<IAlarm> Alarms { get; private set; }

        public AlarmsResult(bool commandSent, bool answerReceived, IEnumerable<IAlarm> alarms)
            : base(commandSent, answerReceived)
        {
            this.Alarms = alarms;
        }

        public static AlarmsResult FromAnswer(IEnumerable<IAlarm> alarms)
        {
            return new AlarmsResult(true, true, alarms);
        }

        public static AlarmsResult NoAnswer(bool commandSent)
        {
            // An empty list keeps Alarms enumerable when no answer came, while commandSent still
            // records whether the request was sent.
            return new AlarmsResult(commandSent, false, new List<IAlarm>() );
        }
    }
}
