using System;

namespace Spark.Interop.MediaData.Services
{
    /// <summary>
    /// Default implementation of <see cref="IFormatParametersFactory"/>
    /// </summary>
    public class FormatParametersFactory : IFormatParametersFactory
    {
        #region IFormatParametersFactory members

        /// <summary>
        /// Crea l'instanza della classe di <see cref="FormatParameters"/> relativa al formato 
        /// <paramref name="formatType"/> passato.
        /// </summary>
        /// <param name="formatType">Il tipo di formato.</param>
        /// <returns>Ritorna un'istanza dei parametri del formato richiesto</returns>
        public FormatParameters Create(FormatsType formatType)
        {
            switch (formatType)
            {
                case FormatsType.SparkSingleImageFile:
                    return new SparkSingleImageFilesFormatParameters();
                case FormatsType.SparkImageFilesSequence:
                    return new SparkImageFilesSequenceFormatParameters();
                case FormatsType.SparkBinaryImageFilesSequence:
                    return new SparkBinaryImageFilesSequenceFormatParameters();
                case FormatsType.SparkArchive:
                    return new SparkArchiveFormatParameters();
                case FormatsType.Mp4:
                    return new MP4FormatParameters();
                case FormatsType.Matroska:
                    return new MKVFormatParameters();
                case FormatsType.Mov:
                    return new MOVFormatParameters();
            }
            throw new NotSupportedException(string.Format("Format type '{0}' is not supported.", formatType));
        }

        #endregion
    }
}
