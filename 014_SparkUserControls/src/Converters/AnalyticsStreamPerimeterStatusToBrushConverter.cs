/*
 * Maps a perimeter status, plain or nullable, to a brush that is looked up by key in the
 * application resources on every call, so replacing those resources changes the colour shown
 * without touching this code.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Spark.UserControls.Converters
{
    /// <summary>
    /// This converter returns a specific SolidColorBrush from the application resources,
    /// depending on the input AnalyticsStreamPerimeterStatus enum value:
    /// * Running => SrkForeground
    /// * Learning, Starting => SrkForegroundWarning
    /// * any other status => SrkForegroundError
    /// </summary>
    public class AnalyticsStreamPerimeterStatusToBrushConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of any other type keeps Unknown, which falls into the error-brush
            // branch.
            AnalyticsStreamPerimeterStatus status = AnalyticsStreamPerimeterStatus.Unknown;

            if (value is AnalyticsStreamPerimeterStatus)
            {
                status = (AnalyticsStreamPerimeterStatus)value;
            }
            else if (value is AnalyticsStreamPerimeterStatus?)
            {
                var status2 = value as AnalyticsStreamPerimeterStatus?;

                if ((status2 != null) && (status2.HasValue))
                {
                    status = status2.Value;
                }
            }

            switch (status)
            {
                case AnalyticsStreamPerimeterStatus.Running:
                    // The as cast gives null if the key is absent or holds something other than a
                    // SolidColorBrush, and the target then receives null.
                    return Application.Current.Resources["SrkForeground"] as SolidColorBrush;

                case AnalyticsStreamPerimeterStatus.Learning:
                case AnalyticsStreamPerimeterStatus.Starting:
                    return Application.Current.Resources["SrkForegroundWarning"] as SolidColorBrush;

                case AnalyticsStreamPerimeterStatus.Stopped:
                case AnalyticsStreamPerimeterStatus.Unknown:
                default:
                    return Application.Current.Resources["SrkForegroundError"] as SolidColorBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so any binding using this converter must be one-way from source to target.
            throw new NotImplementedException();
        }
    }
}
