/*
 * Picks a theme brush for an analytics FPS status. Optimal gets the normal foreground brush, and
 * every other status gets the error brush, including Unknown from a null or wrong-typed value.
 * Brushes are looked up by key in Application.Current.Resources, so those keys must exist there.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class AnalyticsStreamPerimeterFpsStatusToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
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

            switch(toReturn)
            {
                case AnalyticsStreamPerimeterFpsStatus.Optimal:
                    // The as cast yields null if the resource under this key is not a
                    // SolidColorBrush.
                    return Application.Current.Resources["SrkForeground"] as System.Windows.Media.SolidColorBrush;
                default:
                    return Application.Current.Resources["SrkForegroundError"] as System.Windows.Media.SolidColorBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; writing back throws.
            throw new NotImplementedException();
        }
    }
}
