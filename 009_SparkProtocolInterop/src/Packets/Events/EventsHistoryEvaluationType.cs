namespace Spark.Protocol.Interop.Packets.Events
{
    public enum EventsHistoryEvaluationType
    {
        Undefined = 0,
        /// <summary>
        ///     Time-filtered results already available
        /// </summary>
        True = 1,
        /// <summary>
        ///     Time-filtered results available after filtering
        /// </summary>
        False = 2
    }
}
