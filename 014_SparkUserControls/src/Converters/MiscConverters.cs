/*
 * Value converters that WPF bindings use to turn view-model values into localized text, brushes,
 * margins, visibility and grid widths, and in some cases back again. Most of them map an enum
 * value or a fixed invariant string to an entry of the `Strings` resource class, and their
 * `ConvertBack` methods, where they exist, compare the incoming text against those same entries
 * and fall back to a default when nothing matches. The classes do not depend on each other, and
 * their only state is the lazily created static instance kept by each of the two case converters.
 * Converters used only one way throw from `ConvertBack`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls.Presentation.ComponentModel;
using Topics.Radical.Linq;
using Topics.Radical.Validation;
using Spark.Utils;
using System.Windows.Markup;

namespace Spark.UserControls.Converters
{
    /// <summary>
    /// Formats a duration as localized text, omitting the leading units that are zero. The result
    /// starts at the largest non-zero unit among days, hours and minutes, and every smaller unit is
    /// listed after it, even when it is zero.
    /// </summary>
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast rather than tested, so a binding source of any type other than
            // `TimeSpan` or null throws `InvalidCastException` here.
            var timeSpan = (TimeSpan?) value;

            if (timeSpan != null)
            {
                // Worked example: 1 day, 0 h, 5 min, 7 s takes this branch and gives "1 {Days}, 0
                // {Hours}, 5 {Min}, 7 {Sec}". 90 seconds skips the first two branches and gives "1
                // {Min}, 30 {Sec}" from the minutes branch.
                if(timeSpan.Value.Days > 0)
                {
                    return string.Format("{0:f0} " + Strings.Days + ", {1:f0} " + Strings.Hours + ", {2:f0} " + Strings.Min + ", {3:f0} " + Strings.Sec, timeSpan.Value.Days, timeSpan.Value.Hours, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
                }
                else if(timeSpan.Value.Hours > 0)
                {
                    return string.Format("{0:f0} " + Strings.Hours + ", {1:f0} " + Strings.Min + ", {2:f0} " + Strings.Sec, timeSpan.Value.Hours, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
                }
                else if(timeSpan.Value.Minutes > 0)
                {
                    return string.Format("{0:f0} " + Strings.Min + ", {1:f0} " + Strings.Sec, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
                }
                else
                {
                    // This branch formats `TotalSeconds`, which is fractional, instead of
                    // `Seconds`, so "f0" rounds it: 45.6 s is shown as "46 {Sec}". A negative span
                    // has no positive component, so it also ends up here.
                    return string.Format("{0:f0} " + Strings.Sec, timeSpan.Value.TotalSeconds);
                }
            }

            // A null value, meaning no duration is known, shows the localized "not available"
            // text.
            return Strings.NA;
        }

        /// <summary>
        /// Only one-way bindings are supported, because the formatted text is never parsed back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Upper-cases string values bound in XAML and leaves values of any other type unchanged. It is
    /// used as a markup extension, so XAML can name it inline without declaring a resource.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class ToUpperConverter : MarkupConverter
    {
        /// <summary>
        /// Created on the first `ProvideValue` call and kept for the life of the process. The
        /// converter has no instance state, so one object can serve every XAML usage.
        /// </summary>
        private static ToUpperConverter _instance;

        /// <summary>
        /// Returns the same instance of the converter every time a Markup Extension is used in this instance.
        /// </summary>
        /// <param name="serviceProvider">
        /// An instance of <see cref="T:System.IServiceProvider" />
        /// that can be used to provide services for the markup extension.
        /// </param>
        /// <returns>
        /// The same instance of the converter is used every time.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Apart from this static field the converter keeps no state. The first call creates
            // the instance and every later call reuses it.
            return _instance ?? (_instance = new ToUpperConverter());
        }

        /// <summary>
        /// Converts one value to another.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target type of the conversion.</param>
        /// <param name="parameter">The parameter to customize the conversion.</param>
        /// <param name="culture">The culture to use during the conversion.</param>
        /// <returns>The converted value.</returns>
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not strings, null included, are passed through as they are, so a
            // binding to a non-string property is left unchanged.
            var s = value as string;

            if (s == null)
            {
                return value;
            }
            // The parameterless `ToUpper` uses the current thread culture, not the `culture`
            // argument of the binding.
            return s.ToUpper();
        }

        /// <summary>
        /// Converts one value to another.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target type of the conversion.</param>
        /// <param name="parameter">The parameter to customize the conversion.</param>
        /// <param name="culture">The culture to use during the conversion.</param>
        /// <returns>The converted value.</returns>
        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // `Binding.DoNothing` makes a two-way binding leave its source untouched, so text
            // edited through this converter never flows back.
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Lower-case counterpart of the upper-case converter above. It has the same single cached
    /// instance, the same pass-through for non-strings and the same one-way behaviour.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class ToLowerConverter : MarkupConverter
    {
        private static ToLowerConverter _instance;

        /// <summary>
        /// Returns the same instance of the converter every time a Markup Extension is used in this instance.
        /// </summary>
        /// <param name="serviceProvider">
        /// An instance of <see cref="T:System.IServiceProvider" />
        /// that can be used to provide services for the markup extension.
        /// </param>
        /// <returns>
        /// The same instance of the converter is used every time.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Lazily creates the shared instance on first use, as the upper-case converter does.
            return _instance ?? (_instance = new ToLowerConverter());
        }

        /// <summary>
        /// Converts one value to another.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target type of the conversion.</param>
        /// <param name="parameter">The parameter to customize the conversion.</param>
        /// <param name="culture">The culture to use during the conversion.</param>
        /// <returns>The converted value.</returns>
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;

            if (s == null)
            {
                return value;
            }
            // The parameterless `ToLower` is culture-sensitive and follows the current thread
            // culture, not the binding's `culture` argument.
            return s.ToLower();
        }

        /// <summary>
        /// Converts one value to another.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target type of the conversion.</param>
        /// <param name="parameter">The parameter to customize the conversion.</param>
        /// <param name="culture">The culture to use during the conversion.</param>
        /// <returns>The converted value.</returns>
        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Turns a nesting depth into a left margin, so that each level of a tree-like list is shifted
    /// further right.
    /// </summary>
    internal class LevelToIndentConverter : IValueConverter
    {
        /// <summary>
        /// Width in device-independent pixels added for each nesting level.
        /// </summary>
        private const double IndentSize = 19.0;

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // Level 3 gives a left margin of 3 × 19 = 57. The value must be a boxed `int`, because
            // unboxing any other type, null included, throws.
            return new Thickness((int)o * IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows or hides an expander element from a boolean flag.
    /// </summary>
    internal class CanExpandConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // `Hidden` is used instead of `Collapsed`, so the element keeps its layout space and
            // rows without an expander stay aligned with rows that have one. The value must be a
            // boxed `bool`.
            return (bool)o ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Picks the validation messages to show for one field out of a collection of validation
    /// errors. The converter parameter lists the keys to look for, separated by "|", in priority
    /// order.
    /// </summary>
    public class ValidationErrorsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var errors = (IEnumerable<ValidationError>)value;
            // The parameter must be a non-null string, because the cast and `Split` fail
            // otherwise. Splitting "Name|Surname" gives the keys "Name" and "Surname", which are
            // tried in that order.
            var split = ((string)parameter).Split(new[] { "|" }, StringSplitOptions.None);
            string concatErrors = string.Empty;

            // The first key that has any errors wins, and later keys are not examined. With
            // parameter "Name|Surname" and errors for both, only the "Name" messages are returned.
            foreach (string s in split)
            {
                if (errors != null && split != null)
                {
                    // Every error whose `Key` equals the current key is appended through its
                    // `ToString()`, with no separator between messages.
                    errors.Where(err => err.Key == s).ToList().ForEach(con => concatErrors += con.ToString());
                    
                    // `concatErrors` can only still be empty here if earlier keys found nothing,
                    // so the text returned belongs to the current key alone.
                    if (concatErrors != string.Empty)
                        return (concatErrors);
                }
            }

            // A null error collection, or no error matching any key, gives an empty string, so the
            // bound text simply shows nothing.
            return (string.Empty);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns the recording status of a stream offered for export into localized text for display.
    /// </summary>
    public class VideoExportOptionsRecordedStreamStatusToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed enum of this type passes the `is` test. Null or any other type skips the
            // switch and ends in the final "unknown" return.
            if (value is VideoExportOptionsRecordedStreamStatus)
            {
                var status = (VideoExportOptionsRecordedStreamStatus)value;

                switch (status)
                {
                    case VideoExportOptionsRecordedStreamStatus.RecordingsAvailable:
                        return Strings.ExportDeviceStatusRecordingsAvailable;
                    case VideoExportOptionsRecordedStreamStatus.NoRecordingsAvailable:
                        return Strings.ExportDeviceStatusNoRecordingsAvailable;
                    case VideoExportOptionsRecordedStreamStatus.NoExportPrivilege:
                        return Strings.ExportDeviceStatusNoExportPrivileges;
                    case VideoExportOptionsRecordedStreamStatus.Unknown:
                    // `Unknown` and any other status value outside the named ones share the
                    // localized "unknown" text.
                    default:
                        return Strings.Unknown;
                }
            }

             return Strings.Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        } 
    }

    /// <summary>
    /// Colours the export status: green when recordings are available, yellow in every other case.
    /// </summary>
    public class VideoExportOptionsRecordedStreamStatusToSolidColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is VideoExportOptionsRecordedStreamStatus)
            {
                var status = (VideoExportOptionsRecordedStreamStatus)value;

                // A new brush is created on each call, so no brush instance is shared between
                // bound elements.
                switch (status)
                {
                    case VideoExportOptionsRecordedStreamStatus.RecordingsAvailable:
                        return new SolidColorBrush(Colors.LightGreen);
                    case VideoExportOptionsRecordedStreamStatus.NoRecordingsAvailable:
                    case VideoExportOptionsRecordedStreamStatus.NoExportPrivilege:
                        return new SolidColorBrush(Colors.Yellow);
                    case VideoExportOptionsRecordedStreamStatus.Unknown:
                    default:
                        return new SolidColorBrush(Colors.Yellow);
                }
            }

            // Values that are not a status, null included, get the same yellow as the
            // non-available statuses.
            return new SolidColorBrush(Colors.Yellow);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converts between invariant protocol identifiers such as "RTP/RTSP/TCP" and their localized
    /// display names. It works on a single string or on a sequence of strings, for example the
    /// items of a combo box.
    /// </summary>
    public class VideoStreamProtocolStringToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A plain string is an `IEnumerable<char>` and not an `IEnumerable<string>`, so a
            // single string fails this test and goes to the else branch.
            var stringList = value as IEnumerable<string>;
            if (stringList !=null)
            {
                List<string> result = new List<string>();
                    // Each identifier is mapped on its own, and the order of the result list is
                    // the order of the input. Unrecognised identifiers keep their original text.
                    stringList.ForEach(s=>{result.Add(VideoStreamProtocolStringToLocalizedStringConverter.FromProtocolStringToLocalizedString(s));});
                return result;
            }
            else
            {
                // A value that is not a string becomes null, which matches no case and is returned
                // as null.
                return FromProtocolStringToLocalizedString(value as string);
            }
                
        }

        /// <summary>
        /// Only single strings are converted back. A localized name is turned into its protocol
        /// identifier, and any other text is returned unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FromLocalizedStringToProtocolString(value as string);
        }

        /// <summary>
        /// Identifiers are matched exactly and with case sensitivity. Anything else, null included,
        /// falls through and is returned as given.
        /// </summary>
        public static string FromProtocolStringToLocalizedString(string value)
        {
            string result = value;
            // Example: "RTSP" gives `Strings.VideoStreamProtocolRtspUdp`, and passing that text to
            // `FromLocalizedStringToProtocolString` gives "RTSP" again, so the two methods form a
            // round trip.
            switch (value)
            {
                case "RTSP":
                    result = Strings.VideoStreamProtocolRtspUdp;
                    break;
                case "RTP/RTSP/TCP":
                    result = Strings.VideoStreamProtocolRtspTcp;
                    break;
                case "RTP/RTSP/HTTP/TCP":
                    result = Strings.VideoStreamProtocolRtspOverHttp;
                    break;
                case "RTP/RTSP/HTTPS/TCP":
                    result = Strings.VideoStreamProtocolRtspOverHttps;
                    break;
                case "HTTP":
                    result = Strings.VideoStreamProtocolHttp;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reverses `FromProtocolStringToLocalizedString` by comparing the value with each
        /// localized name in turn. If two localized names were equal, the first comparison that
        /// matches decides the result.
        /// </summary>
        public static string FromLocalizedStringToProtocolString(string value)
        {
            string result = value;
            if (value == Strings.VideoStreamProtocolRtspUdp)
            {
                result = "RTSP";
            }
            else if (value == Strings.VideoStreamProtocolRtspTcp)
            {
                result = "RTP/RTSP/TCP";
            }
            else if (value == Strings.VideoStreamProtocolRtspOverHttp)
            {
                result = "RTP/RTSP/HTTP/TCP";
            }
            else if (value == Strings.VideoStreamProtocolRtspOverHttps)
            {
                result = "RTP/RTSP/HTTPS/TCP";
            }
            else if (value == Strings.VideoStreamProtocolHttp)
            {
                result = "HTTP";
            }
            return result;
        }
    }

    /// <summary>
    /// Gives a grid column all remaining space (1*) while its content is visible, and shrinks it to
    /// its content size (Auto) otherwise.
    /// </summary>
    public class VisibilityToColumnWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // `Hidden` and `Collapsed` both give Auto. The value must be a boxed `Visibility`.
            return (Visibility)value == Visibility.Visible ? new GridLength(1, GridUnitType.Star) : new GridLength(1, GridUnitType.Auto);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the numeric part of a `GridLength` as a `double`, and a boxed `int` 0 for
            // any other value.
            return value is GridLength ? ((GridLength) value).Value :0;
        }
    }
    /// <summary>
    /// Converts between invariant English weekday names, or "Everyday", and their localized forms.
    /// </summary>
    public class WeekDayLocalizationConverter : IValueConverter
    {
        /// <summary>
        /// Invariant keys on the source side of the binding. Matching against them is exact and
        /// case-sensitive.
        /// </summary>
        private const string EVERYDAY = "Everyday";
        private const string SUNDAY = "Sunday";
        private const string MONDAY = "Monday";
        private const string TUESDAY = "Tuesday";
        private const string WEDNESDAY = "Wednesday";
        private const string THURSDAY = "Thursday";
        private const string FRIDAY = "Friday";
        private const string SATURDAY = "Saturday";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // `ToString()` lets both strings and `DayOfWeek` values match, because the enum names
            // are the same as these constants. A null value throws here.
            var parameterstr = value.ToString();
            if (!string.IsNullOrWhiteSpace(parameterstr))
            {
                switch (parameterstr)
                {
                    case (EVERYDAY):
                        parameter = Strings.Everyday;
                        break;
                    case (SUNDAY):
                        parameter = Strings.Sunday;
                        break;
                    case (MONDAY):
                        parameter = Strings.Monday;
                        break;
                    case (TUESDAY):
                        parameter = Strings.Tuesday;
                        break;
                    case (WEDNESDAY):
                        parameter = Strings.Wednesday;
                        break;
                    case (THURSDAY):
                        parameter = Strings.Thursday;
                        break;
                    case (FRIDAY):
                        parameter = Strings.Friday;
                        break;
                    case (SATURDAY):
                        parameter = Strings.Saturday;
                        break;
                }
            }
            // When nothing matches, including blank text, the converter parameter is returned as
            // given, so the XAML `ConverterParameter` acts as the fallback display value (null if
            // none is set).
            return parameter;
        }

        /// <summary>
        /// Returns the invariant key as a string, not an enum. Unknown or blank text gives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str == Strings.Everyday)
                    return EVERYDAY;
                if (str == Strings.Sunday)
                    return SUNDAY;
                if (str == Strings.Monday)
                    return MONDAY;
                if (str == Strings.Tuesday)
                    return TUESDAY;
                if (str == Strings.Wednesday)
                    return WEDNESDAY;
                if (str == Strings.Thursday)
                    return THURSDAY;
                if (str == Strings.Friday)
                    return FRIDAY;
                if (str == Strings.Saturday)
                    return SATURDAY;
            }
            return null;
        }
    }
    /// <summary>
    /// Builds the localized display list for a list of authentication types, for example the items
    /// of a selector.
    /// </summary>
    public class AuthenticationTypeListStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a `List<AuthenticationType>` is accepted. Arrays, other sequences and null go
            // to the else branch.
            var authTypeList = value as List<AuthenticationType>;
            if (authTypeList != null)
            {
                var resultList = new List<string>();
                foreach (var authtype in authTypeList)
                {
                    // Enum values without a case here are skipped, so the result can be shorter
                    // than the input list.
                    switch (authtype)
                    {
                        case (AuthenticationType.WindowsCurrentUser):
                            resultList.Add(Strings.AuthenticationWindowsCurrentUser);
                            break;
                        case(AuthenticationType.Windows):
                            resultList.Add(Strings.AuthenticationWindows);
                            break;
                        case (AuthenticationType.Integrated):
                            resultList.Add(Strings.AuthenticationIntegrated);
                            break;
                    }
                }
                return resultList;
            }
            else
                return new List<string>(){Strings.AuthenticationIntegrated};
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Converts between an authentication type and its localized name. "Integrated" is the fallback
    /// in both directions.
    /// </summary>
    public class AuthenticationTypeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed enum value matches here, and values outside the named members are shown as
            // "Integrated".
            if (value is AuthenticationType)
            {
                var atype = (AuthenticationType) value;
                switch (atype)
                {
                    case (AuthenticationType.WindowsCurrentUser):
                        return Strings.AuthenticationWindowsCurrentUser;
                    case (AuthenticationType.Windows):
                        return Strings.AuthenticationWindows;
                    case (AuthenticationType.Integrated):
                        return Strings.AuthenticationIntegrated;
                    default:
                        return Strings.AuthenticationIntegrated;
                }
            }
            else if (value is AuthenticationType?)
            {
                var atyperelaxed = (AuthenticationType?)value;
                if (atyperelaxed != null)
                {
                    switch ((AuthenticationType)atyperelaxed)
                    {
                        case (AuthenticationType.WindowsCurrentUser):
                            return Strings.AuthenticationWindowsCurrentUser;
                        case (AuthenticationType.Windows):
                            return Strings.AuthenticationWindows;
                        case (AuthenticationType.Integrated):
                            return Strings.AuthenticationIntegrated;
                        default:
                            return Strings.AuthenticationIntegrated;
                    }
                }
            }
            // Null and values of any other type are shown as "Integrated".
            return Strings.AuthenticationIntegrated;
        }

        /// <summary>
        /// Text that matches no localized name, blank text included, becomes `Integrated`. The
        /// source property therefore always receives a defined type.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str == Strings.AuthenticationWindowsCurrentUser)
                    return AuthenticationType.WindowsCurrentUser;
                if (str == Strings.AuthenticationWindows)
                    return AuthenticationType.Windows;
                if (str == Strings.AuthenticationIntegrated)
                    return AuthenticationType.Integrated;
            }
            return AuthenticationType.Integrated;

        }
    }
    /// <summary>
    /// Two-way bridge between an optional unlock time and a "locked" check box. A time that is
    /// present means locked. Clearing the box clears the time, and checking it sets the time to now
    /// plus a duration.
    /// </summary>
    public class DateTimeNullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isLocked = false;
            // The `as` test makes null and any non-`DateTime` value count as not locked.
            var deviceUnlockTime = value as DateTime?;
            if (deviceUnlockTime != null)
            {
                isLocked = deviceUnlockTime != null;
            }
            return isLocked;
        }

        /// <summary>
        /// The converter parameter gives the lock duration in seconds. With parameter "300",
        /// checking the box stores the local time five minutes from now.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var duration = 0;
            try
            {
                // A parameter that cannot be converted is ignored and the duration stays 0, which
                // locks until the current moment. `Convert.ToInt32` of a null parameter also gives
                // 0.
                duration = System.Convert.ToInt32(parameter);
            }
            catch
            { 
            }
            // `DateTime.Now` is local time, so the stored unlock time is local as well.
            var date = new DateTime?(DateTime.Now + new TimeSpan(0, 0, 0, duration));
            // A `false` value clears the time. A `true` value, or a value that is not a boolean,
            // keeps the computed time.
            if (value is bool)
            {
                if (!(bool)value)
                    date = null;
            }
            else if(value is bool?)
            {
                var locked = value as bool?;
                if (locked.HasValue)
                {
                    if (locked.Value == false)
                        date = null;
                }
                else
                    date = null;
            }
            return date;
        }
    }
    /// <summary>
    /// Converts GPU decoding modes to localized text, either one mode or a whole list of modes for
    /// a selector.
    /// </summary>
    public class GPUDecodingToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a `List<CodecsGpuCoding>` takes the list path. A single value is unboxed below,
            // and a null value there throws.
            var listgpu = value as List<CodecsGpuCoding>;

            if (listgpu != null)
            {
                // The parameter variable is reused to hold the result, so the converter parameter
                // passed by the binding is overwritten on this path.
                parameter = new List<string>();
                foreach (CodecsGpuCoding gpucoding in listgpu)
                {
                    switch (gpucoding)
                    {
                        case CodecsGpuCoding.Enabled:
                            ((List<string>)parameter).Add(Strings.Enable);
                            break;
                        case CodecsGpuCoding.Disabled:
                            ((List<string>)parameter).Add(Strings.Disable);
                            break;
                        case CodecsGpuCoding.Auto:
                            ((List<string>)parameter).Add(Strings.Auto);
                            break;
                    }
                }
            }
            else
            {
                // An enum value without a case leaves `parameter` unchanged, so the binding's
                // `ConverterParameter` is returned as the fallback.
                switch ((CodecsGpuCoding)value)
                {
                    case (CodecsGpuCoding.Enabled):
                        parameter = Strings.Enable;
                        break;
                    case (CodecsGpuCoding.Disabled):
                        parameter = Strings.Disable;
                        break;
                    case (CodecsGpuCoding.Auto):
                        parameter = Strings.Auto;
                        break;
                }
            }
            return parameter;
        }

        /// <summary>
        /// Text that matches no localized mode, blank text included, becomes `Auto`.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str == Strings.Enable)
                    return CodecsGpuCoding.Enabled;
                if (str == Strings.Disable)
                    return CodecsGpuCoding.Disabled;
                if (str == Strings.Auto)
                    return CodecsGpuCoding.Auto;
            }
            return CodecsGpuCoding.Auto;
        }

       
    }
    /// <summary>
    /// Multi-binding converter that labels a stream quality setting. `value[0]` is the invariant
    /// encoder type name and `value[1]` is a flag that moves some labels up one quality tier.
    /// </summary>
    public class MediaSourceEncoderTypeToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Until both bindings have produced a value, the result is null. The array must hold
            // at least two elements.
            if (value[0] == DependencyProperty.UnsetValue || value[1] == DependencyProperty.UnsetValue)
                return null;
            var arg = value[0] as string;
            // The flag is unboxed directly, so a null in `value[1]` throws.
            var HQEnabled = (bool) value[1];
            if (arg != null)
            {
                // The localized label is written back into `value[0]` of the array passed in, and
                // that same element is returned at the end.
                switch (arg)
                {
                    case ("LiveFloatingWindow"):
                        value[0] = Strings.LiveVirtualPtzQuality;
                        break;
                    case ("LiveHighQuality"):
                        // With the flag set, live "high" is shown as "ultra high" and live
                        // "medium" as "high". Low quality and the virtual PTZ setting keep their
                        // labels in either case.
                        if (HQEnabled)
                        {
                            value[0] = Strings.LiveUltraHighQuality;
                        }
                        else
                        {
                            value[0] = Strings.LiveHighQuality;
                        }
                        break;
                    case ("LiveMediumQuality"):
                        if (HQEnabled)
                        {
                            value[0] = Strings.LiveHighQuality;
                        }
                        else
                        {
                            value[0] = Strings.LiveMediumQuality;
                        }
                        break;
                    case ("LiveLowQuality"):
                        value[0] = Strings.LiveLowQuality;
                        break;
                    case ("RecordedHighQuality"):
                        // Recorded high quality moves up to "ultra high" when the flag is set.
                        // Recorded low quality and thumbnails are not affected.
                        if (HQEnabled)
                        {
                            value[0] = Strings.RecordedUltraHighQuality;
                        }
                        else
                        {
                            value[0] = Strings.RecordedHighQuality;
                        }
                        break;
                    case ("RecordedLowQuality"):
                        value[0] = Strings.RecordedLowQuality;
                        break;
                    case ("RecordedThumbnail"):
                        value[0] = Strings.RecordedThumbnail;
                        break;
                }
                // Names not listed are returned unchanged, and a `value[0]` that is not a string
                // gives null.
                return (value[0]);
            }
            return null;
        }

        /// <summary>
        /// The label cannot be split back into its two inputs, so only one-way bindings are
        /// supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
