/*
 * Converts ImageFileFormats values into localized text by using each enum name as a resource key,
 * for a list or a single value. ConvertBack finds the resource entry whose text matches and parses
 * that entry's key back into the enum, with Jpg as the fallback whenever no format can be
 * recovered.
 */
using Spark.Client.Sdk;
using Spark.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class ImageFileFormatsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only an actual List<ImageFileFormats> takes the list path; other sequences fall
            // through to the final return unchanged.
            var listValue = value as List<ImageFileFormats>;

            if (listValue != null)
            {
                List<string> formatsStrings = new List<string>();

                listValue.ForEach((imgFileformat) =>
                {
                    try
                    {
                        // For a key with no resource, GetString returns null and that null is
                        // added as is; only a thrown exception substitutes the enum name.
                        formatsStrings.Add(Strings.ResourceManager.GetString(imgFileformat.ToString()));
                    }
                    catch (Exception)
                    {
                        formatsStrings.Add(imgFileformat.ToString());
                    }

                });

                return formatsStrings;
            }
            else if (value is ImageFileFormats)
            {
                try
                {
                    // A missing key returns null here; an exception is swallowed and the input
                    // value is returned instead.
                    return Strings.ResourceManager.GetString(value.ToString());
                }
                catch (Exception)
                {                    
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = value as string;

            if (parameterString == null)
            {
                return ImageFileFormats.Jpg;
            }

            var allValues = Strings.ResourceManager.GetResourceSet(Strings.Culture, true, true)
                .OfType<System.Collections.DictionaryEntry>();
            // No match leaves a default DictionaryEntry with a null Key, so TryParse fails and Jpg
            // is returned, as it is for non-string input.
            var resultEntry = allValues.FirstOrDefault(it => it.Value.ToString() == parameterString);

            if (Enum.TryParse(resultEntry.Key?.ToString(), out ImageFileFormats formatEnum))
            {
                return formatEnum;
            }
            return ImageFileFormats.Jpg;
        }
    }
}
