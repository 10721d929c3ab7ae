/*
 * Maps AlarmStatusType values to localized status strings and back. Convert treats anything that
 * is not an AlarmStatusType, null included, as None. Every value without its own case, None
 * included, displays as the Unknown string. ConvertBack compares against the same
 * Localization.Strings entries, so Unknown, blank or unrecognized text all return None rather than
 * null.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class AlarmStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting from None means a missing or wrong-typed value needs no separate branch
            // before the switch.
            var toReturn = AlarmStatusType.None;

            if (value is AlarmStatusType)
            {
                toReturn = (AlarmStatusType)value;
            }

            // Seven statuses have their own string: AutoAck gives Localization.Strings.AutoAck,
            // while None and any unlisted value fall through to Unknown below.
            switch (toReturn)
            {
                case AlarmStatusType.Signaled:
                    return Localization.Strings.Signaled;
                case AlarmStatusType.Acknowledged:
                    return Localization.Strings.Acknowledged;
                case AlarmStatusType.Assigned:
                    return Localization.Strings.Assigned;
                case AlarmStatusType.BeingManaged:
                    return Localization.Strings.BeingManaged;
                case AlarmStatusType.AutoAck:
                    return Localization.Strings.AutoAck;
                case AlarmStatusType.FalseAlarm:
                    return Localization.Strings.FalseAlarm;
                case AlarmStatusType.ForcedClosure:
                    return Localization.Strings.ForcedClosure;
            }

            return Localization.Strings.Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var localizedStatus = value as string;
            if (!string.IsNullOrWhiteSpace(localizedStatus))
            {
                // Comparisons use string equality in a fixed order; if two localized entries had
                // the same text, the earlier check would decide the result.
                if (localizedStatus == Localization.Strings.Acknowledged)
                {
                    return AlarmStatusType.Acknowledged;
                }

                if (localizedStatus == Localization.Strings.Assigned)
                {
                    return AlarmStatusType.Assigned;
                }

                if (localizedStatus == Localization.Strings.AutoAck)
                {
                    return AlarmStatusType.AutoAck;
                }

                if (localizedStatus == Localization.Strings.BeingManaged)
                {
                    return AlarmStatusType.BeingManaged;
                }

                if (localizedStatus == Localization.Strings.FalseAlarm)
                {
                    return AlarmStatusType.FalseAlarm;
                }

                if (localizedStatus == Localization.Strings.ForcedClosure)
                {
                    return AlarmStatusType.ForcedClosure;
                }

                if (localizedStatus == Localization.Strings.Signaled)
                {
                    return AlarmStatusType.Signaled;
                }
                // Returns the same None as the final fallback, mirroring how Convert shows None as
                // Unknown.
                if (localizedStatus == Localization.Strings.Unknown)
                {
                    return AlarmStatusType.None;
                }
                
            }

            return AlarmStatusType.None;
        }
    }
}
