/*
 * Holds the settings for writing video as individual image files: whether to use the stream id as
 * the root folder, a per-folder file limit, and a file name pattern. Each property stores its
 * value in the parameter store of FormatParameters under a protected string key. Subclasses reuse
 * these keys and pass their own format type through the protected constructor. The only encoder
 * codec this format advertises is MJPG. Equality compares the FormatParameters state through its
 * operator and then the three local settings. Equals also requires the exact same runtime type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Spark.Utils;
using Spark.Utils.Extensions;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Represents set of parameters passed to an instance of a <see cref="Spark.Interop.MediaData.SparkSingleImageFilesFormat"/>.
    /// </summary>
    [Serializable]
    public class SparkSingleImageFilesFormatParameters : FormatParameters
    {
        /// <summary>
        /// Initializes a new instance of a <see cref="SparkSingleImageFilesFormatParameters"/>.
        /// </summary>
        public SparkSingleImageFilesFormatParameters() : this(FormatsType.SparkSingleImageFile)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="SparkSingleImageFilesFormatParameters"/>.
        /// </summary>
        protected SparkSingleImageFilesFormatParameters(FormatsType formatType) : base(formatType)
        {
            // Setup the proper default values.
            UseStreamIdAsRootFolder = false;
            // Use the declared per-folder file limit. A derived class can replace this
            // default once this constructor has returned.
            MaxNumberOfFilesPerFolder = DEFAULT_MAX_FILES_PER_FOLDER;
            // Goes through the virtual property setter, so an override of
            // SingleImageFilenamePattern in a derived class is the one that runs here.
            SingleImageFilenamePattern = DEFAULT_IMAGE_FILENAME_PATTERN;
        }

        /// <summary>
        /// The default value for <see cref="SingleImageFilenamePattern"/>.
        /// </summary>
        public static readonly string DEFAULT_IMAGE_FILENAME_PATTERN = "%010u.jpg";

        /// <summary>
        /// Keys under which the settings are stored in the parameter store. They are protected so
        /// subclasses can reach the same entries.
        /// </summary>
        protected static readonly string FORMAT_PARAM_USE_STREAM_ID_AS_ROOT_FOLDER = "USE_STREAM_ID_AS_ROOT_FOLDER";
        protected static readonly string FORMAT_PARAM_MAX_NUMBER_OF_FILES_PER_FOLDER = "MAX_NUMBER_OF_FILES_PER_FOLDER";
        protected static readonly string FORMAT_PARAM_SINGLE_IMAGE_FILENAME_PATTERN = "SINGLE_IMAGE_FILENAME_PATTERN";

        /// <summary>
        /// The default value for <see cref="MaxNumberOfFilesPerFolder"/> parameter.
        /// </summary>
        public static readonly uint DEFAULT_MAX_FILES_PER_FOLDER = 1800;

        /// <summary>
        /// Gets and sets a boolean to know if we use the streamId as root folder in case we have multiple streams mapped to the same folder.
        /// This can be useful in duplicate context, when we have multiple stream with same StreamId.
        /// </summary>
        public bool UseStreamIdAsRootFolder
        {
            // Returns false until a value has been stored. The constructor stores one explicitly.
            get { return GetSpecificParameter(FORMAT_PARAM_USE_STREAM_ID_AS_ROOT_FOLDER, false); }
            set { SetSpecificParameter(FORMAT_PARAM_USE_STREAM_ID_AS_ROOT_FOLDER, value); }
        }

        /// <summary>
        /// Gets and sets the maximum number of sample files contained in the folder.
        /// A value of 0 means there is no constraint on the number of files per folder.
        /// </summary>
        public uint MaxNumberOfFilesPerFolder
        {
            // The 0u literal makes the generic type uint, so the stored text is converted back to
            // the property's own type and not to int.
            get { return GetSpecificParameter(FORMAT_PARAM_MAX_NUMBER_OF_FILES_PER_FOLDER, 0u); }
            set { SetSpecificParameter(FORMAT_PARAM_MAX_NUMBER_OF_FILES_PER_FOLDER, value); }
        }

        /// <summary>
        /// Gets and sets the filename pattern for image files names.
        /// </summary>
        public virtual string SingleImageFilenamePattern
        {
            // Falls back to DEFAULT_IMAGE_FILENAME_PATTERN when no pattern has been stored. It is
            // virtual, so a subclass may change how the pattern is read or validated.
            get { return GetSpecificParameter(FORMAT_PARAM_SINGLE_IMAGE_FILENAME_PATTERN, DEFAULT_IMAGE_FILENAME_PATTERN); }
            set { SetSpecificParameter(FORMAT_PARAM_SINGLE_IMAGE_FILENAME_PATTERN, value); }
        }

        /// <summary>
        /// Gets a list of the video codecs supported by the media format.
        /// </summary>
        public override IEnumerable<VideoCodecIds> SupportedVideoEncoderCodecIds { get { return new[] { VideoCodecIds.MJPG }; } }

        /// <summary>
        /// Determines if two instance of <see cref="SparkSingleImageFilesFormatParameters"/> have the same set of properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public static bool operator ==(SparkSingleImageFilesFormatParameters a, SparkSingleImageFilesFormatParameters b)
        {
            // Handle the case where both are null, like "SparkFormatParameters x = null;".
            if (ReferenceEquals(a, b))
                return true;

            // Handles the case where "a" is null, but "b" isn't.
            if (a is null || b is null)
                return false;

            // Upcasting to FormatParameters makes the == below call the base class operator.
            // Comparing a and b directly would call this method again and recurse without end.
            FormatParameters aCasted = a as FormatParameters;
            FormatParameters bCasted = b as FormatParameters;

            if (aCasted == null || bCasted == null)
                return false;

            // The FormatParameters state is checked first, then each local setting. The pattern is
            // compared as a string value, which is case-sensitive and ordinal.
            return
                aCasted == bCasted &&
                a.UseStreamIdAsRootFolder == b.UseStreamIdAsRootFolder &&
                a.MaxNumberOfFilesPerFolder == b.MaxNumberOfFilesPerFolder &&
                a.SingleImageFilenamePattern == b.SingleImageFilenamePattern;
        }

        /// <summary>
        /// Determines if two instance of <see cref="SparkSingleImageFilesFormatParameters"/> have different properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are not identical, false otherwise.</returns>
        public static bool operator !=(SparkSingleImageFilesFormatParameters a, SparkSingleImageFilesFormatParameters b)
        {
            // The exact negation of ==, so both operators always agree.
            return !(a == b);
        }

        /// <summary>
        /// Determines if an instance of <see cref="SparkSingleImageFilesFormatParameters"/> have the same set of properties than the current object to which we apply the "Equals" method.
        /// </summary>
        /// <param name="obj">The second set of parameters, compared to the current object.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type. Without this, a derived instance could compare
            // equal to a base instance while ignoring the fields that only the derived class has.
            if (obj is null || GetType() != obj.GetType())
                return false;

            // The type check above has passed, so this cast never yields null.
            SparkSingleImageFilesFormatParameters p = obj as SparkSingleImageFilesFormatParameters;

            return this == p;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Adds the three local settings to the FormatParameters hash. These are the same
            // values that == compares.
            return HashCodeHelper.GetHashCode(
                base.GetHashCode(),
                UseStreamIdAsRootFolder,
                MaxNumberOfFilesPerFolder,
                SingleImageFilenamePattern
                );
        }
    }
}
