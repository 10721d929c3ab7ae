/*
 * Event arguments that carry an alarm status to handlers of a status-change event.
 */
using System;

namespace Spark.Client.Sdk
{
    public class AlarmStatusChangedArgs : EventArgs
    {
        public IAlarmStatus AlarmStatus { get; private set; }

        public AlarmStatusChangedArgs(IAlarmStatus alarmStatusStatus)
        {
            this.AlarmStatus = alarmStatusStatus;
        }
    }
}
