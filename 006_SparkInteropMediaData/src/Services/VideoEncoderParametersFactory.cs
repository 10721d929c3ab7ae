using Spark.Interop.MediaData.Exceptions;

namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Default implementation of <see cref="IVideoEncoderParametersFactory"/>
    /// </summary>
    public class VideoEncoderParametersFactory : IVideoEncoderParametersFactory
    {
        #region IVideoEncoderParametersFactory members

        /// <summary>
        /// Crea l'istanza della classe di <see cref="VideoEncoderParameters"/> relativa 
        /// al codec <paramref name="codecId"/> passato.
        /// </summary>
        /// <param name="codecId">Il Codec FCC.</param>
        /// <returns>Ritorna un'istanza dei parametri del formato richiesto.</returns>
        /// <exception cref="VideoCodecNotSupportedException">Se il codec video non è supportato.</exception>
        public VideoEncoderParameters Create(VideoCodecIds codecId)
        {
            switch (codecId)
            {
                case VideoCodecIds.MJPG:
                    return new MJpegVideoEncoderParameters();
                case VideoCodecIds.COPY:
                    return new CopyVideoEncoderParameters();
                case VideoCodecIds.H264:
                    return new H264VideoEncoderParameters();
                case VideoCodecIds.MPEG4:
                    return new MPEG4VideoEncoderParameters();
                default:
                    throw new VideoCodecNotSupportedException(codecId);
            }
        }

        #endregion
    }
}
