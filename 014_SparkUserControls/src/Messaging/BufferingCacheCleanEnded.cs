namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message info with state when Cache Clean action is Ended
    /// </summary>
    public class BufferingCacheCleanEnded
    {
        public BufferingCacheCleanEnded(bool aborted, bool errorOccured)
        {
            Aborted = aborted;
            ErrorOccured = errorOccured;
        }

        /// <summary>
        /// Returns True if cache cleaning was aborted
        /// </summary>
        public bool Aborted { get; private set; }

        /// <summary>
        /// True if error occured while cleaning
        /// </summary>
        public bool ErrorOccured { get; private set; }
    }
}
