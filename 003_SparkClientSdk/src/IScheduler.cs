/*
 * Describes a weekly scheduler as a set of days keyed by DayNames. Days can be created, removed
 * one at a time, or cleared.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IScheduler
    {
        IEnumerable<ISchedulerDay> Days { get; }
        ISchedulerDay CreateDay(DayNames dayName);
        bool RemoveDay(ISchedulerDay day);
        void ClearDays();
    }
}
