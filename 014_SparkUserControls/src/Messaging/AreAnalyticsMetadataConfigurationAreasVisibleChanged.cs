namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class is sent on changes(start/stop) of analytics visibility configuration session.
    /// </summary>
    public class AreAnalyticsMetadataConfigurationAreasVisibleChanged
    {
        public AreAnalyticsMetadataConfigurationAreasVisibleChanged(bool areAnalyticsMetadataConfigurationAreasVisible)
        {
            AreAnalyticsMetadataConfigurationAreasVisible = areAnalyticsMetadataConfigurationAreasVisible;
        }

        public bool AreAnalyticsMetadataConfigurationAreasVisible { get; private set; }
    }
}
