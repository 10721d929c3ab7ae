using Spark.Interop.MediaData.Exceptions;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Defines the supported format types.
    /// </summary>
    public enum FormatsType
    {
        /// <summary>
        /// Put together a binary sequence of video frames.
        /// </summary>
        SparkBinaryImageFilesSequence = 0,

        /// <summary>
        /// Put together a sequence of still image files (e.g. .JPG) named as the timestamps.
        /// </summary>
        SparkImageFilesSequence = 10,

        /// <summary>
        /// Save in a single still frame image file.
        /// </summary>
        SparkSingleImageFile = 20,

        /// <summary>
        /// Put together frames.
        /// </summary>
        Matroska = 30,

        /// <summary>
        /// Put together frames.
        /// </summary>
        Mp4 = 40,

        /// <summary>
        /// Put together frames.
        /// </summary>
        Avi = 50,

        /// <summary>
        /// Put together frames.
        /// </summary>
        Mov = 60,

        /// <summary>
        /// Put together video frames.
        /// </summary>
        SparkArchive = 70
    }
}
