/*
 * Defines the video export choices and two extension methods that map them to and from
 * FormatsType. The two mappings do not undo each other. For example, AVI becomes AVIOne, which the
 * reverse switch does not list, so converting it back gives SparkFormat. Values that neither
 * switch lists fall back to the Spark archive side in both directions.
 */
using System.Linq;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The VideoExportFormatsType enumerator.
    /// </summary>
    public enum VideoExportFormatsType
    {
        /// <summary>
        /// Still Image Frames.
        /// </summary>
        StillFrames,

        /// <summary>
        /// Nativa Spark.
        /// </summary>
        SparkFormat,

        /// <summary>
        /// Standard (MP4, AVI) format.
        /// </summary>
        StandardFormat,

        AVI,

        H264,

        Images,

        MOV,

        MP4,
    }

    public static class VideoExportFormatsTypeUtils
    {
        #region Conversion from/to FormatType


        /// <summary>
        /// Converte un <see cref="VideoExportFormatsType"/> in un <see cref="FormatsType"/>.
        /// </summary>
        /// <param name="videoExportFormat">Il <see cref="VideoExportFormatsType"/> da convertire.</param>
        /// <returns>Il <see cref="FormatsType"/> convertito.</returns>
        public static FormatsType ConvertToFormatType(this VideoExportFormatsType videoExportFormat)
        {
            // H264, MP4 and StandardFormat all give the same value, because FormatsType.MP4 is an
            // alias of Mp4.
            switch (videoExportFormat)
            {
                case VideoExportFormatsType.SparkFormat: return FormatsType.SparkArchive;
                case VideoExportFormatsType.StillFrames: return FormatsType.SparkSingleImageFile;
                case VideoExportFormatsType.StandardFormat: return FormatsType.Mp4;
                case VideoExportFormatsType.AVI: return FormatsType.AVIOne;
                case VideoExportFormatsType.H264: return FormatsType.MP4;
                case VideoExportFormatsType.Images: return FormatsType.SparkSingleImageFiles;
                case VideoExportFormatsType.MOV: return FormatsType.QuicktimeMov;
                case VideoExportFormatsType.MP4: return FormatsType.MP4;
                // Any value outside the listed members, such as an integer cast to the enum,
                // yields SparkArchive.
                default: return FormatsType.SparkArchive;
            }
        }

        /// <summary>
        /// Converts a <see cref="FormatsType"/> into a <see cref="VideoExportFormatsType"/>.
        /// </summary>
        public static VideoExportFormatsType ConvertToVideoExportFormatsType(this FormatsType videoExportFormat)
        {
            // Aliases such as MP4 or QuicktimeMov match these cases because they share the same
            // underlying values.
            switch (videoExportFormat)
            {
                case FormatsType.SparkImageFilesSequence:
                case FormatsType.SparkBinaryImageFilesSequence:
                    return VideoExportFormatsType.SparkFormat;

                case FormatsType.SparkSingleImageFile:
                    return VideoExportFormatsType.StillFrames;

                case FormatsType.Matroska:
                case FormatsType.Mp4:
                case FormatsType.Avi:
                case FormatsType.Mov:
                    return VideoExportFormatsType.StandardFormat;
            }
            // SparkArchive, AVIOne, Png and every other unlisted format end up here.
            return VideoExportFormatsType.SparkFormat;
        }        

        #endregion
    }
}
