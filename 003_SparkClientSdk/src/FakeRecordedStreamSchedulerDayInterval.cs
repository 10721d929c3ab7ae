/*
 * Time window within a day, defaulting to the whole day from 0 to 24 hours, with its own trigger
 * that is created once and never replaced.
 */
using System;

namespace Spark.Client.Sdk
{
    internal class FakeRecordedStreamSchedulerDayInterval : IRecordedStreamSchedulerDayInterval, IInterval
    {
        public FakeRecordedStreamSchedulerDayInterval()
        {
            RecordingTrigger = new FakeRecordedStreamTrigger();
            Begin = TimeSpan.Zero;
            End = TimeSpan.FromHours(24d);
        }

        public IRecordedStreamTrigger RecordingTrigger { get; }

        public TimeSpan Begin { get; set; }

        public TimeSpan End { get; set; }
    }
}
