namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Role responsible for create the right instance of a formatt parameters.
    /// </summary>
    public interface IFormatParametersFactory
    {
        /// <summary>
        /// Permette di istanziare l'oggetto per la gestione dei parametri dei formati (<see cref="FormatParameters"/> specifico).
        /// </summary>
        /// <param name="formatType">Il tipo del formato da esportare.</param>
        /// <returns>Ritorna un'istanza dei parametri del formato richiesto.</returns>
        FormatParameters Create(FormatsType formatType);
    }
}
