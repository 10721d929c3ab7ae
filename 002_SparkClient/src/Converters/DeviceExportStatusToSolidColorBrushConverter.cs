/*
 * Chooses a status brush for a DeviceExportStatus. Available recordings give light green, and the
 * two stream problems give a red error brush taken from the application resource
 * SrkForegroundErrorColor when it is present. Everything else, including null and non-enum input,
 * gives yellow. A new brush is created on every call, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using Spark.Client.Presentation.ComponentModel;
using System.Windows;

namespace Spark.Client.Converters
{
    internal class DeviceExportStatusToSolidColorBrushConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DeviceExportStatus)
            {
                DeviceExportStatus exportStatus = (DeviceExportStatus)value;
                switch (exportStatus)
                {
                    case DeviceExportStatus.RecordingsAvailable: return new SolidColorBrush(Colors.LightGreen);
                    case DeviceExportStatus.NoRecordingsAvailable: return new SolidColorBrush(Colors.Yellow);
                    case DeviceExportStatus.NoRecordedStreams:
                    case DeviceExportStatus.RecordedStreamsNodesDisconnected:
                        // Plain red is the fallback and is replaced only if both the resource
                        // lookup and the cast to Color succeed.
                        var red = new SolidColorBrush(Colors.Red);
                        try
                        {
                            // A missing key yields null, and unboxing null to Color throws. A
                            // resource of another type throws InvalidCastException. Either way the
                            // catch keeps the plain red.
                            red = new SolidColorBrush((Color)(Application.Current.Resources["SrkForegroundErrorColor"]));
                        }
                        catch (Exception)
                        {
                            // if no merge of our color file, no problem we take some default color.
                        }
                        return red;
                    case DeviceExportStatus.NoExportPrivileges: return new SolidColorBrush(Colors.Yellow);
                    case DeviceExportStatus.Unknown:
                    default:
                        return new SolidColorBrush(Colors.Yellow);
                }
            }
            else
                return new SolidColorBrush(Colors.Yellow);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
