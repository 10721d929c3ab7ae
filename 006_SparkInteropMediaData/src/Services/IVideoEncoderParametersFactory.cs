namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Role responisble to create the right instance of a video encoder paramters needed by the 
    /// downloader service.
    /// </summary>
    public interface IVideoEncoderParametersFactory
    {
        /// <summary>
        /// Permette di istanziare l'oggetto per la gestione dei parametri della codifica del video (<see cref="VideoEncoderParameters"/> 
        /// specifico).
        /// </summary>
        /// <param name="fccCodecId">Il Codec FCC.</param>
        /// <returns>Ritorna un'istanza dei parametri del formato richiesto.</returns>
        VideoEncoderParameters Create(VideoCodecIds fccCodecId);
    }
}
