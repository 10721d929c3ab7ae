/*
 * Carries the alarm logs returned by a request, together with whether the request was sent and
 * answered. Factory methods build the answered and unanswered cases.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class AlarmLogsResult : Result
    {
        public IEnumerable<IAlarmLog> AlarmLogs { get; private set; }

        public AlarmLogsResult(bool commandSent, bool answerReceived, IEnumerable<IAlarmLog> alarmLogs) : base(commandSent, answerReceived)
        {
            this.AlarmLogs = alarmLogs;
        }

        public static AlarmLogsResult FromAnswer(IEnumerable<IAlarmLog> alarmLogs)
        {
            return new AlarmLogsResult(true, true, alarmLogs);
        }

        public static AlarmLogsResult NoAnswer(bool commandSent)
        {
            // An empty list rather than null lets callers enumerate AlarmLogs without a null check
            // when no answer arrived.
            return new AlarmLogsResult(commandSent, false, new List<IAlarmLog>());
        }
    }
}
