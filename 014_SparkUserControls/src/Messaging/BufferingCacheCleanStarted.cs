namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Event informing about started cache clean process
    /// </summary>
    public class BufferingCacheCleanStarted
    {
        public BufferingCacheCleanStarted()
        {
        }
    }
}
