namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class is sent on changes(start/stop) of analytics session.
    /// </summary>
    public class AreAnalyticsEnabledChanged
    {
        public AreAnalyticsEnabledChanged(bool areAnalyticsEnabled)
        {
            AreAnalyticsEnabled = areAnalyticsEnabled;
        }

        public bool AreAnalyticsEnabled { get; private set; }
    }
}
