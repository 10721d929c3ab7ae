namespace Spark.Client.Sdk
{
    /// <summary>
    /// Configuration options of one stream of a device, by stream id.
    /// </summary>
    public abstract class StreamConfigurationOptions
    {
        protected StreamConfigurationOptions(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
