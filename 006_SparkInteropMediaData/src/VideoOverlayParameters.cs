/*
 * Holds the options for a text overlay drawn on video: whether it is on, a camera name, its
 * alignment, a font file, a font cache path, a date and time format, a UTC offset, and two lists
 * of daylight saving offsets and change times. The parameterless constructor sets the overlay to
 * off with empty lists. The other constructor takes the caller's values but always uses the
 * default font and cache paths. Equality compares the scalar settings by value and the two lists
 * by reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spark.Utils.Extensions;
using Spark.Utils;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class VideoOverlayParameters
    {
        /// <summary>
        /// An absolute path to a font file, used by both constructors. Only the public FontName
        /// setter can replace it.
        /// </summary>
        private static readonly string DEFAULT_FONT = "C:\\Windows\\Fonts\\segoeui.ttf";
        /// <summary>
        /// Computed once, when the type is first initialized, from the Spark configuration
        /// directory. If GetSparkConfigurationDirectory throws at that point, the first use of this
        /// class fails with TypeInitializationException.
        /// </summary>
        private static readonly string DEFAULT_FONT_CACHE = Path.Combine(ConfigurationExtensions.GetSparkConfigurationDirectory(), "FontCache.bin");

        public VideoOverlayParameters()
        {
            // The overlay is off by default, so the remaining values take effect only after
            // TextOverlayEnabled is set.
            TextOverlayEnabled = false;
            CameraName = String.Empty;
            TextOverlayAlignment = ObjectAlignment.TopLeft;
            FontName = DEFAULT_FONT;
            FontCachePath = DEFAULT_FONT_CACHE;
            // A .NET custom format: day, month and four-digit year, then hours on a 24-hour clock,
            // minutes and seconds.
            DateTimeStringFormat = "dd/MM/yyyy HH:mm:ss";
            // Zero offset, which is the same as TimeSpan.Zero.
            UtcOffSet = new TimeSpan(0);
            // Empty lists, not null, so this instance can add entries straight away.
            DayLightSavingTimeOffSet = new List<TimeSpan>();
            DaylightSavingTimeChanges = new List<DateTime>();
        }

        /// <summary>
        /// The font and cache paths are not parameters and always take the defaults. The lists are
        /// kept as the caller passed them, null included, and are not copied, so later changes by
        /// the caller show up here.
        /// </summary>
        public VideoOverlayParameters(Boolean textOverlayEnabled, String cameraName, ObjectAlignment textOverlayAlignment, String dateTimeStringFormat, TimeSpan utcOffSet, List<TimeSpan> dayLightSavingTimeOffSet, List<DateTime> daylightSavingTimeChanges)
        {
            TextOverlayEnabled = textOverlayEnabled;
            CameraName = cameraName;
            TextOverlayAlignment = textOverlayAlignment;
            FontName = DEFAULT_FONT;
            FontCachePath = DEFAULT_FONT_CACHE;
            DateTimeStringFormat = dateTimeStringFormat;
            UtcOffSet = utcOffSet;
            DayLightSavingTimeOffSet = dayLightSavingTimeOffSet;
            DaylightSavingTimeChanges = daylightSavingTimeChanges;
        }

        public Boolean TextOverlayEnabled { get; set; }
        public String CameraName { get; set; }
        public ObjectAlignment TextOverlayAlignment { get; set; }
        public String FontName { get; set; }
        public String FontCachePath { get; set; }
        public String DateTimeStringFormat { get; set; }
        public TimeSpan UtcOffSet { get; set; }
        public List<TimeSpan> DayLightSavingTimeOffSet { get; set; }
        public List<DateTime> DaylightSavingTimeChanges { get; set; }

        /// <summary>
        /// Determines if two instance of <see cref="Spark.Interop.MediaData.VideoOverlayParameters"/> have the same set of properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public static bool operator ==(VideoOverlayParameters a, VideoOverlayParameters b)
        {
            // Handle the case where both are null, like "SparkFormatParameters x = null;".
            if (ReferenceEquals(a, b))
                return true;

            // Handles the case where 'a' is null, but 'b' isn't.
            if (a is null || b is null)
                return false;

            // The lists are compared by reference. Two instances whose separate lists hold the
            // same entries are not equal, but instances built from the same list objects are.
            return
                   a.TextOverlayEnabled == b.TextOverlayEnabled
                && a.CameraName == b.CameraName
                && a.TextOverlayAlignment == b.TextOverlayAlignment
                && a.FontName == b.FontName
                && a.FontCachePath == b.FontCachePath
                && a.DateTimeStringFormat == b.DateTimeStringFormat
                && a.UtcOffSet == b.UtcOffSet
                && ReferenceEquals(a.DayLightSavingTimeOffSet, b.DayLightSavingTimeOffSet)
                && ReferenceEquals(a.DaylightSavingTimeChanges, b.DaylightSavingTimeChanges);
        }

        /// <summary>
        /// Determines if two instance of <see cref="Spark.Interop.MediaData.VideoOverlayParameters"/> have different properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are not identical, false otherwise.</returns>
        public static bool operator !=(VideoOverlayParameters a, VideoOverlayParameters b)
        {
            // The exact negation of ==.
            return !(a == b);
        }

        /// <summary>
        /// Determines if an instance of <see cref="Spark.Interop.MediaData.VideoOverlayParameters"/> have the same set of properties than the current object to which we apply the "Equals" method.
        /// </summary>
        /// <param name="obj">The second set of parameters, compared to the current object.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type before the values are compared.
            if (obj is null || GetType() != obj.GetType())
                return false;

            VideoOverlayParameters videoOverlayParameters = obj as VideoOverlayParameters;

            return this == videoOverlayParameters;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Combines the same nine members that == compares, lists included.
            return HashCodeHelper.GetHashCode(
                TextOverlayEnabled,
                CameraName,
                TextOverlayAlignment,
                FontName,
                FontCachePath,
                DateTimeStringFormat,
                UtcOffSet,
                DayLightSavingTimeOffSet,
                DaylightSavingTimeChanges);
        }
    }
}
