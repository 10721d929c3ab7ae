/*
 * Carries an acknowledge type and the alarms, which OpenAlarmsAckViewRequestedHandler passes to
 * AlarmAckViewModel.Initialize. The sequence is stored as the same reference, so later changes to
 * the source collection show through.
 */
using System.Collections.Generic;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    internal class OpenAlarmsAckViewRequested
    {
        public OpenAlarmsAckViewRequested(AcknowledgeType acknowledgeType, IEnumerable<IAlarm> alarms)
        {
            AcknowledgeType = acknowledgeType;
            Alarms = alarms;
        }
        public AcknowledgeType AcknowledgeType { get; set; }
        public IEnumerable<IAlarm> Alarms { get; set; }
    }
}
