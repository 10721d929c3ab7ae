/*
 * Configures the numbered image file sequence format. It extends the single-image settings with an
 * index file separator character and a different default folder limit. Each setting is kept in the
 * inherited parameter store under a string key. It is read with GetSpecificParameter, which takes
 * a fallback value, and written with SetSpecificParameter. Equality and hashing build on the base
 * class: == first hands the inherited settings to the base operator, then compares the separator,
 * and Equals and GetHashCode follow the same split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Spark.Utils;
using Spark.Utils.Extensions;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Represents set of parameters passed to an instance of a <see cref="Spark.Interop.MediaData.SparkImageFilesSequenceMediaFormat"/>.
    /// </summary>
    [Serializable]
    public class SparkImageFilesSequenceFormatParameters : SparkSingleImageFilesFormatParameters
    {
        /// <summary>
        /// Initializes a new instance of a <see cref="SparkImageFilesSequenceFormatParameters"/>.
        /// </summary>
        public SparkImageFilesSequenceFormatParameters() : base(FormatsType.SparkImageFilesSequence)
        {
            // Setup the proper default values.
            IndexFileSeparatorChar = DEFAULT_INDEX_FILE_SEPARATOR_CHAR;

            // The base constructor has already stored DEFAULT_MAX_FILES_PER_FOLDER (1800), as the
            // single-image format does, so this check only replaces a limit of 0.
            if (MaxNumberOfFilesPerFolder == 0)
                MaxNumberOfFilesPerFolder = DEFAULT_MAX_FILES_PER_FOLDER;
        }

        /// <summary>
        /// Key for the separator in the inherited parameter store. It is private, so only this
        /// class reads or writes that entry.
        /// </summary>
        private static readonly string FORMAT_PARAM_INDEX_FILE_SEPARATOR_CHAR = "INDEX_FILE_SEPARATOR_CHAR";

        /// <summary>
        /// The list of supported index file separators.
        /// </summary>
        public static readonly List<char> SUPPORTED_INDEX_FILE_SEPARATORS_CHAR = new List<char> { ',', ';' };

        /// <summary>
        /// The default value for <see cref="IndexFileSeparatorChar"/> parameter.
        /// </summary>
        public static readonly char DEFAULT_INDEX_FILE_SEPARATOR_CHAR = SUPPORTED_INDEX_FILE_SEPARATORS_CHAR.FirstOrDefault();

        /// <summary>
        /// Gets and sets an index file separator character used for the SparkIndexSequence media format. 
        /// </summary>
        public char IndexFileSeparatorChar
        {
            // If nothing has been stored under the key, the first supported separator (',') is
            // returned.
            get { return GetSpecificParameter(FORMAT_PARAM_INDEX_FILE_SEPARATOR_CHAR, DEFAULT_INDEX_FILE_SEPARATOR_CHAR); }
            set
            {
                // Only ',' and ';' are accepted. Any other character, for example '|', throws
                // ArgumentException before anything is stored, so the previous separator stays in
                // place.
                if (!SUPPORTED_INDEX_FILE_SEPARATORS_CHAR.Contains(value))
                    throw new ArgumentException(String.Format("{0} is not a supported index file separator char.", value), "IndexFileSeparatorChar");

                SetSpecificParameter(FORMAT_PARAM_INDEX_FILE_SEPARATOR_CHAR, value);
            }
        }

        /// <summary>
        /// Determines if two instance of <see cref="SparkImageFilesSequenceFormatParameters"/> have the same set of properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public static bool operator ==(SparkImageFilesSequenceFormatParameters a, SparkImageFilesSequenceFormatParameters b)
        {
            // Handle the case where both are null, like "SparkFormatParameters x = null;".
            if (ReferenceEquals(a, b))
                return true;

            // Handles the case where "a" is null, but "b" isn't.
            if (a is null || b is null)
                return false;

            // The implicit upcast makes the == below bind to the base class operator. Comparing a
            // and b directly would call this operator again and recurse without end.
            SparkSingleImageFilesFormatParameters aCasted = a;
            SparkSingleImageFilesFormatParameters bCasted = b;

            if (aCasted == null || bCasted == null)
                return false;

            // Both objects must match on every inherited single-image setting and also on the
            // separator.
            return
                aCasted == bCasted &&
                a.IndexFileSeparatorChar == b.IndexFileSeparatorChar;
        }

        /// <summary>
        /// Determines if two instance of <see cref="SparkImageFilesSequenceFormatParameters"/> have different properties.
        /// </summary>
        /// <param name="a">The first set of parameters.</param>
        /// <param name="b">The second set of parameters.</param>
        /// <returns>true if parameters are not identical, false otherwise.</returns>
        public static bool operator !=(SparkImageFilesSequenceFormatParameters a, SparkImageFilesSequenceFormatParameters b)
        {
            // Defined as the exact negation of ==, so the two operators can never disagree.
            return !(a == b);
        }

        /// <summary>
        /// Determines if an instance of <see cref="SparkImageFilesSequenceFormatParameters"/> have the same set of properties than the current object to which we apply the "Equals" method.
        /// </summary>
        /// <param name="obj">The second set of parameters, compared to the current object.</param>
        /// <returns>true if parameters are identical, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // The runtime types must match exactly, so a plain
            // SparkSingleImageFilesFormatParameters with the same values is never equal to an
            // instance of this class.
            if (obj is null || GetType() != obj.GetType())
                return false;

            SparkImageFilesSequenceFormatParameters p = obj as SparkImageFilesSequenceFormatParameters;

            return this == p;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Adds the separator to the base hash, so objects that are equal under == also get the
            // same hash code.
            return HashCodeHelper.GetHashCode(
                base.GetHashCode(),
                IndexFileSeparatorChar
                );
        }
    }
}
