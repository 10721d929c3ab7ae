/*
 * Carries the alarm records returned by an alarms request plus the base sent and answered flags.
 * Outside derived classes, only the two factory methods can create it.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class AlarmsRequestResult : Result
    {
        public List<AlarmsRecordType> AlarmsRecordTypes { get; private set; }

        protected AlarmsRequestResult(bool commandSent, bool answerReceived, List<AlarmsRecordType> alarmsRecordTypes) : base(commandSent, answerReceived)
        {
            this.AlarmsRecordTypes = alarmsRecordTypes;
        }

        public static AlarmsRequestResult FromAnswer(List<AlarmsRecordType> alarmsRecordTypes)
        {
            return new AlarmsRequestResult(true, true, alarmsRecordTypes);
        }

        public static AlarmsRequestResult NoAnswer()
        {
            // No answer yields null records, not an empty list.
            return new AlarmsRequestResult(false, false, null);
        }
    }
}
