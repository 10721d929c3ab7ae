/*
 * Carries the alarms that OpenAlarmsForwardViewRequestedHandler passes to
 * AlarmsForwardViewModel.Initialize; the sequence reference is stored as given.
 */
using System.Collections.Generic;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    internal class OpenAlarmsForwardViewRequested
    {
        public OpenAlarmsForwardViewRequested(IEnumerable<IAlarm> alarms)
        {
            Alarms = alarms;
        }
        public IEnumerable<IAlarm> Alarms { get; set; }
    }
}
