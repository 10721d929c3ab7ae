/*
 * Wraps the history records returned by an alarms-history request, with the sent and answered
 * flags from the base result.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class AlarmsHistoryRequestResult : Result
    {
        public List<AlarmsHistoryRecordType> AlarmsHistoryRecordTypes { get; private set; }

        /// <summary>
        /// The constructor is protected, so code outside derived classes gets instances only from
        /// FromAnswer or NoAnswer.
        /// </summary>
        protected AlarmsHistoryRequestResult(bool commandSent, bool answerReceived, List<AlarmsHistoryRecordType> alarmsHistoryRecordTypes)
            : base(commandSent, answerReceived)
        {
            this.AlarmsHistoryRecordTypes = alarmsHistoryRecordTypes;
        }

        public static AlarmsHistoryRequestResult FromAnswer(List<AlarmsHistoryRecordType> alarmsHistoryRecordTypes)
        {
            return new AlarmsHistoryRequestResult(true, true, alarmsHistoryRecordTypes);
        }

        public static AlarmsHistoryRequestResult NoAnswer()
        {
            // With no answer the record list is null, not empty, so callers must check it before
            // iterating.
            return new AlarmsHistoryRequestResult(false, false, null);
        }
    }
}
