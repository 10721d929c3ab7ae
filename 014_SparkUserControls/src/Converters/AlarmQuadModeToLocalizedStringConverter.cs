/*
 * Turns AlarmQuadMode values, singly or as a sequence, into display text by using each enum name
 * as a key into the Strings resource table. ConvertBack goes the other way by searching that
 * table's values for the text. Convert falls back to the bare enum name when a key has no resource
 * or the lookup throws, so a list result keeps one entry per input, in input order.
 */
using Spark.DAL.Types;
using Spark.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Topics.Radical.Linq;

namespace Spark.UserControls.Converters
{
    public class AlarmQuadModeToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var listValue = value as IEnumerable<AlarmQuadMode>;

            if (listValue != null)
            {
                List<string> alarmquadModesStrings = new List<string>();

                listValue.ForEach((alQuadModes) =>
                {
                    try
                    {
                        // GetString returns null for a key with no resource, so the ?? keeps the
                        // enum name; the catch does the same when the lookup throws.
                        alarmquadModesStrings.Add(Strings.ResourceManager.GetString(alQuadModes.ToString()) ?? alQuadModes.ToString());
                    }
                    catch (Exception)
                    {
                        alarmquadModesStrings.Add(alQuadModes.ToString());
                    }

                });

                return alarmquadModesStrings;
            }
            else if (value is AlarmQuadMode)
            {
                try
                {
                    // A missing key returns the boxed enum itself; an exception is swallowed and
                    // the final return yields the same value.
                    return Strings.ResourceManager.GetString(value.ToString()) ?? value;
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
                return AlarmQuadMode.None;
            }

            var allValues = Strings.ResourceManager.GetResourceSet(Strings.Culture, true, true)
                .OfType<System.Collections.DictionaryEntry>();
            // DictionaryEntry is a struct, so no match gives a default entry with a null Key;
            // Key?.ToString() is then null, TryParse fails and null is returned.
            var resultEntry = allValues.FirstOrDefault(it => it.Value.ToString() == parameterString);

            if (System.Enum.TryParse(resultEntry.Key?.ToString(), out AlarmQuadMode modeEnum))
            {
                return modeEnum;
            }
            return null;
        }
    }
}
