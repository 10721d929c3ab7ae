namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Request to starting Cache Clean action
    /// </summary>
    public class BufferingCacheCleanStartRequest
    {
        public BufferingCacheCleanStartRequest()
        {
        }
    }
}
