/*
 * Carries the alarm that OpenAlarmLogViewRequestedHandler passes to AlarmLogViewModel.Initialize.
 */
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    internal class OpenAlarmLogViewRequested
    {
        public OpenAlarmLogViewRequested(IAlarm alarm)
        {
            Alarm = alarm;
        }
        public IAlarm Alarm { get; set; }
    }
}
