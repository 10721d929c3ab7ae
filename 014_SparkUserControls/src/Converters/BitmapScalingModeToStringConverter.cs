/*
 * Translates WPF BitmapScalingMode values, one at a time or as a whole sequence, into localized
 * quality labels, and maps a chosen label back to a mode. The labels are shifted one step:
 * LowQuality reads as medium, HighQuality as high and NearestNeighbor as low. Unspecified keeps
 * its untranslated enum name. ConvertBack inverts exactly this table.
 */
using Spark.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Spark.UserControls.Converters
{
    public class BitmapScalingModeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var listValue = value as IEnumerable<BitmapScalingMode>;

            if (listValue != null)
            {
                List<string> stringslist = new List<string>();

                foreach (var item in listValue)
                {
                    switch (item)
                    {
                        // In WPF, Linear has the same value as LowQuality and Fant the same as
                        // HighQuality, so those modes land in these same cases.
                        case BitmapScalingMode.LowQuality:
                            stringslist.Add(Strings.RenderingImageQualityMedium);
                            break;
                        case BitmapScalingMode.HighQuality:
                            stringslist.Add(Strings.RenderingImageQualityHigh);
                            break;
                        case BitmapScalingMode.NearestNeighbor:
                            stringslist.Add(Strings.RenderingImageQualityLow);
                            break;
                        case BitmapScalingMode.Unspecified:
                            // Unspecified is shown as its raw enum name, and ConvertBack
                            // recognises it by comparing against the same ToString result.
                            stringslist.Add(BitmapScalingMode.Unspecified.ToString());
                            break;
                    }
                }

                return stringslist;
            }
            else if (value is BitmapScalingMode)
            {
                var singleValue = (BitmapScalingMode)value;

                switch (singleValue)
                {
                    case BitmapScalingMode.LowQuality:
                        return Strings.RenderingImageQualityMedium;

                    case BitmapScalingMode.HighQuality:
                        return Strings.RenderingImageQualityHigh;

                    case BitmapScalingMode.NearestNeighbor:
                        return Strings.RenderingImageQualityLow;

                    case BitmapScalingMode.Unspecified:
                        singleValue = BitmapScalingMode.Unspecified;
                        return singleValue.ToString();
                }
            }
            // Reached for null, for a value of another type, or for a mode no case covers. The
            // binding's ConverterParameter is returned unchanged, and it may be null.
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;

            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                // Equals here is ordinal and case-sensitive against the current resource text, so
                // only the exact label that Convert produced round-trips.
                if (stringValue.Equals(Strings.RenderingImageQualityMedium))
                {
                    return BitmapScalingMode.LowQuality;
                }

                if (stringValue.Equals(BitmapScalingMode.Unspecified.ToString()))
                {
                    return BitmapScalingMode.Unspecified;
                }

                else if (stringValue.Equals(Strings.RenderingImageQualityHigh))
                {
                    return BitmapScalingMode.HighQuality;
                }

                else if (stringValue.Equals(Strings.RenderingImageQualityLow))
                {
                    return BitmapScalingMode.NearestNeighbor;
                }
            }
            // Blank, unrecognised or non-string input all come back as Unspecified.
            return BitmapScalingMode.Unspecified;
        }
    }
}
