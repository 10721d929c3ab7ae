namespace Spark.Client.Sdk
{
    /// <summary>
    /// How a map item shows alarms: following its resource's live alarm status, or fixed (the designer's previews).
    /// </summary>
    public enum AlarmMode
    {
        Normal,
        AlwaysAlarmed,
        AlwaysNotAlarmed
    }
}
