/*
 * Holds the settings of the rolling archive output as typed properties over the base class's keyed
 * parameter store. Each property reads and writes one string key through GetSpecificParameter and
 * SetSpecificParameter, so the typed view and the stored values stay in step. The constructors
 * seed the store with defaults, and the codec list tells callers which video encoders this format
 * accepts. Value equality compares the base parameters plus all five archive settings, and
 * GetHashCode is built from the same values.
 */
using System;
using System.Collections.Generic;
using Spark.Utils;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// SparkArchive (.spk) formats parameters class
    /// </summary>
    [Serializable]
    public class SparkArchiveFormatParameters : FormatParameters
    {
        #region Protected static fields

        /// <summary>
        /// "NUMBER_OF_FILES_PER_FOLDER" field
        /// </summary>
        protected static readonly string FORMAT_PARAM_NUMBER_OF_FILES_PER_FOLDER = "NUMBER_OF_FILES_PER_FOLDER";

        /// <summary>
        /// "PATH_DEPTH" field
        /// </summary>
        protected static readonly string FORMAT_PARAM_PATH_DEPTH = "PATH_DEPTH";

        /// <summary>
        /// "DATA_FILE_SIZE" field
        /// </summary>
        protected static readonly string FORMAT_PARAM_DATA_FILE_SIZE = "DATA_FILE_SIZE";

        /// <summary>
        /// "PREALLOCATED_SPACE" field
        /// </summary>
        protected static readonly string FORMAT_PARAM_PREALLOCATED_SPACE = "PREALLOCATED_SPACE";

        /// <summary>
        /// "DISABLE_ROLLING" field
        /// </summary>
        protected static readonly string FORMAT_PARAM_DISABLE_ROLLING = "DISABLE_ROLLING";

        #endregion

        #region Public static fields
        /// <summary>
        /// Default number of files per folder
        /// </summary>
        public static readonly uint DEFAULT_NUMBER_FILES_PER_FOLDER = 1024;

        /// <summary>
        /// Default depth of folder path
        /// </summary>
        public static readonly uint DEFAULT_PATH_DEPTH = 0;

        /// <summary>
        /// Default data file size
        /// </summary>
        public static readonly uint DEFAULT_DATA_FILE_SIZE = (32 * 1024 * 1024);

        /// <summary>
        /// Default flag for preallocated space
        /// </summary>
        public static readonly bool DEFAULT_PREALLOCATED_SPACE = false;

        /// <summary>
        /// Default flag for disable rolling
        /// </summary>
        public static readonly bool DEFAULT_DISABLE_ROLLING = false;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Default ctor
        /// </summary>
        public SparkArchiveFormatParameters() : this(FormatsType.SparkArchive)
        {
        }

        /// <summary>
        /// ctor allowing assigning the format type
        /// </summary>
        /// <param name="formatType">Factory format type</param>
        protected SparkArchiveFormatParameters(FormatsType formatType) : base(formatType)
        {
            // Setting default parameter values
            NumberOfFilesPerFolder = DEFAULT_NUMBER_FILES_PER_FOLDER;
            // The protected constructor lets a derived format reuse these archive settings under
            // its own format type, while the public one passes SparkArchive; writing the defaults
            // through the setters stores them under their keys from the start.
            PathDepth = DEFAULT_PATH_DEPTH;
            DataFileSize = DEFAULT_DATA_FILE_SIZE;
            PreallocateSpace = DEFAULT_PREALLOCATED_SPACE;
            DisableRolling = DEFAULT_DISABLE_ROLLING;
        }

        #endregion

        #region Public methods - properties

        /// <summary>
        /// Getter/Setter for the number of files per folder parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to uint</exception>
        public uint NumberOfFilesPerFolder
        {
            get
            {
                // Reads the value stored under the files-per-folder key as uint, with
                // DEFAULT_NUMBER_FILES_PER_FOLDER (1024) handed over alongside the key; a stored
                // value that cannot be cast gives the InvalidCastException documented above.
                return GetSpecificParameter<uint>(FORMAT_PARAM_NUMBER_OF_FILES_PER_FOLDER, DEFAULT_NUMBER_FILES_PER_FOLDER);
            }
            set
            {
                // Stores under the same key the getter reads, so a written value is what the next
                // read returns and what equality and hashing see.
                SetSpecificParameter(FORMAT_PARAM_NUMBER_OF_FILES_PER_FOLDER, value);
            }
        }

        /// <summary>
        /// Getter/Setter for the path depth parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to uint</exception>
        public uint PathDepth
        {
            get
            {
                // The getter and setter share FORMAT_PARAM_PATH_DEPTH, so changing the key in one
                // place but not the other would make reads miss writes; the default handed over is
                // 0.
                return GetSpecificParameter<uint>(FORMAT_PARAM_PATH_DEPTH, DEFAULT_PATH_DEPTH);
            }
            set
            {
                SetSpecificParameter(FORMAT_PARAM_PATH_DEPTH, value);
            }
        }

        /// <summary>
        /// Getter/Setter for the data file size parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to uint</exception>
        public uint DataFileSize
        {
            get
            {
                // The default handed over here is 32 × 1024 × 1024 = 33,554,432, which fits well
                // inside the uint range of about 4.29 billion.
                return GetSpecificParameter<uint>(FORMAT_PARAM_DATA_FILE_SIZE, DEFAULT_DATA_FILE_SIZE);
            }
            set
            {
                SetSpecificParameter(FORMAT_PARAM_DATA_FILE_SIZE, value);
            }
        }

        /// <summary>
        /// Getter/Setter for the preallocated space parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to bool</exception>
        public bool PreallocateSpace
        {
            get
            {
                // Reads the flag as bool, with DEFAULT_PREALLOCATED_SPACE (false) supplied with
                // the key; a stored value that cannot be cast to bool throws as documented.
                return GetSpecificParameter<bool>(FORMAT_PARAM_PREALLOCATED_SPACE, DEFAULT_PREALLOCATED_SPACE);
            }
            set
            {
                SetSpecificParameter(FORMAT_PARAM_PREALLOCATED_SPACE, value);
            }
        }

        /// <summary>
        /// Getter/Setter for the disable rolling parameter
        /// </summary>
        /// <exception cref="InvalidCastException">Throws an InvalidCastException if cannot cast value to bool</exception>
        public bool DisableRolling
        {
            get
            {
                // The default handed over is false, so a freshly constructed object reports
                // rolling as not disabled.
                return GetSpecificParameter<bool>(FORMAT_PARAM_DISABLE_ROLLING, DEFAULT_DISABLE_ROLLING);
            }
            set
            {
                SetSpecificParameter(FORMAT_PARAM_DISABLE_ROLLING, value);
            }
        }

        /// <summary>
        /// Get supported video encoder codec ids
        /// </summary>
        public override IEnumerable<VideoCodecIds> SupportedVideoEncoderCodecIds
        {
            get 
            {
                // A new array is built on every call, so a caller that casts the result and
                // changes it cannot alter what later calls return.
                return new VideoCodecIds[]
                {
                    VideoCodecIds.COPY,
                    VideoCodecIds.H264,
                    VideoCodecIds.H265,
                    VideoCodecIds.MJPG,
                    VideoCodecIds.MPEG4
                };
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
        public static bool operator ==(SparkArchiveFormatParameters a, SparkArchiveFormatParameters b)
        {
            // Reference equality first covers the same object and two nulls, and the casts to
            // object below keep the null checks from calling this operator again, which would
            // recurse without end.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Operators bind by static type, so the casts call the base class operator for the
            // shared parameters before the five archive settings are compared; && stops at the
            // first difference.
            return (((FormatParameters)a == (FormatParameters)b)
                        && (a.NumberOfFilesPerFolder == b.NumberOfFilesPerFolder)
                        && (a.PathDepth == b.PathDepth)
                        && (a.DataFileSize == b.DataFileSize)
                        && (a.PreallocateSpace == b.PreallocateSpace)
                        && (a.DisableRolling == b.DisableRolling));
        }

        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="a">Left operand</param>
        /// <param name="b">Right operand</param>
        /// <returns>true if both are not equal, false otherwise</returns>
        public static bool operator !=(SparkArchiveFormatParameters a, SparkArchiveFormatParameters b)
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
            // Requiring identical runtime types keeps an object of a derived class built through
            // the protected constructor from equalling a plain archive object, even when every
            // compared value matches.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            SparkArchiveFormatParameters p = obj as SparkArchiveFormatParameters;
            return this == p;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the base hash together with exactly the five values the == operator compares,
            // keeping the hash in step with equality as dictionaries and hash sets need.
            return HashCodeHelper.GetHashCode(base.GetHashCode(),
                                                NumberOfFilesPerFolder,
                                                PathDepth,
                                                DataFileSize,
                                                PreallocateSpace,
                                                DisableRolling);
        }

        #endregion
    }
}
