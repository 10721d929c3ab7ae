using Spark.Interop.MediaData.Exceptions;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Codec FCC sono quelli per la riga di comando come: MJPG, H264, COPY, NONE
    /// </summary>
    public enum VideoCodecIds
    {
        /// <summary>
        /// Il codec non esiste.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Il codec semplicemente copia i dati.
        /// </summary>
        COPY = 1,

        /// <summary>
        /// Il codec è MJPG.
        /// </summary>
        MJPG,

        /// <summary>
        /// Il codec è H264.
        /// </summary>
        H264,

        /// <summary>
        /// Il Codec è MPEG4.
        /// </summary>
        MPEG4,

        H265,

        Undefined,

        Unknown,

        DAVID2,

        VideoRaw,

        Copy = COPY,

        MJPEG = MJPG,

        VCI_H264 = H264,
    }
}
