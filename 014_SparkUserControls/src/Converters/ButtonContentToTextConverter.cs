/*
 * Renders a boolean, plain or nullable, as the localized Yes or No text and parses that text back
 * into a boolean.
 */
using Spark.Localization;
using System;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class ButtonContentToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or a value of any other type stays false and therefore shows No.
            bool boolValue = false;

            if (value is bool)
            {
                boolValue = (bool)value;
            }
            else if (value is bool?)
            {
                var boolValue2 = value as bool?;

                if ((boolValue2 != null) && (boolValue2.HasValue))
                {
                    boolValue = boolValue2.Value;
                }
            }

            if (boolValue)
            {
                return Spark.Localization.Strings.Yes;
            }
            else
            {
                return Spark.Localization.Strings.No;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = string.Empty;

            if (value is string)
            {
                stringValue = value as string;
            }

            // True only for the Yes text compared case-insensitively under the invariant culture;
            // everything else, including null, yields false.
            return !string.IsNullOrWhiteSpace(stringValue) && stringValue.Equals(Strings.Yes, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
