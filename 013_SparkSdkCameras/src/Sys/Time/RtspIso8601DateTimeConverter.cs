using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;

namespace Spark.Sdk.Cameras.Sys.Time
{
    /// <summary>
    /// The time portion of the 'sys time' command response is encoded using a custom format that 
    /// is defined by RTSP (see http://www.ietf.org/rfc/rfc2326.txt page 23).
    /// This class encapsulates the logic for converting to and from common DateTime values into a
    /// StringValue based off the RTSP ISO8601 definition. 
    ///
    /// General DateTime Specifications
    ///
    /// A DateTime value is a string representation of an ISO8601 date and time. ISO8601 does
    /// not allow two-digit years. The "T" is to be used as separator between date and time values,
    /// and the date is to be rendered using the Gregorian date format. For example: YYYYMMDDTHHMMSSZ
    /// represents a zero UTC (GMT) time. 
    ///
    /// Using this representation, YYYY represents the year (such as 2001), MM the
    /// month (01 through 12), DD the date in that month (01 through 31). The UTC
    /// time is specified using a 24-hour clock: HH has a range of 00 through 23, MM
    /// has a range of 00 through 59 and SS has a range of 00 through 59. A single
    /// uppercase 'Z' suffix indicates UTC. Fractions of seconds may be specified by
    /// adding a '.' and number of digits after the "SSZ". There is no maximum
    /// number of digits in the fractional specification. The 'T' and 'Z'
    /// are literal characters.
    /// For example, 10:12:35.7 UTC on 30 January 2000 can be represented as the date 
    /// 20000130T101235.7Z.
    /// </summary>
    internal static class RtspIso8601DateTimeConverter
    {
        // RegEx based on Section 6 from ISO8601-2000
        private static readonly string RTSP_ISO8601_PARSE_FROM_STRING_REGEX = @"^(?<Year>[0-9]{4})(?<Month>1[0-2]|0[1-9])(?<Day>3[0-1]|0[1-9]|[12][0-9])T(?<Hour>2[0-3]|[01][0-9])(?<Min>[0-5][0-9])(?<Sec>[0-5][0-9])(?<Msec>\.[0-9]+)?Z$";
        private static readonly string RTSP_ISO8601_TO_STRING_FORMAT = "yyyyMMddTHHmmss.fffZ";
        private static readonly string RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION = "YYYYMMDDTHHMMSS[\".\" fraction ]Z";

        /// <summary>
        /// Generates a string representing ISO8601 UTC time.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <returns>The ISO8601 UTC time</returns>
        public static string ConvertToInvariantString(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
                return string.Empty;
            var value = dateTime.Value.Kind == DateTimeKind.Local ? dateTime.Value.ToUniversalTime() : dateTime.Value;
            return value.ToString(RTSP_ISO8601_TO_STRING_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the specified string into a date time.
        /// </summary>
        /// <param name="s">The ISO8601 UTC time.</param>
        /// <returns></returns>
        public static DateTime? ConvertFromInvariantString(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return null;
            var regex = new Regex(RTSP_ISO8601_PARSE_FROM_STRING_REGEX, RegexOptions.CultureInvariant);
            var parts = regex.Match(s);
            if (!parts.Success || parts.Groups.Count < 6)
                throw new ArgumentException(string.Format("String \"{0}\" does not represent a valid ISO8601 RTSP date and time. The correct format is \"{1}\".", s, RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION));

            try
            {
                var year = int.Parse(parts.Groups["Year"].Value);
                var month = int.Parse(parts.Groups["Month"].Value);
                var day = int.Parse(parts.Groups["Day"].Value);
                var hour = int.Parse(parts.Groups["Hour"].Value);
                var min = int.Parse(parts.Groups["Min"].Value);
                var sec = int.Parse(parts.Groups["Sec"].Value);

                DateTime dateTime = new DateTime(year, month, day, hour, min, sec, DateTimeKind.Utc);

                if (parts.Groups["Msec"].Success)
                    dateTime = dateTime.AddSeconds(double.Parse(parts.Groups["Msec"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));

                return dateTime;
            }
            catch (Exception error)
            {
                throw new ArgumentException(string.Format("String \"{0}\" does not represent a valid ISO8601 RTSP date and time. The correct format is \"{1}\".", s, RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION), error);
            }
        }
    }
}
