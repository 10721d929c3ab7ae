/*
 * Narrows a scheduler day so that its intervals are recording intervals, each of which carries a
 * trigger.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IRecordedStreamSchedulerDay : ISchedulerDay
    {
        new IEnumerable<IRecordedStreamSchedulerDayInterval> Intervals { get; }

        new IRecordedStreamSchedulerDayInterval CreateInterval();
        IRecordedStreamSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end);

        /// <summary>
        /// This is an overload, not a replacement, so RemoveInterval(IInterval) from the base is
        /// still callable here. Passing the narrower interval type selects this version.
        /// </summary>
        bool RemoveInterval(IRecordedStreamSchedulerDayInterval interval);
    }
}
