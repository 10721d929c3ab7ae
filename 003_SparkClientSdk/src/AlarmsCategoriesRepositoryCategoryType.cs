namespace Spark.Client.Sdk
{
    /// <summary>
    /// Determines the possible values of the categories rule alarms repository category type
    /// </summary>
    public enum AlarmsCategoriesRepositoryCategoryType
    {
        /// <summary>Critical</summary>
        Critical = 0,
        /// <summary>System</summary>
        System = 1
    }
}
