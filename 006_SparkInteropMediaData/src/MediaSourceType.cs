namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The MediaSourceType enumerator.
    /// </summary>
    public enum MediaSourceType
    {
        /// <summary>
        /// L'origine del media su cui opero è live.
        /// </summary>
        Live = 1,

        /// <summary>
        /// L'origine del media su cui opero è registrato.
        /// </summary>
        Recorded = 2,

        /// <summary>
        /// L'origine del media su cui opero è per l'export.
        /// </summary>
        Export = 3,

        LiveMediaSource = Live,

        PRERECORDED = Recorded,
        Archive = Recorded,
    }
}
