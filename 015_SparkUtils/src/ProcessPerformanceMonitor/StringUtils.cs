/*
 * Turns raw numbers into short display strings for percentages, byte sizes, byte rates, bit rates
 * and timestamps. The auto-scaling methods compare a value against 1024-based byte thresholds or
 * 1000-based bit thresholds. They then hand it to a fixed-unit method, which divides by that unit
 * and prints a chosen number of decimals. Every numeric path clamps the decimal count through
 * ValidatePrecision before building the format string, and the only shared state is the read-only
 * unit constants.
 */
namespace Spark.Utils.ProcessPerformanceMonitor
{
    using System;

    public static class StringUtils
    {
        /// <summary>
        /// Byte units are powers of 1024 (GIGABYTE is 1,073,741,824) and bit units are powers of
        /// 1000; Math.Pow returns a double, and these small integer results cast to long exactly.
        /// </summary>
        public static readonly long GIGABYTE = (long)Math.Pow(1024, 3);
        public static readonly long MEGABYTE = (long)Math.Pow(1024, 2);
        public static readonly long KILOBYTE = (long)Math.Pow(1024, 1);
        public static readonly long GIGABIT = (long)Math.Pow(1000, 3);
        public static readonly long MEGABIT = (long)Math.Pow(1000, 2);
        public static readonly long KILOBIT = (long)Math.Pow(1000, 1);

        /// <summary>
        /// This is a const so it can serve as an optional-parameter default, and FormatPercentage
        /// also treats this value as the signal to pick decimals adaptively.
        /// </summary>
        public const uint DEFAULT_PRECISION = 1U;
        public static readonly uint MIN_PRECISION = 1U;
        public static readonly uint MAX_PRECISION = 15U;

        /// <summary>
        /// The value is printed as given with a " %" suffix, so 12.5 becomes "12.5 %"; nothing
        /// multiplies by 100.
        /// </summary>
        public static string FormatPercentage(double percentage, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            // At precision 1, including a requested 0 that was clamped up to 1, small values get
            // extra decimals so they do not round to zero: 0.0005 gives "0.0005 %", 0.005 gives
            // "0.005 %", 0.05 gives "0.05 %" and 0.5 gives "0.5 %".
            if (precision == DEFAULT_PRECISION)
            {
                // Exact zero is caught first so it prints "0.0 %" instead of falling into the
                // four-decimal branch, which also takes every negative value.
                if (percentage == 0)
                {
                    return string.Format("{0:f" + precision + "} %", percentage);
                }

                if (percentage <= 0.001)
                {
                    return string.Format("{0:f4} %", percentage);
                }

                if (percentage <= 0.01)
                {
                    return string.Format("{0:f3} %", percentage);
                }

                if (percentage < 0.1)
                {
                    return string.Format("{0:f2} %", percentage);
                }

                return string.Format("{0:f1} %", percentage);
            }

            return string.Format("{0:f" + precision + "} %", percentage);
        }

        /// <summary>
        /// Thresholds are inclusive, so exactly 1,048,576 prints "1.0 MB"; anything under a
        /// megabyte, including zero and negatives, is shown in KB, for example 512 prints "0.5 KB".
        /// </summary>
        public static string FormatBytes(double bytes, uint precision = DEFAULT_PRECISION)
        {
            if (bytes >= GIGABYTE)
            {
                return FormatGigaBytes(bytes, precision);
            }

            if (bytes >= MEGABYTE)
            {
                return FormatMegaBytes(bytes, precision);
            }

            return FormatKiloBytes(bytes, precision);
        }

        public static string FormatKiloBytes(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} KB", bytes / KILOBYTE);
        }

        public static string FormatMegaBytes(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} MB", bytes / MEGABYTE);
        }

        public static string FormatGigaBytes(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} GB", bytes / GIGABYTE);
        }

        /// <summary>
        /// This uses the same 1024-based choice of unit as FormatBytes and only adds a "/s" suffix.
        /// </summary>
        public static string FormatBytesSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            if (bytes >= GIGABYTE)
            {
                return FormatGigaBytesSpeed(bytes, precision);
            }

            if (bytes >= MEGABYTE)
            {
                return FormatMegaBytesSpeed(bytes, precision);
            }

            return FormatKiloBytesSpeed(bytes, precision);
        }

        public static string FormatKiloBytesSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} KB/s", bytes / KILOBYTE);
        }

        public static string FormatMegaBytesSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} MB/s", bytes / MEGABYTE);
        }

        public static string FormatGigaBytesSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} GB/s", bytes / GIGABYTE);
        }

        /// <summary>
        /// Thresholds are decimal here, so 1,500,000 prints "1.5 Mbps" and 999,999 prints "1000.0
        /// Kbps" after rounding.
        /// </summary>
        public static string FormatBitsSpeed(double bits, uint precision = DEFAULT_PRECISION)
        {
            if (bits >= GIGABIT)
            {
                return FormatGigaBitsSpeed(bits, precision);
            }

            if (bits >= MEGABIT)
            {
                return FormatMegaBitsSpeed(bits, precision);
            }

            return FormatKiloBitsSpeed(bits, precision);
        }

        public static string FormatKiloBitsSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} Kbps", bytes / KILOBIT);
        }

        public static string FormatMegaBitsSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} Mbps", bytes / MEGABIT);
        }

        public static string FormatGigaBitsSpeed(double bytes, uint precision = DEFAULT_PRECISION)
        {
            precision = ValidatePrecision(precision);

            return string.Format("{0:f" + precision + "} Gbps", bytes / GIGABIT);
        }

        /// <summary>
        /// A Utc value gets a literal "UTC" label, while any other Kind prints a numeric offset
        /// through "zzz"; the "/" in the pattern is replaced by the current culture's date
        /// separator.
        /// </summary>
        public static string FormatDateTime(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime.ToString("yyyy/MM/dd HH:mm:ss.fff UTC");
            }

            return dateTime.ToString("yyyy/MM/dd HH:mm:ss.fff zzz");
        }

        /// <summary>
        /// Clamps the value into the range 1 to 15, so 0 becomes 1 and 20 becomes 15.
        /// </summary>
        private static uint ValidatePrecision(uint precision)
        {
            if (precision < MIN_PRECISION)
            {
                return MIN_PRECISION;
            }

            if (precision > MAX_PRECISION)
            {
                return MAX_PRECISION;
            }

            return precision;
        }
    }
}
