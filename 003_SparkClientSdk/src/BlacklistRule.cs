namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that maps a blacklist rule from configuration file.    
    /// </summary>
    public sealed class BlacklistRule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BlacklistRule()
        {
            Uid = System.Guid.Empty;
            Address = string.Empty;
            Port = 0;
        }

        /// <summary>
        /// Get or set a unique identifier of a blacklist rule.
        /// </summary>
        public System.Guid Uid { get; set; }

        /// <summary>
        /// Get or set an address in a blacklist rule.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Get or set a port number (endpoint) in a blacklist rule.
        /// </summary>
        public ushort Port { get; set; }
    }
}
