/*
 * Picks an icon geometry from the application resources for a notification level; all three
 * branches use the same resource key.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Spark.UserControls.Services.Notifications;

namespace Spark.UserControls.Converters
{
    public class NotificationsLevelToPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any other type becomes the enum's zero value, and every branch returns the
            // same geometry anyway.
            var severity = value is NotificationlLevel ? (NotificationlLevel) value : default(NotificationlLevel);

            switch (severity)
            {
                case NotificationlLevel.Error:
                    // The as cast gives null if the key is missing or the resource is not a
                    // StreamGeometry.
                    return System.Windows.Application.Current.Resources["SrkGeometryErrorNew"] as StreamGeometry;

                case NotificationlLevel.Warning:
                    return System.Windows.Application.Current.Resources["SrkGeometryErrorNew"] as StreamGeometry;

                case NotificationlLevel.Info:
                default:
                    return System.Windows.Application.Current.Resources["SrkGeometryErrorNew"] as StreamGeometry;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so the converter can only serve one-way bindings.
            throw new NotImplementedException();
        }
    }
}
