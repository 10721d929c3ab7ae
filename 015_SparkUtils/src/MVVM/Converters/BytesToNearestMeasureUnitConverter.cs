/*
 * Turns a byte count into text in the nearest unit (B, KB, MB, GB, TB; 1024 based), e.g.
 * 1536 -> "1.50 KB". It has the Convert/ConvertBack shape of a WPF value converter but does not
 * implement IValueConverter: its callers (the directory cleaner, the export) call it directly and
 * run where PresentationFramework may be missing.
 */
using System;
using System.Globalization;

namespace Spark.Utils.MVVM.Converters
{
    public class BytesToNearestMeasureUnitConverter
    {
        private static readonly string[] UNITS = { "B", "KB", "MB", "GB", "TB" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            double bytes = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            int unit = 0;
            while (Math.Abs(bytes) >= 1024 && unit < UNITS.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }

            return unit == 0
                ? string.Format(culture ?? CultureInfo.CurrentCulture, "{0:0} {1}", bytes, UNITS[unit])
                : string.Format(culture ?? CultureInfo.CurrentCulture, "{0:0.00} {1}", bytes, UNITS[unit]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
