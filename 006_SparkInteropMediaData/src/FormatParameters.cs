using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Spark.Utils;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Common base for the settings of an output format (container). A string dictionary holds the
    /// format-specific values that derived classes read and write through two protected helpers.
    /// Equality and hashing cover the typed properties only.
    /// </summary>
    [Serializable]
    public abstract class FormatParameters
    {
        /// <summary>
        /// The default value for <see cref="FormatQueueSize"/>.
        /// </summary>
        public static readonly ushort DEFAULT_FORMAT_QUEUE_SIZE = 100;

        /// <summary>
        /// The default value for <see cref="MinFreeBytesToLeaveOnDisk"/>.
        /// </summary>
        public static readonly ulong DEFAULT_MIN_FREE_BYTES_TO_LEAVE_ON_DISK = 0;

        protected FormatParameters(FormatsType formatType)
        {
            FormatType = formatType;
            Filename = string.Empty;
            MinFreeBytesToLeaveOnDisk = DEFAULT_MIN_FREE_BYTES_TO_LEAVE_ON_DISK;
            FormatQueueSize = DEFAULT_FORMAT_QUEUE_SIZE;
            SpecificFormatParameters = new Dictionary<String, String>();
        }

        /// <summary>
        /// Gets the <see cref="FormatsType"/> written by the format.
        /// </summary>
        [XmlIgnore]
        public FormatsType FormatType { get; protected set; }

        /// <summary>
        /// Gets and sets the output file (or folder) name.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Gets and sets the bytes the format leaves free on the output disk.
        /// </summary>
        public ulong MinFreeBytesToLeaveOnDisk { get; set; }

        /// <summary>
        /// Gets and sets the size of the queue in front of the format writer.
        /// </summary>
        public ushort FormatQueueSize { get; set; }

        /// <summary>
        /// Gets a list of the video codecs supported by the media format.
        /// </summary>
        [XmlIgnore]
        public abstract IEnumerable<VideoCodecIds> SupportedVideoEncoderCodecIds { get; }

        /// <summary>
        /// Gets and sets the format-specific values, by name.
        /// </summary>
        [XmlIgnore]
        public Dictionary<String, String> SpecificFormatParameters { get; set; }

        /// <summary>
        /// Gets a format-specific value, or the default value when it is missing.
        /// </summary>
        protected T GetSpecificParameter<T>(String parameterName, T defaultValue)
        {
            if (SpecificFormatParameters.ContainsKey(parameterName))
            {
                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), SpecificFormatParameters[parameterName]);

                return (T)Convert.ChangeType(SpecificFormatParameters[parameterName], typeof(T));
            }

            return defaultValue;
        }

        /// <summary>
        /// Sets a format-specific value.
        /// </summary>
        protected void SetSpecificParameter<T>(String parameterName, T value)
        {
            String valueAsString = Convert.ToString(value);

            if (SpecificFormatParameters.ContainsKey(parameterName))
                SpecificFormatParameters[parameterName] = valueAsString;
            else
                SpecificFormatParameters.Add(parameterName, valueAsString);
        }

        public static bool operator ==(FormatParameters a, FormatParameters b)
        {
            if (ReferenceEquals(a, b))
                return true;

            if (a is null || b is null)
                return false;

            return
                   a.FormatType == b.FormatType
                && a.Filename == b.Filename
                && a.MinFreeBytesToLeaveOnDisk == b.MinFreeBytesToLeaveOnDisk
                && a.FormatQueueSize == b.FormatQueueSize;
        }

        public static bool operator !=(FormatParameters a, FormatParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is null || GetType() != obj.GetType())
                return false;

            return this == (obj as FormatParameters);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(FormatType, Filename, MinFreeBytesToLeaveOnDisk, FormatQueueSize);
        }
    }
}
