/*
 * Daylight-saving changes of a time zone within a UTC time span.
 */
using System;
using System.Collections.Generic;

namespace Spark.Utils.Extensions
{
    /// <summary>
    /// The UTC instants at which a zone's offset changes inside a span, each with the daylight offset in force from then on.
    /// </summary>
    public class DaylightChanges
    {
        public DaylightChanges()
        {
            DayLightSavingTimeOffSet = new List<TimeSpan>();
            DaylightSavingTimeChanges = new List<DateTime>();
        }

        public List<TimeSpan> DayLightSavingTimeOffSet { get; private set; }

        public List<DateTime> DaylightSavingTimeChanges { get; private set; }
    }

    public static class TimeZoneInfoExtensions
    {
        /// <summary>
        /// Walks the span hour by hour (then to the minute around each change) and records every change of the zone's
        /// daylight offset (UTC offset minus base offset). The offset in force at startUtc comes first, at startUtc.
        /// </summary>
        public static DaylightChanges GetDaylightChanges(this TimeZoneInfo timeZone, DateTime startUtc, DateTime stopUtc)
        {
            if (timeZone == null) throw new ArgumentNullException("timeZone");

            var result = new DaylightChanges();
            var start = DateTime.SpecifyKind(startUtc, DateTimeKind.Utc);
            var stop = DateTime.SpecifyKind(stopUtc, DateTimeKind.Utc);

            Func<DateTime, TimeSpan> daylight = t => timeZone.GetUtcOffset(t) - timeZone.BaseUtcOffset;

            var current = daylight(start);
            result.DaylightSavingTimeChanges.Add(start);
            result.DayLightSavingTimeOffSet.Add(current);

            var previous = start;
            for (var t = start.AddHours(1); t <= stop.AddHours(1); t = t.AddHours(1))
            {
                var probe = t > stop ? stop : t;
                var offset = daylight(probe);
                if (offset != current)
                {
                    var change = previous;
                    while (daylight(change) == current) change = change.AddMinutes(1);
                    result.DaylightSavingTimeChanges.Add(change);
                    result.DayLightSavingTimeOffSet.Add(offset);
                    current = offset;
                }
                previous = probe;
                if (probe == stop) break;
            }
            return result;
        }
    }
}
