/*
 * Describes one schedule day, named by a settable DayNames value, that holds intervals. An
 * interval can be created empty or from a begin and end time of day.
 */
using System.Collections.Generic;
using System;

namespace Spark.Client.Sdk
{
    public interface ISchedulerDay
    {
        DayNames Name { get; set; }

        IEnumerable<IInterval> Intervals { get; }

        IInterval CreateInterval();
        IInterval CreateInterval(TimeSpan begin, TimeSpan end);

        bool RemoveInterval(IInterval interval);
    }
}
