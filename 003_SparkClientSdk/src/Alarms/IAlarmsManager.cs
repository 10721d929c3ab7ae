/*
 * Contract for a disposable alarm tracker. Callers can read the alarmed items keyed by Guid, get
 * one item's signaled time or look up a resource with ongoing alarms by its source Guid, read the
 * two counts, clear the alarm or alarm-resource list, and subscribe to the status-change events
 * typed by the two delegates here.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk.Alarms
{
    public delegate void AlarmStatusChangedHandler(object sender, AlarmManagerAlarmStatusChangedArgs e);

    public delegate void AlarmResourceStatusChangedHandler(object sender, AlarmManagerAlarmResourceStatusChangedArgs e);

    public interface IAlarmsManager : IDisposable
    {
        Dictionary<Guid, DateTime> GetAlarmedAlarmItems();

        DateTime GetAlarmedAlarmSignaledTimeByUid(Guid uid);

        ResourceWithOnGoingAlarms GetAlarmedAlarmItemBySourceUid(Guid sourceUid);

        uint GetAlarmedAlarmsCount();

        uint GetAlarmedAlarmResourcesCount();

        void ClearAlarmedAlarmsList();

        void ClearAlarmedAlarmResourcesList();

        /// <summary>
        /// Occurs when Alarm's status changes.
        /// </summary>
        event AlarmStatusChangedHandler OnAlarmStatusChanged;

        /// <summary>
        /// Occurs when AlarmResource's status changes.
        /// </summary>
        event AlarmResourceStatusChangedHandler OnAlarmResourceStatusChanged;
    }
}
