/*
 * Formats a date as short date text, and shows the not-applicable label for the two DateTime
 * extremes.
 */
using Spark.Localization;
using System;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs a boxed DateTime; null or another type throws here.
            DateTime date = (DateTime)value;
            // The extremes act as no-date markers; other dates use the current culture's "d"
            // pattern, not the culture argument.
            if (date != DateTime.MinValue && date != DateTime.MaxValue)
                return date.ToString("d");

            return Strings.NotApplicable;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
