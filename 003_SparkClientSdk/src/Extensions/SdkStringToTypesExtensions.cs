/*
 * Converts values to and from the protocol's text form, with one writer and one reader per type.
 * Writers produce lower-case Guids, booleans and enum names, zero-padded times and "#RRGGBB"
 * colours. Most readers never throw: a null, blank or unparsable string yields a fixed default for
 * its type, such as Guid.Empty, false, 0, DateTime.MinValue, TimeSpan.Zero, black or a chosen enum
 * member. Enum readers compare text case-insensitively against the matching writer's output, so a
 * defined value survives a round trip. VideoStreamTags, PtzActionType and LicenseProviders go
 * through EnumExtensions, so their DescriptionAttribute texts take part.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;

namespace Spark.Client.Sdk.Extensions
{
    internal static class SdkStringToTypesExtensions
    {
        //Guid management ...
        public static string ToSdkString(this Guid value)
        {
            // Format "D" gives 32 hex digits in hyphenated 8-4-4-4-12 groups, with no braces.
            return (value.ToString("D").ToLowerInvariant());
        }

        public static Guid ToSdkGuid(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (Guid.Empty);
            }

            Guid result = Guid.Empty;
            // Guid.TryParse accepts several layouts, with or without hyphens or braces; on failure
            // it sets result to Guid.Empty.
            Guid.TryParse(value, out result);

            return (result);
        }

        //Bool management ...
        public static string ToSdkString(this bool value)
        {
            // bool.ToString gives "True" or "False", so the protocol text is "true" or "false".
            return (value.ToString().ToLowerInvariant());
        }

        public static bool ToSdkBool(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (false);
            }

            bool result = false;
            // bool.TryParse ignores case and surrounding whitespace. Any other text, such as "1"
            // or "yes", gives false.
            bool.TryParse(value, out result);

            return (result);
        }

        //Signed integers management ...
        public static string ToSdkString(this Int16 value)
        {
            return (value.ToString());
        }

        public static Int16 ToSdkInt16(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            Int16 result = 0;
            // TryParse uses the current culture. Text that is not a number or is out of range,
            // such as "40000" for Int16, leaves 0.
            Int16.TryParse(value, out result);

            return (result);
        }

        public static string ToSdkString(this Int32 value)
        {
            return (value.ToString());
        }

        public static Int32 ToSdkInt32(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            Int32 result = 0;
            Int32.TryParse(value, out result);

            return (result);
        }

        public static string ToSdkString(this Int64 value)
        {
            return (value.ToString());
        }

        public static Int64 ToSdkInt64(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            Int64 result = 0;
            Int64.TryParse(value, out result);

            return (result);
        }

        //Unsigned integers management ...
        public static string ToSdkString(this UInt16 value)
        {
            return (value.ToString());
        }

        public static UInt16 ToSdkUInt16(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            UInt16 result = 0;
            // Negative text such as "-1" fails for the unsigned types and yields 0.
            UInt16.TryParse(value, out result);

            return (result);
        }

        public static string ToSdkString(this UInt32 value)
        {
            return (value.ToString());
        }

        public static UInt32 ToSdkUInt32(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            UInt32 result = 0;
            UInt32.TryParse(value, out result);
            
            return (result);
        }

        public static string ToSdkString(this UInt64 value)
        {
            return (value.ToString());
        }

        public static UInt64 ToSdkUInt64(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (0);
            }

            UInt64 result = 0;
            UInt64.TryParse(value, out result);

            return (result);
        }

        //Date and Time management ...
        public static string ToSdkDateOnlyString(this DateTime value)
        {
            // Only the date is written; the time of day is dropped, matching the reader below.
            return (value.ToString("yyyy-MM-dd"));
        }

        public static DateTime ToSdkDateOnly(this string value)
        {
            //In case of default date ...
            if (string.IsNullOrWhiteSpace(value))
            {
                return (DateTime.MinValue);
            }

            DateTime result = DateTime.MinValue;
            // AssumeUniversal without AdjustToUniversal treats the parsed midnight as UTC and
            // returns it converted to local time with Kind Local. Text not exactly in yyyy-MM-dd
            // form leaves DateTime.MinValue.
            DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result);

            return (result);
        }

        //VideoTag management ...
        public static string ToSdkVideoStreamTagsString(this VideoStreamTags value)
        {
            // Goes through EnumExtensions, so a member with a DescriptionAttribute is written as
            // that Description and any other member as its lower-cased name.
            return (EnumExtensions.ToString<VideoStreamTags>(value));
        }

        public static VideoStreamTags ToSdkVideoStreamTag(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (VideoStreamTags.LowQuality);
            }

            //Cast enum as TEnum list ...
            IEnumerable<VideoStreamTags> list = Enum.GetValues(typeof(VideoStreamTags)).Cast<VideoStreamTags>();

            //Try check for sdk string or enum value ...
            try
            {
                // Compares against the writer's output, ignoring case. When nothing matches, First
                // throws InvalidOperationException, which the catch turns into LowQuality; the
                // other enum readers below work the same way.
                return (list.First(v => value.Equals(v.ToSdkVideoStreamTagsString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (VideoStreamTags.LowQuality);
            }
        }

        //DiskType management ...
        public static string ToSdkString(this DiskTypes value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static DiskTypes ToSdkDiskType(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (DiskTypes.Fixed);
            }

            //Cast enum as TEnum list ...
            IEnumerable<DiskTypes> list = Enum.GetValues(typeof(DiskTypes)).Cast<DiskTypes>();

            //Try check for sdk string or enum value ...
            try
            {
                // Only lower-cased names are compared, so numeric text such as "1" never matches
                // and gives Fixed.
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (DiskTypes.Fixed);
            }
        }

        //QuadFormat management ...
        public static string ToSdkString(this QuadFormats value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static QuadFormats ToSdkQuadFormat(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (QuadFormats.Format16_9);
            }

            //Cast enum as TEnum list ...
            IEnumerable<QuadFormats> list = Enum.GetValues(typeof(QuadFormats)).Cast<QuadFormats>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                //Force default to 16/9 ...
                return (QuadFormats.Format16_9);
            }
        }

        //Interval management ...
        public static string ToSdkStringInterval(this TimeSpan value)
        {
            Int64 ticksPerDay = new TimeSpan(1, 0, 0, 0).Ticks;
            if (value.Ticks >= ticksPerDay)
            {
                // Whole days are folded into the hour field, so the text never has a day part. For
                // example, 1 day 2 h 3 min 4.005 s gives 26 hours and "26:03:04.005". At 100 hours
                // or more the hour field grows past two digits.
                Int32 hours = (value.Days * 24) + value.Hours;
                return (string.Format(CultureInfo.InvariantCulture,
                                      "{0:00}:{1:00}:{2:00}.{3:000}",
                                      hours,
                                      value.Minutes,
                                      value.Seconds,
                                      value.Milliseconds));
            }

            // Under one day the custom format is used directly; 2 min 3.5 s gives "00:02:03.500".
            return (value.ToString("hh\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture));

        }

        public static string ToSdkString(this TimeSpan value)
        {
            // Days come first as a field of at least two digits; 1 day 2 h gives
            // "01.02:00:00.000", which TimeSpan.TryParse reads back.
            return (value.ToString("dd\\.hh\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture));
        }

        public static TimeSpan ToSdkTimeSpan(this string value)
        {
            //In case of default time ...
            if (string.IsNullOrWhiteSpace(value))
            {
                return (TimeSpan.Zero);
            }

            TimeSpan timeSpan = TimeSpan.Zero;
            // The standard invariant parse accepts the ToSdkString form and intervals under a day.
            // It fails on an hour field of 24 or more, which is how ToSdkStringInterval text for a
            // day or longer reaches the branch below.
            if (!TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out timeSpan))
            {
                //Try special format as...:
                // -hh:mm:ss.fff where hh > 24 days >= 1
                string[] limitDaysSplit = value.Split('.');
                // Only an hour:minute:second part of eight characters or more qualifies, meaning
                // hours of two digits or more. For example, "26:03:04.005" splits into "26:03:04"
                // and "005", and "120:00:00.000" into "120:00:00" and "000".
                if ((limitDaysSplit.Length == 2) &&
                    (limitDaysSplit[0].Length >= "24:00:00".Length))
                {
                    string[] separators = { ":" };
                    string[] timestamps = limitDaysSplit[0].Split(separators[0].ToCharArray());

                    Int32 hh = 0;
                    Int32 mm = 0;
                    Int32 ss = 0;
                    Int32 fff = 0;

                    if ((timestamps.Length == 3) &&
                        int.TryParse(timestamps[0], out hh) &&
                        int.TryParse(timestamps[1], out mm) &&
                        int.TryParse(timestamps[2], out ss) &&
                        int.TryParse(limitDaysSplit[1], out fff))
                    {
                        // The fraction is read as a whole number of milliseconds, so ".005" is 5
                        // ms, and "26:03:04.005" becomes 1 day 02:03:04.005. Text that fails both
                        // paths returns TimeSpan.Zero.
                        return (new TimeSpan(0, hh, mm, ss, fff));
                    }
                }

            }

            return (timeSpan);
        }

        // A name added for an existing member shares its value, and ToString may give either name;
        // the text written is the name declared first, the existing member's.
        internal static string FirstName<TEnum>(TEnum value) where TEnum : struct
        {
            var field = typeof(TEnum).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                                     .FirstOrDefault(f => value.Equals(f.GetValue(null)));
            return (field != null ? field.Name : value.ToString());
        }

        //DayNames management ...
        public static string ToSdkString(this DayNames value)
        {
            return (FirstName(value).ToLowerInvariant());
        }

        public static DayNames ToSdkDayName(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (DayNames.Everyday);
            }

            //Cast enum as TEnum list ...
            IEnumerable<DayNames> list = Enum.GetValues(typeof(DayNames)).Cast<DayNames>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (DayNames.Everyday);
            }
        }

        //Category management ...
        public static string ToSdkAlarmsCategoriesRepositoryCategoryTypeString(this AlarmsCategoriesRepositoryCategoryType value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static AlarmsCategoriesRepositoryCategoryType ToSdkAlarmsCategoriesRepositoryCategoryTypeName(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (AlarmsCategoriesRepositoryCategoryType.System);
            }

            //Cast enum as TEnum list ...
            IEnumerable<AlarmsCategoriesRepositoryCategoryType> list = Enum.GetValues(typeof(AlarmsCategoriesRepositoryCategoryType)).Cast<AlarmsCategoriesRepositoryCategoryType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkAlarmsCategoriesRepositoryCategoryTypeString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (AlarmsCategoriesRepositoryCategoryType.System);
            }
        }

        //Ptz action type ...
        public static string ToSdkPtzActionTypeString(this PtzActionType value)
        {
            return (EnumExtensions.ToString<PtzActionType>(value));
        }

        public static PtzActionType ToSdkPtzActionTypeName(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (PtzActionType.Preset);
            }

            PtzActionType result = PtzActionType.Preset;
            // EnumExtensions.TryParse accepts case-sensitive member names, numeric strings or
            // exact Description texts. The value it writes to result is what is returned.
            EnumExtensions.TryParse<PtzActionType>(value, out result);

            return (result);
        }

        //Event mode type ...
        public static string ToSdkEventModeTypeString(this EventModeType value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static EventModeType ToSdkEventModeTypeName(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (EventModeType.Post);
            }

            //Cast enum as TEnum list ...
            IEnumerable<EventModeType> list = Enum.GetValues(typeof(EventModeType)).Cast<EventModeType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkEventModeTypeString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (EventModeType.Post);
            }
        }

        //Entity reference category ...
        public static string ToSdkString(this EntityReferenceCategories value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static EntityReferenceCategories ToSdkEntityReferenceCategory(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (EntityReferenceCategories.None);
            }

            //Cast enum as TEnum list ...
            IEnumerable<EntityReferenceCategories> list = Enum.GetValues(typeof(EntityReferenceCategories)).Cast<EntityReferenceCategories>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (EntityReferenceCategories.None);
            }
        }

        //Status management ...
        public static string ToSdkString(this StatusType value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static StatusType ToSdkStatusType(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (StatusType.None);
            }

            //Cast enum as TEnum list ...
            IEnumerable<StatusType> list = Enum.GetValues(typeof(StatusType)).Cast<StatusType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (StatusType.None);
            }
        }

        public static string ToSdkString(this StatusLevel value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static StatusLevel ToSdkStatusLevel(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (StatusLevel.Basic);
            }

            //Cast enum as TEnum list ...
            IEnumerable<StatusLevel> list = Enum.GetValues(typeof(StatusLevel)).Cast<StatusLevel>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (StatusLevel.Basic);
            }
        }

        //Trigger type ...
        public static string ToSdkString(this TriggerType value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        public static TriggerType ToSdkTriggerType(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (TriggerType.Continuous);
            }

            //Cast enum as TEnum list ...
            IEnumerable<TriggerType> list = Enum.GetValues(typeof(TriggerType)).Cast<TriggerType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (TriggerType.Continuous);
            }
        }

        //Double management ...
        public static string ToSdkString(this System.Double value)
        {
            // Convert.ToInt16 rounds to the nearest integer with ties to even, so 2.5 gives "2"
            // and 3.5 gives "4". Values outside the Int16 range throw OverflowException.
            return (System.Convert.ToInt16(value).ToString());
        }

        //ImageFileFormat management ...
        public static ImageFileFormats ToSdkImageFileFormat(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (ImageFileFormats.Unknown);
            }

            //Cast enum as TEnum list ...
            IEnumerable<ImageFileFormats> list = Enum.GetValues(typeof(ImageFileFormats)).Cast<ImageFileFormats>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (ImageFileFormats.Unknown);
            }
        }

        public static string ToSdkString(this ImageFileFormats value)
        {
            return (FirstName(value).ToLowerInvariant());
        }

        //CIASConnectionType management ...
        public static CIASConnectionType ToSdkCIASConnectionType(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (CIASConnectionType.client);
            }

            //Cast enum as TEnum list ...
            IEnumerable<CIASConnectionType> list = Enum.GetValues(typeof(CIASConnectionType)).Cast<CIASConnectionType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (CIASConnectionType.client);
            }
        }

        public static string ToSdkString(this CIASConnectionType value)
        {
            return (value.ToString().ToLowerInvariant());
        }

        //CIASSensorType management ...
        public static CIASSensorType ToSdkCIASSensorType(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (CIASSensorType.unknown);
            }

            //Cast enum as TEnum list ...
            IEnumerable<CIASSensorType> list = Enum.GetValues(typeof(CIASSensorType)).Cast<CIASSensorType>();

            //Try check for sdk string or enum value ...
            try
            {
                return (list.First(v => value.Equals(v.ToSdkString(), StringComparison.InvariantCultureIgnoreCase)));
            }
            catch (Exception)
            {
                return (CIASSensorType.unknown);
            }
        }

        public static string ToSdkString(this CIASSensorType value)
        {
            return (FirstName(value).ToLowerInvariant());
        }

        //Color management ...
        public static string ToSdkString(this Color value)
        {
            // Alpha is dropped and each channel becomes two upper-case hex digits; R 255, G 128, B
            // 0 gives "#FF8000".
            return $"#{value.R.ToString("X2")}{value.G.ToString("X2")}" +
                   $"{value.B.ToString("X2")}";
        }

        public static Color ToSdkColor(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (Colors.Black);
            }
            // The first character, normally '#', is skipped and the rest is read as hex into an
            // Int32; non-hex text throws FormatException. On a little-endian machine BitConverter
            // puts the lowest byte first, so "#FF8000" gives bytes 00, 80, FF, 00.
            byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(value.Substring(1), 16));

            // Bytes 2, 1 and 0 are red, green and blue, so the example yields R 255, G 128, B 0.
            // Color.FromRgb sets full opacity, and bytes[3] is ignored.
            return (Color.FromRgb(bytes[2], bytes[1], bytes[0]));
        }

        #region LicenseProvider management ...

        public static string ToSdkString(this LicenseProviders value)
        {
            // As with PTZ action types, Description texts are used where present.
            return (EnumExtensions.ToString<LicenseProviders>(value));
        }

        public static LicenseProviders ToSdkLicenseProvider(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return (LicenseProviders.Reprise);
            }

            LicenseProviders result = LicenseProviders.Reprise;
            EnumExtensions.TryParse<LicenseProviders>(value, out result);

            return (result);
        }

        #endregion
    }
}
