/*
 * Translates ActionCategory values, one at a time or as a List of them, into localized display
 * strings, and turns a single localized string back into its category. Convert and ConvertBack
 * rely on the same four Localization.Strings entries through actionToLocalizedAction. A category
 * therefore survives a round trip only if those four strings differ from each other and from
 * Unknown.
 */
using Spark.UserControls.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Spark.UserControls.Converters
{
    public class ActionCategoryToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The list case is tried first; any other collection type, such as an array, matches
            // neither branch.
            var actionsList = value as List<ActionCategory>;
            if (actionsList != null)
            {
                // The ConverterParameter slot is reused as the output, a new list filled in input
                // order: [GO_TO_PRESET, START_TOUR] yields the GoToPreset string followed by the
                // StartTour string.
                parameter = new List<string>();

                actionsList.ForEach(it =>
                {
                    (parameter as List<string>).Add(actionToLocalizedAction(it));
                });
            }
            else if (value is ActionCategory)
            {
                parameter = actionToLocalizedAction((ActionCategory)value);
            }

            // When value is neither a List nor an ActionCategory, null included, the binding's
            // original ConverterParameter is returned unchanged.
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var localizedAction = value as string;
            // Checks run in a fixed order, so the first equal string wins; null, blank or
            // unmatched text falls through to null.
            if (!string.IsNullOrWhiteSpace(localizedAction))
            {
                if (localizedAction == Localization.Strings.StartRecording)
                {
                    return ActionCategory.START_RECORDING;
                }
                
                if (localizedAction == Localization.Strings.AuxOutput)
                {
                    return ActionCategory.AUX_OUTPUT;
                }
  
                if (localizedAction == Localization.Strings.GoToPreset)
                {
                    return ActionCategory.GO_TO_PRESET;
                }

                if (localizedAction == Localization.Strings.StartTour)
                {
                    return ActionCategory.START_TOUR;
                }
            }

            return null;
        }

        private string actionToLocalizedAction(ActionCategory action) 
        {
            switch (action)
            {
                case ActionCategory.START_RECORDING:
                    return Localization.Strings.StartRecording;
                case ActionCategory.AUX_OUTPUT:
                    return Localization.Strings.AuxOutput;
                case ActionCategory.GO_TO_PRESET:
                    return Localization.Strings.GoToPreset;
                case ActionCategory.START_TOUR:
                    return Localization.Strings.StartTour;
                default:
                    // Any category outside the four known ones maps to Unknown, which ConvertBack
                    // cannot turn back into a category.
                    return Localization.Strings.Unknown;
            }
        }
    }
}
