using System;

namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Contiene le utility per creare il <see cref="DownloadParameters"/> necessario.
    /// </summary>
    public interface IDownloadParametersFactory
    {
        /// <summary>
        /// Crea un nuovo <see cref="DownloadParameters"/>.
        /// </summary>
        /// <param name="videoFccCodecId">Il Codec FCC che effettua l'encoding del video.</param>
        /// <param name="formatType">Il formato del file esportato.</param>
        /// <returns>Un oggetto <see cref="DownloadParameters"/> popolato in base ai parametri passati.</returns>
        DownloadParameters Create(FormatsType formatType, VideoCodecIds videoFccCodecId);

        DownloadParameters Create(FormatsType formatType, VideoCodecIds videoFccCodecId, string formatFilename);

        /// <summary>
        /// Crea un nuovo <see cref="DownloadParameters"/>.
        /// </summary>
        /// <param name="downloadId">Downlaod id da associare ai parametri.</param>
        /// <param name="videoFccCodecId">Il Codec FCC che effettua l'encoding del video.</param>
        /// <param name="formatType">Il formato del file esportato.</param>
        /// <returns>Un oggetto <see cref="DownloadParameters"/> popolato in base ai parametri passati.</returns>
        DownloadParameters Create(Guid downloadId, FormatsType formatType, VideoCodecIds videoFccCodecId);

        DownloadParameters Create(Guid downloadId, FormatsType formatType, VideoCodecIds videoFccCodecId, string formatFilename);
    }
}
