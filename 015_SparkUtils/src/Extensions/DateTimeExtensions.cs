/*
 * DateTime helpers: moving a UTC instant into a time zone and back, the invariant debug form and
 * the compact ISO 8601 RTSP form (YYYYMMDDTHHMMSS[.fraction]Z) that Iso8601DateTimeConverter
 * parses.
 */
using System;
using System.Globalization;

namespace Spark.Utils.Extensions
{
    public static class DateTimeExtensions
    {
        private const string DEBUG_INVARIANT_FORMAT = "yyyy-MM-dd HH:mm:ss.fffffff";

        /// <summary>
        /// The clock time of the UTC instant <paramref name="utcDateTime"/> in the given zone (the
        /// local zone when none is given). A Local value is first taken to UTC.
        /// </summary>
        public static DateTime SpecifyTimeZone(this DateTime utcDateTime, TimeZoneInfo timeZoneInfo)
        {
            var utc = utcDateTime.Kind == DateTimeKind.Local
                ? utcDateTime.ToUniversalTime()
                : DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
            return TimeZoneInfo.ConvertTimeFromUtc(utc, timeZoneInfo ?? TimeZoneInfo.Local);
        }

        /// <summary>
        /// The UTC instant of the clock time <paramref name="dateTime"/> read in the given zone
        /// (the local zone when none is given). A Utc value is returned as it is.
        /// </summary>
        public static DateTime ToUtcFromSpecifiedTimeZone(this DateTime dateTime, TimeZoneInfo timeZoneInfo)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime;
            }
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified), timeZoneInfo ?? TimeZoneInfo.Local);
        }

        /// <summary>
        /// Culture-independent text for logs, e.g. "2024-01-31 13:45:00.1234567 (Utc)".
        /// </summary>
        public static string ToDebugInvariantString(this DateTime dateTime)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", dateTime.ToString(DEBUG_INVARIANT_FORMAT, CultureInfo.InvariantCulture), dateTime.Kind);
        }

        public static string ToDebugInvariantString(this DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.ToDebugInvariantString() : "null";
        }

        /// <summary>
        /// The instant in UTC as YYYYMMDDTHHMMSS[.ffffff]Z: the fraction (microseconds, trailing
        /// zeros dropped) only when there is one. Unspecified values are taken as UTC.
        /// </summary>
        public static string ToISO8601InvariantString(this DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            var text = utc.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
            var microseconds = (utc.Ticks % TimeSpan.TicksPerSecond) / 10;
            if (microseconds != 0)
            {
                text += "." + microseconds.ToString("000000", CultureInfo.InvariantCulture).TrimEnd('0');
            }
            return text + "Z";
        }

        public static string ToISO8601InvariantString(this DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.ToISO8601InvariantString() : string.Empty;
        }

        /// <summary>
        /// Parses the ISO 8601 RTSP form into a UTC DateTime; throws ArgumentException on a string
        /// that is not in that form.
        /// </summary>
        public static DateTime FromISO8601InvariantString(this string s)
        {
            return Iso8601DateTimeConverter.FromISO8601InvariantString(s).Value;
        }
    }
}
