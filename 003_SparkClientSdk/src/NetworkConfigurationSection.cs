using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Represents the NetworkConfiguration's NetworkConfiguration section.
    /// </summary>
    public sealed class NetworkConfigurationSection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkConfigurationSection"/> class.
        /// </summary>
        public NetworkConfigurationSection()
        {
            Authorities = new List<NetworkAuthority>();
            Blacklist = new List<BlacklistRule>();
            Entities = new List<NetworkEntity>();
        }

        /// <summary>
        /// Gets the network's authorities.
        /// </summary>
        public List<NetworkAuthority> Authorities { get; set; }

        /// <summary>
        /// Gets the network's blacklist.
        /// </summary>
        public List<BlacklistRule> Blacklist { get; set; }

        /// <summary>
        /// Gets the network's entities.
        /// </summary>
        public List<NetworkEntity> Entities { get; set; }
    }
}
