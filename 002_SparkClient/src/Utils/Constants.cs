namespace Spark.Client.Utils
{
    /// <summary>
    /// Provides the client's constant values.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Application name of the client booted in Dashboard mode (logs, about box).
        /// </summary>
        public const string DASHBOARD_APPLICATION_NAME = "Spark Dashboard";

        /// <summary>
        /// Application name of the client booted in SingleCamera mode (logs, about box, its settings folder).
        /// </summary>
        public const string CLIENTSINGLECAMERA_APPLICATION_NAME = "Spark Client Single Camera";

        /// <summary>
        /// File name, in the client configuration directory, of the default layout that resetting the windows restores.
        /// </summary>
        public const string LAYOUT_FILENAME_CLIENT_FULL_DEFAULT = "Layout.default.layout";
    }
}
