/*
 * Option enums for the client: which stream kinds a popup lists, how live streams are chosen by
 * default, and which image file format is used.
 */
namespace Spark.Utils {
    public enum PopupContentListType {
        Live,
        Playback,
        /// <summary>
        /// Covers both of the two preceding kinds.
        /// </summary>
        LiveAndPlayback
    }

    public enum LiveStreamsBehavioursTypes {
        Auto,
        HighestResolutionByDefault
    }

    /// <summary>
    /// Has one member for each image encoder WPF provides, from BmpBitmapEncoder through
    /// WmpBitmapEncoder.
    /// </summary>
    public enum ImageFileFormat {
        /// <summary>
        /// Windows Bitmap (BMP) format.
        /// </summary>
        Bitmap,
        /// <summary>
        /// Joint Photographic Experts Group (JPEG) format.
        /// </summary>
        Jpeg,
        /// <summary>
        /// Portable Network Graphics (PNG) format.
        /// </summary>
        Png,
        /// <summary>
        /// Graphics Interchange Format (GIF) format.
        /// </summary>
        Gif,
        /// <summary>
        /// Tagged Image File Format (TIFF) format.
        /// </summary>
        Tiff,
        /// <summary>
        /// Windows Media Photo (WMP) format.
        /// </summary>
        Wmp
    }
}
