/*
 * Chooses a theme brush for an analytics resolution status on three levels. Optimal uses the
 * normal foreground brush, LowResolution and HighResolution share the warning brush, and anything
 * else, such as Critical or Unknown, uses the error brush. Null or wrong-typed input is treated as
 * Unknown and so also shows the error brush.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class AnalyticsStreamPerimeterResolutionStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var toReturn = AnalyticsStreamPerimeterResolutionStatus.Unknown;
            if (value is AnalyticsStreamPerimeterResolutionStatus)
            {
                toReturn = (AnalyticsStreamPerimeterResolutionStatus)value;
            }
            else if (value is AnalyticsStreamPerimeterResolutionStatus?)
            {
                var nullable = value as AnalyticsStreamPerimeterResolutionStatus?;
                if (nullable != null && nullable.HasValue)
                {
                    toReturn = nullable.Value;
                }
            }

            switch(toReturn)
            {
                case AnalyticsStreamPerimeterResolutionStatus.Optimal:
                    return Application.Current.Resources["SrkForeground"] as System.Windows.Media.SolidColorBrush;
                // Both resolution mismatches share one case: HighResolution resolves the
                // SrkForegroundWarning resource, giving null if that key holds something other
                // than a SolidColorBrush.
                case AnalyticsStreamPerimeterResolutionStatus.LowResolution:
                case AnalyticsStreamPerimeterResolutionStatus.HighResolution:
                    return Application.Current.Resources["SrkForegroundWarning"] as System.Windows.Media.SolidColorBrush;
                default:
                    return Application.Current.Resources["SrkForegroundError"] as System.Windows.Media.SolidColorBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write-back is not supported, so bind one-way.
            throw new NotImplementedException();
        }
    }
}
