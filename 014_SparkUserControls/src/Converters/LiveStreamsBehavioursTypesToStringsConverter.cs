/*
 * Maps LiveStreamsBehavioursTypes values, as a list or singly, to localized labels and maps a
 * label back to the type. Convert reuses the parameter argument as its result variable: it is
 * overwritten when a case matches and is returned unchanged otherwise.
 */
using Spark.Utils;
using Spark.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class LiveStreamsBehavioursTypesToStringsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a concrete List takes this path; anything else, including other sequences and
            // null, goes to the direct cast below.
            var listValue = value as List<LiveStreamsBehavioursTypes>;

            if (listValue != null)
            {
                var result = new List<string>();
                foreach (var item in listValue)
                {
                    switch (item)
                    {
                        case LiveStreamsBehavioursTypes.Auto:
                            result.Add(Strings.Auto);
                            break;
                        case LiveStreamsBehavioursTypes.HighestResolutionByDefault:
                            result.Add(Strings.HighestResolutionByDefault);
                            break;
                    }
                }
                // The list of labels replaces parameter even when the list is empty.
                parameter = result;
            }
            else
            {
                // The unboxing cast needs a boxed LiveStreamsBehavioursTypes; null or another type
                // throws here.
                var singleValue = (LiveStreamsBehavioursTypes)value;

                switch (singleValue)
                {
                    case LiveStreamsBehavioursTypes.Auto:
                        parameter = Strings.Auto;
                        break;

                    case LiveStreamsBehavioursTypes.HighestResolutionByDefault:
                        parameter = Strings.HighestResolutionByDefault;
                        break;
                }
            }

            // A single value that matches no case returns the ConverterParameter that was passed
            // in.
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = value as string;

            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                if (stringValue == Strings.Auto)
                {
                    return LiveStreamsBehavioursTypes.Auto;
                }
                else if (stringValue == Strings.HighestResolutionByDefault)
                {
                    return LiveStreamsBehavioursTypes.HighestResolutionByDefault;
                }
            }

            // Blank or unrecognised text defaults to Auto.
            return LiveStreamsBehavioursTypes.Auto;
        }
    }
}
