/*
 * Configures output as a numbered sequence of binary image files by narrowing the inherited single
 * image file settings. Every pattern written through the property ends in the fixed extension
 * taken from the default pattern, and the constructor forces the folder file limit off zero. The
 * constructor routes the default pattern through the overriding setter, and equality and hashing
 * defer wholly to the base class, since no values of its own are stored.
 */
using System;
using System.Linq;
using Spark.Utils;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// SparkBinaryImageFilesSequence (.spkf sequence) format parameters class
    /// </summary>
    [Serializable]
    public class SparkBinaryImageFilesSequenceFormatParameters : SparkSingleImageFilesFormatParameters
    {
        #region Public static fields
        /// <summary>
        /// Default binary image filename pattern
        /// </summary>
        public static readonly string DEFAULT_BINARY_IMAGE_FILENAME_PATTERN = "%010u.spkf";

        /// <summary>
        /// Image file name pattern extension
        /// </summary>
        public static readonly string BINARY_IMAGE_FILENAME_PATTERN_EXTENSION = System.IO.Path.GetExtension(DEFAULT_BINARY_IMAGE_FILENAME_PATTERN);
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Default ctor
        /// </summary>
        public SparkBinaryImageFilesSequenceFormatParameters() : base(FormatsType.SparkBinaryImageFilesSequence)
        {
            // Setting default single image filename pattern
            SingleImageFilenamePattern = DEFAULT_BINARY_IMAGE_FILENAME_PATTERN;

            // If MaxNumberOfFilesPerFolder is 0, forcing the default value
            if (MaxNumberOfFilesPerFolder == 0)
            {
                // The base constructor already stores DEFAULT_MAX_FILES_PER_FOLDER, so this
                // branch runs only for a limit of 0.
                MaxNumberOfFilesPerFolder = DEFAULT_MAX_FILES_PER_FOLDER;
            }
        }

        #endregion

        #region Public methods - properties

        /// <summary>
        /// Getter/Setter for the single image filename parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to string</exception>
        public override string SingleImageFilenamePattern
        {
            get
            {
                // Reads from the inherited pattern key, so the base class and this override see
                // one stored value; the default handed over is this class's own %010u.spkf
                // pattern.
                return GetSpecificParameter<string>(FORMAT_PARAM_SINGLE_IMAGE_FILENAME_PATTERN, DEFAULT_BINARY_IMAGE_FILENAME_PATTERN);
            }
            set
            {
                // Coming from UI combo box, the extension may be missing even user entered one, we have to force it
                if (System.IO.Path.HasExtension(value))
                {
                    // The extension constant is .spkf, taken by Path.GetExtension from the default
                    // pattern, and the string comparison is case-sensitive, so img.png and
                    // img.SPKF both become img.spkf through ChangeExtension while x.spkf stays as
                    // it is.
                    if (System.IO.Path.GetExtension(value) != BINARY_IMAGE_FILENAME_PATTERN_EXTENSION)
                    {
                        value = System.IO.Path.ChangeExtension(value, BINARY_IMAGE_FILENAME_PATTERN_EXTENSION);
                    }
                }
                else
                {
                    // A pattern without an extension, such as frame%05u, gets the extension
                    // appended, giving frame%05u.spkf.
                    value = value + BINARY_IMAGE_FILENAME_PATTERN_EXTENSION;
                }

                // Only the normalised pattern reaches the store, which is why the constructor
                // assigns its default through this property.
                SetSpecificParameter(FORMAT_PARAM_SINGLE_IMAGE_FILENAME_PATTERN, value);
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// == operator
        /// </summary>
        /// <param name="a">Left operand</param>
        /// <param name="b">Right operand</param>
        /// <returns>true if both are equal, false otherwise</returns>
        public static bool operator ==(SparkBinaryImageFilesSequenceFormatParameters a, SparkBinaryImageFilesSequenceFormatParameters b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            SparkSingleImageFilesFormatParameters c = (SparkSingleImageFilesFormatParameters)a;
            SparkSingleImageFilesFormatParameters d = (SparkSingleImageFilesFormatParameters)b;

            if ((c == null)
                    || (d == null))
            {
                return false;
            }

            // The comparison is left entirely to the single image base operator, since this class
            // adds no stored settings of its own.
            return (c == d);
        }

        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="a">Left operand</param>
        /// <param name="b">Right operand</param>
        /// <returns>true if both are not equal, false otherwise</returns>
        public static bool operator !=(SparkBinaryImageFilesSequenceFormatParameters a, SparkBinaryImageFilesSequenceFormatParameters b)
        {
            return !(a == b);
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj">To compare with</param>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            SparkBinaryImageFilesSequenceFormatParameters p = obj as SparkBinaryImageFilesSequenceFormatParameters;
            // Matching runtime types are checked first, so a base single image object never equals
            // a sequence object even though == compares only inherited values.
            return this == p;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Wraps only the base hash, matching the == operator, which compares nothing beyond
            // the inherited parameters.
            return HashCodeHelper.GetHashCode(base.GetHashCode());
        }

        #endregion
    }
}
