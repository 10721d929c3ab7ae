/*
 * Narrows the generic scheduler to recording days. It also adds CopyFrom, which takes schedule
 * data from another recorded-stream scheduler.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IRecordedStreamScheduler : IScheduler
    {
        /// <summary>
        /// The new modifier hides the base member. Through an IScheduler reference, the base Days
        /// and CreateDay, which return ISchedulerDay, are still called.
        /// </summary>
        new IEnumerable<IRecordedStreamSchedulerDay> Days { get; }
        new IRecordedStreamSchedulerDay CreateDay(DayNames dayName);

        void CopyFrom(IRecordedStreamScheduler scheduler);
    }
}
