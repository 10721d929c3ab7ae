/*
 * In-memory recording schedule that holds at most one day per DayNames value, and each day owns
 * its intervals and their triggers. Callers build it through CreateDay and the day's
 * CreateInterval, or replace its whole content from another schedule with CopyFrom.
 */
using System;
using System.Linq;
using Spark.Utils;
using System.Collections.Generic;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk
{
    public class FakeRecordedStreamScheduler : IRecordedStreamScheduler, IScheduler
    {
        private List<FakeRecordedStreamSchedulerDay> days;

        public FakeRecordedStreamScheduler()
        {
            this.days = new List<FakeRecordedStreamSchedulerDay>();
        }

        /// <summary>
        /// Returns an array copy, so callers can remove days while walking the result.
        /// </summary>
        public IEnumerable<IRecordedStreamSchedulerDay> Days
        => days.ToArray();

        IEnumerable<ISchedulerDay> IScheduler.Days
        => this.Days;
        
        public IRecordedStreamSchedulerDay CreateDay(DayNames dayName)
        {
            if (this.days.Any(d => d.Name == dayName))
            {
                // Creating a day with the same name twice throws on the second call.
                throw new ArgumentException($"A day with name {dayName} already exists.", nameof(dayName));
            }

            var result = new FakeRecordedStreamSchedulerDay
            {
                Name = dayName
            };
            this.days.Add(result);

            return result;
        }

        /// <summary>
        /// A day from another implementation casts to null and is not found, so the call returns
        /// false.
        /// </summary>
        public bool RemoveDay(ISchedulerDay day)
            => this.days.Remove(day as FakeRecordedStreamSchedulerDay);

        ISchedulerDay IScheduler.CreateDay(DayNames dayName)
            => this.CreateDay(dayName);
        
        /// <summary>
        /// Walks the snapshot returned by Days, so removing entries from the list during the walk
        /// does not disturb it.
        /// </summary>
        public void ClearDays()
        => this.Days.ForEach(d => this.RemoveDay(d));

        public void CopyFrom(IRecordedStreamScheduler scheduler)
        {
            if (scheduler == null)
            {
                throw new ArgumentNullException(nameof(scheduler));
            }

            // Without this check, copying from itself would clear its own days before reading them
            // and end up empty.
            if (object.ReferenceEquals(this, scheduler))
            {
                return;
            }

            this.days.Clear();

            scheduler.Days.ForEach(d =>
                {
                    // The copy goes through CreateDay, so a source holding two days of one name
                    // throws partway through, after the list was already cleared.
                    var day = this.CreateDay(d.Name);

                    d.Intervals.ForEach(i =>
                        {
                            var interval = day.CreateInterval(i.Begin, i.End);
                            // The new interval's trigger and source event are its own get-only
                            // objects, so values are copied field by field instead of sharing the
                            // source's objects.
                            interval.RecordingTrigger.Trigger = i.RecordingTrigger.Trigger;
                            interval.RecordingTrigger.SourceEvent.ResourceUid = i.RecordingTrigger.SourceEvent.ResourceUid;
                            interval.RecordingTrigger.SourceEvent.StatusName = i.RecordingTrigger.SourceEvent.StatusName;
                        });
                });
        }
    }
}
