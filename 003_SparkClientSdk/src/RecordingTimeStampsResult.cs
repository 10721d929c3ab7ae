/*
 * Holds the recording time ranges returned for a query window, described by a begin, an end and a
 * filter span. The constructor turns each pair of DateTimes into a TimeRange marked as UTC.
 * TimeRange offers a duration, an inclusive range test, formatting and hashing over its two
 * instants.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public class RecordingTimeStampsResult : Result
    {
        public TimeSpan Filter { get; private set; }
        public DateTime Begin { get; private set; }
        public DateTime End { get; private set; }

        public TimeRange[] Timestamps { get; private set; }

        private RecordingTimeStampsResult(bool commandSent, bool answerReceived, TimeSpan filter, DateTime begin, DateTime end, IEnumerable<Tuple<DateTime, DateTime>> timestamps) : base(commandSent, answerReceived)
        {
            this.Filter = filter;
            this.Begin = begin;
            this.End = end;

            // Null or empty input gives an empty array, so Timestamps is never null.
            if (timestamps != null && timestamps.Any())
                this.Timestamps = timestamps.Select(tuple => new TimeRange(DateTime.SpecifyKind(tuple.Item1, DateTimeKind.Utc), DateTime.SpecifyKind(tuple.Item2, DateTimeKind.Utc))).ToArray();
            else
                this.Timestamps = new TimeRange[0];
        }

        public static RecordingTimeStampsResult FromAnswer(TimeSpan filter, DateTime begin, DateTime end, IEnumerable<Tuple<DateTime, DateTime>> timestamps)
        {
            return new RecordingTimeStampsResult(true, true, filter, begin, end, timestamps);
        }

        public static RecordingTimeStampsResult NoAnswer(bool commandSent)
        {
            // No answer gives a zero filter, the widest window from MinValue to MaxValue and no
            // ranges.
            return new RecordingTimeStampsResult(commandSent, false, TimeSpan.Zero, DateTime.MinValue, DateTime.MaxValue, new Tuple<DateTime, DateTime>[0]);
        }
    }

    public class TimeRange
    {
        /// <summary>
        /// Seven fractional digits show the full tick precision.
        /// </summary>
        private static readonly string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.fffffff";
        
        public DateTime StartTimeUTC { get; private set; }
        public DateTime StopTimeUTC { get; private set; }

        public TimeSpan Duration
        {
            get
            {
                // A stop at or before the start gives zero rather than a negative span. For
                // example, start 10:00 and stop 09:00 return 00:00:00.
                if (this.StopTimeUTC > this.StartTimeUTC)
                    return this.StopTimeUTC - this.StartTimeUTC;
                else 
                    return TimeSpan.Zero;
            }
        }
        
        public TimeRange(DateTime startTimeUTC, DateTime stopTimeUTC)
        {
            this.StartTimeUTC = startTimeUTC;
            this.StopTimeUTC = stopTimeUTC;
        }

        public virtual bool IsDateTimeInRange(DateTime timestamp)
        {
            // A timestamp whose Kind is not UTC always fails, even if its clock value falls inside
            // the range. Both bounds are inclusive.
            if (timestamp.Kind != DateTimeKind.Utc)
                return false;
            else
                return this.StartTimeUTC <= timestamp && timestamp <= this.StopTimeUTC;
        }

        public override string ToString()
        {
            return
                String.Format(
                    "StartTimeUTC: {0} - StopTimeUTC: {1} - Duration: {2}",
                    this.StartTimeUTC.ToString(DATE_TIME_FORMAT),
                    this.StopTimeUTC.ToString(DATE_TIME_FORMAT),
                    this.Duration.ToString());
        }

        public override int GetHashCode()
        {
            // The hash is combined from both instants through the shared helper.
            return Spark.Utils.HashCodeHelper.GetHashCode(new object[] { this.StartTimeUTC, this.StopTimeUTC });
        }
    }
}
