/*
 * Narrows a day so that both CreateInterval overloads return user-group intervals. Removal uses
 * the base RemoveInterval(IInterval), which accepts these intervals.
 */
using System.Collections.Generic;
using System;

namespace Spark.Client.Sdk
{
    public interface IUsersGroupSchedulerDay : ISchedulerDay
    {
        new IEnumerable<IUsersGroupInterval> Intervals { get; }

        new IUsersGroupInterval CreateInterval();
        new IUsersGroupInterval CreateInterval(TimeSpan begin, TimeSpan end);
    }
}
