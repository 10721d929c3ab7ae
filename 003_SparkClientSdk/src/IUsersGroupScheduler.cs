/*
 * Narrows the generic scheduler to user-group days. RemoveDay and ClearDays are inherited as they
 * are.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IUsersGroupScheduler : IScheduler
    {
        new IEnumerable<IUsersGroupSchedulerDay> Days { get; }
        new IUsersGroupSchedulerDay CreateDay(DayNames dayName);
    }
}
