/*
 * Turns an analytics FPS status into a localized label. Critical and Optimal each get their own
 * string. Anything else shows the Unknown string, including a null or wrong-typed value left at
 * Unknown.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class AnalyticsStreamPerimeterFpsStatusToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting at Unknown lets input that matches neither type check still reach the
            // switch with a defined value.
            var toReturn = AnalyticsStreamPerimeterFpsStatus.Unknown;
            if (value is AnalyticsStreamPerimeterFpsStatus)
            {
                toReturn = (AnalyticsStreamPerimeterFpsStatus)value;
            }
            else if (value is AnalyticsStreamPerimeterFpsStatus?)
            {
                var nullable = value as AnalyticsStreamPerimeterFpsStatus?;
                if (nullable != null && nullable.HasValue)
                {
                    toReturn = nullable.Value;
                }
            }

            switch (toReturn)
            {
                case AnalyticsStreamPerimeterFpsStatus.Critical:
                    return Localization.Strings.AnalyticsCriticalStatus;
                case AnalyticsStreamPerimeterFpsStatus.Optimal:
                    return Localization.Strings.AnalyticsOptimalStatus;
                default:
                    return Localization.Strings.Unknown;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only; a binding that writes back gets
            // NotImplementedException.
            throw new NotImplementedException();
        }
    }
}
