using System;

namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Default implementation of <see cref="IDownloadParametersFactory"/>
    /// </summary>
    public class DownloadParametersFactory : IDownloadParametersFactory
    {
        #region Variable declarations

        private readonly IFormatParametersFactory formatFactory;
        private readonly IVideoEncoderParametersFactory videoEncoderFactory;

        #endregion

        /// <summary>
        /// Crea una nuova istanza di <see cref="DownloadParametersFactory"/> che utilizzerà
        /// i factory <paramref name="formatFactory"/> e <paramref name="videoEncoderFactory"/>
        /// per creare i parametri necessari.
        /// </summary>
        /// <param name="formatFactory"></param>
        /// <param name="videoEncoderFactory"></param>
        public DownloadParametersFactory(IFormatParametersFactory formatFactory, IVideoEncoderParametersFactory videoEncoderFactory)
        {
            this.formatFactory = formatFactory;
            this.videoEncoderFactory = videoEncoderFactory;
        }

        #region IDownloadParametersFactory members

        /// <summary>
        /// Crea un nuovo <see cref="DownloadParameters"/>.
        /// </summary>
        /// <param name="formatType">Il formato del file esportato.</param>
        /// <param name="videoCodecId">Il Codec FCC che effettua l'encoding del video.</param>
        /// <returns>Un oggetto <see cref="DownloadParameters"/> popolato in base ai parametri passati.</returns>
        public DownloadParameters Create(FormatsType formatType, VideoCodecIds videoCodecId)
        {
            return Create(Guid.NewGuid(), formatType, videoCodecId);
        }

        public DownloadParameters Create(FormatsType formatType, VideoCodecIds videoCodecId, string formatFilename)
        {
            return Create(Guid.NewGuid(), formatType, videoCodecId, formatFilename);
        }

        /// <summary>
        /// Crea un nuovo <see cref="DownloadParameters"/>.
        /// </summary>
        /// <param name="downloadId">Downlaod id da associare ai parametri.</param>
        /// <param name="formatType">Il formato del file esportato.</param>
        /// <param name="videoCodecId">Il Codec FCC che effettua l'encoding del video.</param>
        /// <returns>Un oggetto <see cref="DownloadParameters"/> popolato in base ai parametri passati.</returns>
        public DownloadParameters Create(Guid downloadId, FormatsType formatType, VideoCodecIds videoCodecId)
        {
            DownloadParameters param = new DownloadParameters();
            param.DownloadId = downloadId;
            param.FormatParameters = formatFactory.Create(formatType);
            param.VideoEncoderParameters = videoEncoderFactory.Create(videoCodecId);
            return param;
        }

        public DownloadParameters Create(Guid downloadId, FormatsType formatType, VideoCodecIds videoCodecId, string formatFilename)
        {
            DownloadParameters param = new DownloadParameters();
            param.DownloadId = downloadId;
            param.FormatParameters = formatFactory.Create(formatType);
            param.VideoEncoderParameters = videoEncoderFactory.Create(videoCodecId);
            param.FormatParameters.Filename = formatFilename;
            return param;
        }

        #endregion
    }
}
