using System;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the identity configuration section from configuration file.    
    /// </summary>
    public sealed class IdentityConfigurationSection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IdentityConfigurationSection()
        {
            Uid = Guid.Empty;
            Type = string.Empty;
            Name = string.Empty;
            Port = 0;
            StreamingPort = 0;
        }

        /// <summary>
        /// Get or set the unique identifier of the system.
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Get or set the type of the system.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Get or set the name of the system.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set the command port of the system.
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        /// Get or set the streaming port of the system.
        /// </summary>        
        public ushort StreamingPort { get; set; }
    }
}
