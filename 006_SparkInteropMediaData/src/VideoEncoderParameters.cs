/*
 * Common base for video encoder settings. Each derived encoder supplies its maximum encoder count
 * and the output pixel formats it supports. The constructor sets every property to its default
 * through the property setters, so the clamping rules already apply to the starting values. Queue
 * size and encoder count are clamped silently and never throw. A string dictionary holds extra
 * encoder-specific values, and two protected helpers convert those values to and from typed
 * values. Equality and hashing cover the typed properties only. The dictionary does not take part
 * in either.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Spark.Utils;
using Spark.Utils.Extensions;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// This class is the abstract implementation of encoder parameters base class.
    /// </summary>
    [Serializable]
    public abstract class VideoEncoderParameters
    {
        /// <summary>
        /// Gets the min value for <see cref="VideoEncodersNumber"/>.
        /// </summary>
        public static readonly byte MIN_VIDEO_ENCODERS_NUMBER = 1;

        /// <summary>
        /// Gets the max value for <see cref="VideoEncodersNumber"/>, defined by the derived class.
        /// </summary>
        [XmlIgnore]
        public abstract byte MaxVideoEncodersNumber { get; }

        /// <summary>
        /// The default value for <see cref="VideoEncodersNumber"/>.
        /// </summary>
        public static readonly byte DEFAULT_VIDEO_ENCODERS_NUMBER = 1;

        /// <summary>
        /// Gets the min value for <see cref="VideoEncoderQueueSize"/>.
        /// </summary>
        public static readonly ushort MIN_VIDEO_ENCODERS_QUEUE_SIZE = 1;

        /// <summary>
        /// Gets the max value for <see cref="VideoEncoderQueueSize"/>.
        /// </summary>
        public static readonly ushort MAX_VIDEO_ENCODERS_QUEUE_SIZE = 100;

        /// <summary>
        /// The default value for <see cref="VideoEncoderQueueSize"/>.
        /// </summary>
        public static readonly ushort DEFAULT_VIDEO_ENCODERS_QUEUE_SIZE = 10;

        // Members for setter/getter
        private ushort videoEncoderQueueSize;
        /// <summary>
        /// Backing fields exist only for the two clamped properties. The other properties are
        /// auto-properties with no checks.
        /// </summary>
        private byte videoEncodersNumber;

        /// <summary>
        /// Gets a list of the pixel formats supported by the encoder "as output format".
        /// </summary>
        public abstract IEnumerable<PixelFormats> SupportedVideoEncoderOutputPixelFormats { get; }

        /// <summary>
        /// Initializes a new instance of a <see cref="VideoEncoderParameters"/>.
        /// The following properties are initialized with their default setting:
        /// <list type="table">
        /// <listheader>
        ///     <description>Properties</description>
        ///     <description>Default value</description>
        /// </listheader>
        /// <item>
        ///     <description><see cref="OutputFps"/></description>
        ///     <description>0</description>
        /// </item>
        /// <item>
        ///     <description><see cref="OutputPixelFormat"/></description>
        ///     <description>PixelFormats.None</description>
        /// </item>
        /// <item>
        ///     <description><see cref="OutputWidth"/></description>
        ///     <description>0</description>
        /// </item>
        /// <item>
        ///     <description><see cref="OutputHeight"/></description>
        ///     <description>0</description>
        /// </item>
        /// <item>
        ///     <description><see cref="VideoEncoderQueueSize"/></description>
        ///     <description><see cref="DEFAULT_VIDEO_ENCODERS_QUEUE_SIZE"/></description>
        /// </item>
        /// <item>
        ///     <description><see cref="VideoEncodersNumber"/></description>
        ///     <description><see cref="DEFAULT_VIDEO_ENCODERS_NUMBER"/></description>
        /// </item>
        /// </list>
        /// </summary>
        public VideoEncoderParameters(VideoCodecIds codecId)
        {
            // The initial library is FFmpeg. Derived classes can reassign it, because the setter
            // is public.
            EncodingLibrary = CodecsLibrary.FFmpeg;
            CodecId = codecId;
            OutputFps = 0.0f;
            OutputPixelFormat = PixelFormats.None;
            OutputWidth = 0;
            OutputHeight = 0;
            // The default of 10 lies inside the range 1 to 100, so the clamp keeps it unchanged.
            VideoEncoderQueueSize = DEFAULT_VIDEO_ENCODERS_QUEUE_SIZE;
            // This setter calls the abstract MaxVideoEncodersNumber while the derived constructor
            // body has not run yet. That override must not depend on state the derived constructor
            // sets, or the default of 1 may be clamped against a wrong maximum.
            VideoEncodersNumber = DEFAULT_VIDEO_ENCODERS_NUMBER;
            // GetSpecificParameter and SetSpecificParameter both assume this dictionary is not
            // null.
            SpecificEncoderParameters = new Dictionary<String, String>();
        }

        /// <summary>
        /// Gets and sets a <see cref="Spark.Interop.MediaData.CodecsLibrary"/> used by the video encoder.
        /// </summary>
        public CodecsLibrary EncodingLibrary { get; set; }

        /// <summary>
        /// Gets and sets a <see cref="Spark.Interop.MediaData.VideoCodecIds"/> used by the video encoder.
        /// </summary>
        [XmlIgnore]
        public VideoCodecIds CodecId { get; protected set; }

        /// <summary>
        /// Gets and sets the desired output fps rate.
        /// </summary>
        public double OutputFps { get; set; }

        /// <summary>
        /// Gets and sets a <see cref="Spark.Interop.MediaData.PixelFormats"/> representing the pixel format for the output image.
        /// Set this to PixelFormats.None if you do not want to use the format parameter
        /// </summary>
        public PixelFormats OutputPixelFormat { get; set; }

        /// <summary>
        /// Gets and sets the width of the output image.
        /// Set to 0 to use the input width.
        /// If you set either width or height to a non-zero value, you must set both.
        /// </summary>
        public uint OutputWidth { get; set; }

        /// <summary>
        /// Gets and sets the height of the output image.
        /// Set to 0 to use the input height.
        /// If you set either width or height to a non-zero value, you must set both.
        /// </summary>
        public uint OutputHeight { get; set; }

        /// <summary>
        /// Gets and sets the size of the video encoder queue.
        /// <para>Set at least to the minimum value.</para>
        /// <para>Set at most to the maximum value.</para>
        /// </summary>
        public ushort VideoEncoderQueueSize
        {
            get { return videoEncoderQueueSize; }
            // Out-of-range values are clamped, not rejected. Setting 0 stores 1, 250 stores 100,
            // and 20 is stored as given. The type is ushort, so negative values cannot occur.
            set
            {
                // Use a clamp to keep value between min and max.
                if (value < MIN_VIDEO_ENCODERS_QUEUE_SIZE)
                {
                    videoEncoderQueueSize = MIN_VIDEO_ENCODERS_QUEUE_SIZE;
                    return;
                }

                if (value > MAX_VIDEO_ENCODERS_QUEUE_SIZE)
                {
                    videoEncoderQueueSize = MAX_VIDEO_ENCODERS_QUEUE_SIZE;
                    return;
                }

                videoEncoderQueueSize = value;
            }
        }

        /// <summary>
        /// Gets and sets the number of concurrent encoders used to encode the video.
        /// <para>Set at least to the minimum value.</para>
        /// <para>Set at most to the maximum value.</para>
        /// </summary>
        public byte VideoEncodersNumber
        {
            get { return videoEncodersNumber; }
            // Clamped to the range 1 to MaxVideoEncodersNumber. With a maximum of 4, setting 0
            // stores 1 and setting 8 stores 4. The maximum is read only when a value is set, so a
            // stored value is not checked again later.
            set
            {
                // Use a clamp to keep value between min and max.
                if (value < MIN_VIDEO_ENCODERS_NUMBER)
                {
                    videoEncodersNumber = MIN_VIDEO_ENCODERS_NUMBER;
                    return;
                }

                // MaxVideoEncodersNumber is abstract, so the upper bound comes from the concrete
                // encoder type.
                if (value > MaxVideoEncodersNumber)
                {
                    videoEncodersNumber = MaxVideoEncodersNumber;
                    return;
                }

                videoEncodersNumber = value;
            }
        }

        /// <summary>
        /// Gets and sets a list of specific paramters used to configure the encoder. This parameters depend on implementation of the derived class.
        /// </summary>
        [XmlIgnore]
        public Dictionary<String, String> SpecificEncoderParameters { get; set; }

        /// <summary>
        /// Gets the value of a specific parameters contained inside the SpecificEncoderParameters dictionar, if this parameter is missing, returns the default value.
        /// </summary>
        /// <param name="parameterName">The parameter name to retrieve</param>
        /// <param name="defaultValue">The default value to use if the parameter does not exist.</param>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <returns>The parameter value, or the default value.</returns>
        protected T GetSpecificParameter<T>(String parameterName, T defaultValue)
        {
            // A missing key returns defaultValue and leaves the dictionary unchanged.
            if (SpecificEncoderParameters.ContainsKey(parameterName))
            {
                // Enums are parsed by name, which matches the text that Convert.ToString writes in
                // SetSpecificParameter. Enum.Parse also accepts numeric text.
                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), SpecificEncoderParameters[parameterName]);

                // Convert.ChangeType parses with the current culture. Text that does not fit T
                // throws FormatException or InvalidCastException.
                return (T)Convert.ChangeType(SpecificEncoderParameters[parameterName], typeof(T));
            }

            return defaultValue;
        }

        /// <summary>
        /// Sets a specific value in the list of specific encoder parameters.
        /// </summary>
        /// <param name="parameterName">Name of the parameter to set</param>
        /// <param name="value">Value of the paramer to set</param>
        /// <typeparam name="T">Type of the value to set</typeparam>
        protected void SetSpecificParameter<T>(String parameterName, T value)
        {
            // Convert.ToString also uses the current culture. Values written and read under the
            // same culture therefore round-trip, for example 2.5 as a double.
            String valueAsString = Convert.ToString(value);

            // Writing an existing name replaces its value, so each name keeps exactly one entry.
            if (SpecificEncoderParameters.ContainsKey(parameterName))
                SpecificEncoderParameters[parameterName] = valueAsString;
            else
                SpecificEncoderParameters.Add(parameterName, valueAsString);

        }

        /// <summary>
        /// Determines if two instance of <see cref="Spark.Interop.MediaData.VideoEncoderParameters"/> have the same set of properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public static bool operator ==(VideoEncoderParameters a, VideoEncoderParameters b)
        {
            // Handle the case where both are null, like "SparkFormatParameters x = null;".
            if (ReferenceEquals(a, b))
                return true;

            // Handles the case where 'a' is null, but 'b' isn't.
            if (a is null || b is null)
                return false;

            // Compares every typed property, including OutputFps as an exact double.
            // SpecificEncoderParameters is not compared, and neither is the runtime type.
            return
                   a.EncodingLibrary == b.EncodingLibrary
                && a.CodecId == b.CodecId
                && a.OutputFps == b.OutputFps
                && a.OutputPixelFormat == b.OutputPixelFormat
                && a.OutputWidth == b.OutputWidth
                && a.OutputHeight == b.OutputHeight
                && a.VideoEncoderQueueSize == b.VideoEncoderQueueSize
                && a.VideoEncodersNumber == b.VideoEncodersNumber;
        }

        /// <summary>
        /// Determines if two instance of <see cref="Spark.Interop.MediaData.VideoEncoderParameters"/> have different properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are not identical, false otherwise.</returns>
        public static bool operator !=(VideoEncoderParameters a, VideoEncoderParameters b)
        {
            // The exact negation of ==.
            return !(a == b);
        }

        /// <summary>
        /// Determines if an instance of <see cref="Spark.Interop.MediaData.VideoEncoderParameters"/> have the same set of properties than the current object to which we apply the "Equals" method.
        /// </summary>
        /// <param name="obj">The second set of parameters, compared to the current object.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Equals adds an exact runtime type check that == does not make. Two different derived
            // encoders with the same values are therefore == but not Equals.
            if (obj is null || GetType() != obj.GetType())
                return false;

            VideoEncoderParameters videoEncoderParameters = obj as VideoEncoderParameters;

            return this == videoEncoderParameters;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Combines the same eight properties that == compares, so objects that are equal under
            // == get the same hash code.
            return HashCodeHelper.GetHashCode(
                EncodingLibrary,
                CodecId,
                OutputFps,
                OutputPixelFormat,
                OutputWidth,
                OutputHeight,
                VideoEncoderQueueSize,
                VideoEncodersNumber);
        }
    }
}
