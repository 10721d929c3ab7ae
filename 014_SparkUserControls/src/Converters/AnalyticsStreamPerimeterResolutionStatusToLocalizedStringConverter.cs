/*
 * Maps an analytics resolution status to a localized label. It uses the same
 * AnalyticsCriticalStatus and AnalyticsOptimalStatus strings as the FPS label converter and adds
 * separate strings for high and low resolution. Null or wrong-typed input stays at Unknown and,
 * like any other unlisted status, shows the Unknown string.
 */
using Spark.Client.Sdk;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class AnalyticsStreamPerimeterResolutionStatusToLocalizedStringConverter : IValueConverter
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

            switch (toReturn)
            {
                case AnalyticsStreamPerimeterResolutionStatus.Critical:
                    return Localization.Strings.AnalyticsCriticalStatus;
                // The two resolution states get distinct wording here, whereas the resolution
                // brush converter colors both with the same warning brush.
                case AnalyticsStreamPerimeterResolutionStatus.HighResolution:
                    return Localization.Strings.AnalyticsResolutionHighStatus;
                case AnalyticsStreamPerimeterResolutionStatus.LowResolution:
                    return Localization.Strings.AnalyticsResolutionLowStatus;
                case AnalyticsStreamPerimeterResolutionStatus.Optimal:
                    return Localization.Strings.AnalyticsOptimalStatus;
                default:
                    return Localization.Strings.Unknown;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws on write-back, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
