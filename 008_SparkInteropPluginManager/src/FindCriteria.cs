namespace Spark.Interop.PluginManager
{
    /// <summary>
    /// Limits of a search: Duration in milliseconds, MaxResults devices (0: no limit).
    /// </summary>
    public class FindCriteria
    {
        public uint Duration { get; set; }
        public uint MaxResults { get; set; }
    }
}
