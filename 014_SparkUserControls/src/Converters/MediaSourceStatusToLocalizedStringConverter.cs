using Spark.Interop.MediaData;
using Spark.Localization;
using System;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    /// <summary>
    /// This converter returns a localized string that represents the <see cref="MediaSourceStatus"/>, based on the input arg.
    /// The possible string values are "Idle", "Starting", "Playing", "Pausing", "Paused", "Stopping", "Stopped", "EndStream" and "Faulted"
    /// </summary>
    public class MediaSourceStatusToLocalizedStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the media source status into its localized string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MediaSourceStatus status = MediaSourceStatus.Idle;

            if (value is MediaSourceStatus)
            {
                status = (MediaSourceStatus)value;
            }
            else if (value is MediaSourceStatus?)
            {
                var _value = value as MediaSourceStatus?;

                if (_value != null && _value.HasValue)
                {
                    status = _value.Value;
                }
            }

            switch (status)
            {
                case MediaSourceStatus.Starting:
                    return Strings.StartingStatus;

                case MediaSourceStatus.Playing:
                    return Strings.PlayingStatus;

                case MediaSourceStatus.Pausing:
                    return Strings.PausingStatus;

                case MediaSourceStatus.Paused:
                    return Strings.PausedStatus;

                case MediaSourceStatus.Stopping:
                    return Strings.StoppingStatus;

                case MediaSourceStatus.Idle:
                    return Strings.StoppedStatus;

                case MediaSourceStatus.StopEndStream:
                    return Strings.StoppedEndStreamStatus;

                case MediaSourceStatus.Faulted:
                    return Strings.FaultedStatus;

                default:
                    return Strings.Unknown;
            }
        }

        /// <summary>
        /// This method is not used to convert back
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
