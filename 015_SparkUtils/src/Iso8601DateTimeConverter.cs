/*
 * Parses the compact UTC timestamp form YYYYMMDDTHHMMSS, with an optional fraction and a mandatory
 * Z, into a DateTime of kind Utc. A regular expression checks the layout and field ranges, then
 * the named groups are parsed and assembled. Every failure surfaces as ArgumentException or its
 * subclass ArgumentNullException, so the method never returns null despite its nullable type.
 */
namespace Spark.Utils
{
	using System;
	using System.Text.RegularExpressions;
	using System.Globalization;

	/// <summary>
	/// <para>Converter for conv DateTime value in ISOL 8601 RTSP format to DateTime value.</para>
	/// <para>DateTime is in UTC.</para>
	/// </summary>
	public static class Iso8601DateTimeConverter
	{

		/// <summary>
		/// Define the regex for parse a time
		/// <para/>1981-01-01T03:12:45.456464Z
		/// <para/>^(?&lt;Year>[0-9]{4})(?&lt;Month>1[0-2]|0[1-9])(?&lt;Day>3[0-1]|0[1-9]|[12][0-9])T(?&lt;Hour>2[0-3]|[01][0-9])(?&lt;Min>[0-5][0-9])(?&lt;Sec>[0-5][0-9])(?&lt;Msec>\.[0-9]{1,6})?Z$
		/// </summary>
		private static readonly string RTSP_ISO8601_PARSE_FROM_STRING_REGEX = 
			@"^(?<Year>[0-9]{4})(?<Month>1[0-2]|0[1-9])(?<Day>3[0-1]|0[1-9]|[12][0-9])T(?<Hour>2[0-3]|[01][0-9])(?<Min>[0-5][0-9])(?<Sec>[0-5][0-9])(?<Msec>\.[0-9]{1,6})?Z$";

		private static readonly string RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION = "YYYYMMDDTHHMMSS[\".\" fraction ]Z";

		/// <summary>
		/// Convert a string representing date and time in ISO8601 RTSP format to a <see cref="DateTime"/> object.
		/// </summary>
		/// <param name="s">String representing date and time in ISO8601 RTSP format.</param>
		/// <returns>DateTime value</returns>
		public static DateTime? FromISO8601InvariantString(string s)
		{
			if ( string.IsNullOrWhiteSpace( s ) )
			{
				throw new ArgumentNullException( string.Format( "The input string is null or white spaced. The correct format is '{0}'.", RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION ) );
			}
			var regex = new Regex( RTSP_ISO8601_PARSE_FROM_STRING_REGEX, RegexOptions.CultureInvariant );

			Match m = regex.Match( s );
			// The pattern is anchored at both ends, so hyphens, colons, a missing Z or trailing
			// text all fail here.
			if ( !m.Success || m.Groups.Count < 6 )
			{
				throw new ArgumentException( string.Format( "String \"{0}\" does not rapresent a valid ISO8601 RTSP date and time. The correct format is \"{1}\".", s, RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION ) );
			}

			try
			{
				int year = int.Parse( m.Groups[ "Year" ].Value );
				int month = int.Parse( m.Groups[ "Month" ].Value );
				int day = int.Parse( m.Groups[ "Day" ].Value );

				int hour = int.Parse( m.Groups[ "Hour" ].Value );
				int min = int.Parse( m.Groups[ "Min" ].Value );
				int sec = int.Parse( m.Groups[ "Sec" ].Value );

				// The regex only bounds each field, so calendar-invalid values reach this
				// constructor and make it throw. Examples are day 31 in a 30-day month or February
				// 29 in a non-leap year. The catch below rewraps that as ArgumentException with
				// the original as inner exception.
				DateTime? result = new DateTime( year, month, day, hour, min, sec, DateTimeKind.Utc );

				if ( m.Groups[ "Msec" ].Success )
				{
					// The Msec group keeps its leading dot and one to six digits, so it parses as
					// a fraction of a second. Multiplying by 10,000,000 ticks per second turns .25
					// into 2,500,000 ticks, or 250 ms, and the cast truncates any remainder.
					result = result.Value.AddTicks( (long) (double.Parse( m.Groups[ "Msec" ].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture ) * 10000000) );
				}

				return result;
			}
			catch ( Exception ex )
			{
				throw new ArgumentException( string.Format( "String \"{0}\" does not rapresent a valid ISO8601 RTSP date and time. The correct format is \"{1}\".", s, RTSP_ISO8601_TO_STRING_FORMAT_DESCRIPTION ), ex );
			}
		}

	}
}
