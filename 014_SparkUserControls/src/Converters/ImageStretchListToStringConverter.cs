/*
 * Maps WPF Stretch values to localized labels for display, either as a whole sequence for a list
 * of choices or as one value for the current selection, and maps a selected label back to a
 * Stretch. The list path and the single path use the same four labels, so any text Convert
 * produces can be parsed by ConvertBack under the same resources.
 */
using Spark.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;

namespace Spark.UserControls.Converters
{
    public class ImageStretchListToStringConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any IEnumerable<Stretch> takes this path and yields one label per element in the
            // same order; duplicates produce duplicate labels.
            var listValue = value as IEnumerable<Stretch>;

            if (listValue != null)
            {
                List<string> stringslist = new List<string>();

                foreach (var item in listValue)
                {
                    switch (item)
                    {
                        case Stretch.UniformToFill:
                            stringslist.Add(Strings.UniformToFill);
                            break;
                        case Stretch.Uniform:
                            stringslist.Add(Strings.Uniform);
                            break;
                        case Stretch.Fill:
                            stringslist.Add(Strings.Fill);
                            break;
                        case Stretch.None:
                            stringslist.Add(Strings.None);
                            break;
                    }
                }

                return stringslist;
            }
            else if (value is Stretch)
            {
                var singleValue = (Stretch)value;

                switch (singleValue)
                {
                    case Stretch.Fill:
                        return Strings.Fill;

                    case Stretch.Uniform:
                        return Strings.Uniform;

                    case Stretch.UniformToFill:
                        return Strings.UniformToFill;

                    case Stretch.None:
                        return Strings.None;
                }
            }
            // Null or a value that is not a Stretch returns the ConverterParameter unchanged.
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;

            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                // Comparisons are exact and case-sensitive against the current resource text, so a
                // label produced under another UI language will not match.
                if (stringValue.Equals(Strings.Fill))
                {
                    return Stretch.Fill;
                }

                else if (stringValue.Equals(Strings.Uniform))
                {
                    return Stretch.Uniform;
                }

                else if (stringValue.Equals(Strings.UniformToFill))
                {
                    return Stretch.UniformToFill;
                }

                else if (stringValue.Equals(Strings.None))
                {
                    return Stretch.None;
                }
            }
            // Blank or unmatched text falls back to None.
            return Stretch.None;
        }
    }
}
