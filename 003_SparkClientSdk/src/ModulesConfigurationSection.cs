using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Defines a network configuration's modules section.
    /// </summary>
    public sealed class ModulesConfigurationSection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModulesConfigurationSection"/> class.
        /// </summary>
        public ModulesConfigurationSection()
        {
            Configured = new List<ConfiguredModule>();
            Available = new List<AvailableModule>();
        }

        /// <summary>
        /// Gets the configured modules.
        /// </summary>
        public List<ConfiguredModule> Configured { get; set; }

        /// <summary>
        /// Gets the available modules.
        /// </summary>
        public List<AvailableModule> Available { get; set; }
    }
}
