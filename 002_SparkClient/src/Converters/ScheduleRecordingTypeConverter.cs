/*
 * Converts schedule recording types to localized labels and back. Convert accepts either a
 * List<ScheduleRecordingType> or a single value. The list gives a new List<string> of labels in
 * input order, and a single value gives one label. ConvertBack matches a label against the same
 * three Strings entries and otherwise defaults to StartTimeAndStopTime. The parameter argument is
 * reused as a local variable to hold the result.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Model;
using Spark.Localization;
using System.Windows.Data;
using System.Globalization;

namespace Spark.Client.Converters
{
    public class ScheduleRecordingTypeConverter : IValueConverter
    {
        #region Constructors

        public ScheduleRecordingTypeConverter()
        { }
        #endregion //Constructors

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            List<ScheduleRecordingType> plannedRecordings = value as List<ScheduleRecordingType>;
            if (plannedRecordings != null)
            {
                // Overwrites parameter with a fresh list, so any ConverterParameter supplied from
                // XAML is ignored in the list case.
                parameter = new List<String>();
                if (parameter == null)
                {
                    return null;
                }

                // A value with no named member is skipped, so the output can be shorter than the
                // input. For example, {StopTimeOnly, (ScheduleRecordingType)7} yields one label.
                foreach (ScheduleRecordingType type in plannedRecordings)
                {
                    switch (type)
                    {
                        case ScheduleRecordingType.StartTimeOnly:
                            ((List<String>)parameter).Add(Strings.SetStartTimeOnly);
                            break;
                        case ScheduleRecordingType.StopTimeOnly:
                            ((List<String>)parameter).Add(Strings.SetStopTimeOnly);
                            break;
                        case ScheduleRecordingType.StartTimeAndStopTime:
                            ((List<String>)parameter).Add(Strings.SetStartTimeAndStopTime);
                            break;
                    }
                }

                return parameter;
            }

            // Reached for anything that is not a List<ScheduleRecordingType>. The unboxing cast
            // throws on null or on a value such as a string.
            switch ((ScheduleRecordingType)value)
            {
                case ScheduleRecordingType.StartTimeOnly:
                    parameter = Strings.SetStartTimeOnly;
                    break;
                case ScheduleRecordingType.StopTimeOnly:
                    parameter = Strings.SetStopTimeOnly;
                    break;
                case ScheduleRecordingType.StartTimeAndStopTime:
                    parameter = Strings.SetStartTimeAndStopTime;
                    break;
                // For an unnamed enum value, parameter still holds the caller's
                // ConverterParameter, and that is returned as the label.
                default:
                    break;
            }
            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var stringValue = value as String;
            // Null, empty or whitespace text and any text that does not match maps to
            // StartTimeAndStopTime. The comparison is exact and case-sensitive against the strings
            // of the current culture.
            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                if (stringValue == Strings.SetStartTimeOnly)
                {
                    return ScheduleRecordingType.StartTimeOnly;
                }
                else if (stringValue == Strings.SetStopTimeOnly)
                {
                    return ScheduleRecordingType.StopTimeOnly;
                }
                else if (stringValue == Strings.SetStartTimeAndStopTime)
                {
                    return ScheduleRecordingType.StartTimeAndStopTime;
                }
            }
            return ScheduleRecordingType.StartTimeAndStopTime;
        }
        #endregion //IValueConverter Members
    }
}
