namespace Spark.Client.Sdk
{
    /// <summary>
    /// Defines a network configuration's parameters.
    /// </summary>
    public sealed class NetworkConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkConfiguration"/> class.
        /// </summary>
        public NetworkConfiguration()
        {
            Identity = new IdentityConfigurationSection();
            Authentication = new AuthenticationConfigurationSection();
            Modules = new ModulesConfigurationSection();
            Network = new NetworkConfigurationSection();
        }

        #region Public properties

        /// <summary>
        /// Gets the configuration's identity section.
        /// </summary>
        public IdentityConfigurationSection Identity { get; internal set; }

        /// <summary>
        /// Gets the configuration's authentication section.
        /// </summary>
        public AuthenticationConfigurationSection Authentication { get; internal set; }

        /// <summary>
        /// Gets the configuration's modules section.
        /// </summary>
        public ModulesConfigurationSection Modules { get; internal set; }

        /// <summary>
        /// Gets the configuration's network section.
        /// </summary>
        public NetworkConfigurationSection Network { get; internal set; }

        #endregion
    }
}
