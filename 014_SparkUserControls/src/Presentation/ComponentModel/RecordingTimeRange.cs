/*
 * Keeps a recording's start and stop instants in UTC together with their versions in a given time
 * zone, and answers whether an instant falls inside the range and whether two ranges overlap.
 * Initialize fills all four times from the UTC values. IsDateTimeInRange compares in UTC, while
 * IsTheSameRecording compares the zone-specific times.
 */
using System;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Sdk.Cameras.Streams.Archive;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class RecordingTimeRange
    {
        public RecordingTimeRange(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo)
        {
            this.Initialize(startTimeUTC, stopTimeUTC, timeZoneInfo);
        }

        public virtual void Initialize(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo)
        {
            this.StartTimeUTC = startTimeUTC;
            // The local times are derived from the parameter, because the TimeZoneInfo property is
            // only assigned on the last line.
            this.StartTime = this.StartTimeUTC.SpecifyTimeZone(timeZoneInfo);
            this.StopTimeUTC = stopTimeUTC;
            this.StopTime = this.StopTimeUTC.SpecifyTimeZone(timeZoneInfo);
            this.TimeZoneInfo = timeZoneInfo;
        }

        public TimeZoneInfo TimeZoneInfo { get; protected set; }
        public string Id
        {
            get
            {
                // The Id depends only on the start instant, so two ranges that start at the same
                // tick share an Id.
                return this.StartTimeUTC.Ticks.ToString();
            }
        }

        public DateTime StartTime { get; protected set; }
        public DateTime StopTime { get; protected set; }
        public DateTime StartTimeUTC { get; protected set; }
        public DateTime StopTimeUTC { get; protected set; }

        public virtual bool IsDateTimeInRange(DateTime timestamp)
        {
            if (timestamp.Kind != DateTimeKind.Utc)
            {
                // A Local or Unspecified timestamp is read as a time in this range's zone and
                // converted to UTC before the comparison.
                timestamp = timestamp.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
            }
            // Both ends are inclusive: for a range from 10:00 to 10:05 UTC, both 10:00 and 10:05
            // count as inside, and 10:05:01 does not.
            return this.StartTimeUTC <= timestamp && timestamp <= this.StopTimeUTC;
        }

        public virtual bool IsTheSameRecording(RecordingTimeRange recVm)
        {
            if (this == recVm)
                return true;
            if (recVm == null)
                return false;

            //impairment check for "DateTime.MinValue" - if const DateTime.MinValue - new Segent that did not update by the server will be taken for an other segment, which has not been recorded yet
            if (((this.StartTime == DateTime.MinValue) && (recVm.StartTime != DateTime.MinValue)) ||
                ((this.StartTime != DateTime.MinValue) && (recVm.StartTime == DateTime.MinValue)))
            {
                return false;
            }

            // Ranges count as the same recording when they overlap or touch. For example,
            // 10:00–10:05 and 10:05–10:10 match, while 10:00–10:05 and 10:06–10:10 do not.
            return !(this.StartTime > recVm.StopTime || this.StopTime < recVm.StartTime);
        }

        public override string ToString()
        {
            return string.Format("RecVm - Id {0}; {1} - {2}", Id, StartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat), StopTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat));
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(StartTimeUTC, StopTimeUTC);
        }
    }
}
