namespace Spark.Client.Sdk
{
    /// <summary>
    /// Determines the possible values of the alarm trigger type.
    /// </summary>
    public enum AlarmsTriggerType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Default
        /// </summary>
        Default = 1,

        /// <summary>
        /// Manual
        /// </summary>
        Manual = 2
    }
}
