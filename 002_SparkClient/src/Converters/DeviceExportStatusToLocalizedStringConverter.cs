/*
 * Maps a DeviceExportStatus to its localized display text from Strings. Null, a non-enum value or
 * a number with no named member all fall back to Strings.Unknown. Only one-way binding is
 * supported, because ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Spark.Client.Presentation.ComponentModel;
using Spark.Localization;

namespace Spark.Client.Converters
{
    internal class DeviceExportStatusToLocalizedStringConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type test matches only a boxed DeviceExportStatus, so a boxed int holding the
            // same number shows Unknown.
            if (value is DeviceExportStatus)
            {
                switch ((DeviceExportStatus)value)
                {
                    case DeviceExportStatus.RecordingsAvailable: return Strings.ExportDeviceStatusRecordingsAvailable;
                    case DeviceExportStatus.NoRecordingsAvailable: return Strings.ExportDeviceStatusNoRecordingsAvailable;
                    case DeviceExportStatus.NoRecordedStreams: return Strings.ExportDeviceStatusNoRecordedStreams;
                    case DeviceExportStatus.RecordedStreamsNodesDisconnected: return Strings.ExportDeviceStatusRecordedNodesDisconnected;
                    case DeviceExportStatus.NoExportPrivileges: return Strings.ExportDeviceStatusNoExportPrivileges;
                    case DeviceExportStatus.Unknown:
                        return Strings.Unknown;
                    // Catches integers cast to the enum that have no named member.
                    default:
                    return Strings.Unknown;
                }
            }
            else
                return Strings.Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any TwoWay or OneWayToSource binding using this converter fails when it writes back.
            throw new NotImplementedException();
        }

        #endregion
    }
}
