using System;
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
        SparkArchive = 70,

        MP4 = Mp4,

        QuicktimeMov = Mov,

        MkvFormat = Matroska,

        SparkArchiveFormat = SparkArchive,

        SparkSingleImageFiles = SparkSingleImageFile,

        AVIOne = 80,

        AVIFour = 90,

        AsfWmvFormat = 100,

        Bitmap = 110,

        CLIP = 120,

        FLV = 130,

        FT_MP4 = 140,

        Gif = 150,

        JPEG_2000 = 160,

        Jpeg = 170,

        Mov3Gp = 180,

        Png = 190,

        Sim = 200,

        Spark = SparkArchive,

        SubFstrmFormat = 220,

        SubMp4Format = 230,

        Tiff = 240,

        Ts = 250,

        Wmv = 260,
    }

    public static class FormatsTypeUtils
    {
        /// <summary>
        /// Gives the file extension (without the dot) of a container format written through FFmpeg.
        /// </summary>
        public static string FFmpegFormatType2Extension(FormatsType formatType)
        {
            switch (formatType)
            {
                case FormatsType.Matroska: return "mkv";
                case FormatsType.Mp4: return "mp4";
                case FormatsType.Avi:
                case FormatsType.AVIOne:
                case FormatsType.AVIFour: return "avi";
                case FormatsType.Mov: return "mov";
                case FormatsType.Mov3Gp: return "3gp";
                case FormatsType.Ts: return "ts";
                case FormatsType.Wmv: return "wmv";
            }
            throw new NotSupportedException(string.Format("Format type '{0}' is not written through FFmpeg.", formatType));
        }
    }
}
