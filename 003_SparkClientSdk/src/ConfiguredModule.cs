using System;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that maps a configured module from configuration file.    
    /// </summary>
    public sealed class ConfiguredModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfiguredModule()
        {
            Uid = Guid.Empty;
            Name = string.Empty;
            Description = string.Empty;
            Enabled = false;
            Stub = string.Empty;
        }

        /// <summary>
        /// Get or set a unique identifier of a configured module.
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Get or set a name of a configured module.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set a description of a configured module.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Get or set a value that indicates whether a module is enabled or not from the configuration file.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Get or set the stub of the module in the configuration file.
        /// </summary>
        public string Stub { get; set; }
    }
}
