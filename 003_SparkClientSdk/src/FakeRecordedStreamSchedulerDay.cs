/*
 * Models one schedule day: a day name plus its own list of time intervals, which are created,
 * listed and removed here. The ISchedulerDay members only forward to the typed ones.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    internal class FakeRecordedStreamSchedulerDay : IRecordedStreamSchedulerDay, ISchedulerDay
    {
        private List<FakeRecordedStreamSchedulerDayInterval> intervals;

        public FakeRecordedStreamSchedulerDay()
        {
            // Defaults to Everyday until the scheduler sets the name when it creates the day.
            Name = DayNames.Everyday;
            intervals = new List<FakeRecordedStreamSchedulerDayInterval>();
        }

        public DayNames Name { get; set; }

        /// <summary>
        /// Returns an array copy, so the internal list cannot be changed through it.
        /// </summary>
        public IEnumerable<IRecordedStreamSchedulerDayInterval> Intervals
        => this.intervals.ToArray();

        IEnumerable<IInterval> ISchedulerDay.Intervals
        => this.Intervals;

        public IRecordedStreamSchedulerDayInterval CreateInterval()
        {
            // The default interval spans the whole day, from zero to 24 hours.
            var item = new FakeRecordedStreamSchedulerDayInterval();
            this.intervals.Add(item);

            return item;
        }

        public IRecordedStreamSchedulerDayInterval CreateInterval(TimeSpan begin, TimeSpan end)
        {
            // Stores begin and end as given and appends the interval, so intervals keep their
            // creation order.
            var item = new FakeRecordedStreamSchedulerDayInterval()
            {
                Begin = begin,
                End = end
            };

            this.intervals.Add(item);

            return item;
        }

        /// <summary>
        /// Only intervals created by this type can match. Any other implementation casts to null
        /// and the call returns false.
        /// </summary>
        public bool RemoveInterval(IRecordedStreamSchedulerDayInterval interval)
            => this.intervals.Remove(interval as FakeRecordedStreamSchedulerDayInterval);

        public bool RemoveInterval(IInterval interval)
            => this.intervals.Remove(interval as FakeRecordedStreamSchedulerDayInterval);

        IInterval ISchedulerDay.CreateInterval()
            => this.CreateInterval();

        IInterval ISchedulerDay.CreateInterval(TimeSpan begin, TimeSpan end)
            => this.CreateInterval(begin, end);
    }
}
