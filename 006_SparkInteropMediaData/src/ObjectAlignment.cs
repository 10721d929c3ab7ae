namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Descrive gli allineamenti degli oggetti nell'immagine.
    /// </summary>
    public enum ObjectAlignment
    {
        /// <summary>
        /// Centrato in basso.
        /// </summary>
        BottomCenter = 0,

        /// <summary>
        /// In basso a sinistra.
        /// </summary>
        BottomLeft = 1,

        /// <summary>
        /// In basso a destra.
        /// </summary>
        BottomRight = 2,

        /// <summary>
        /// Centrato in alto.
        /// </summary>
        TopCenter = 6,

        /// <summary>
        /// In alto a sinistra.
        /// </summary>
        TopLeft = 7,

        /// <summary>
        /// In alto a destra.
        /// </summary>
        TopRight = 8,

        /// <summary>
        /// Multipli.
        /// </summary>
        Multiple = 9
    }
}
