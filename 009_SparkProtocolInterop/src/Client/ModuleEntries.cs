namespace Spark.Protocol.Interop.Client
{
    using System;

    /// <summary>A module a node is configured to load (the modules section of its network configuration).</summary>
    public class ConfiguredModule
    {
        public ConfiguredModule()
        {
            Name = Description = Stub = string.Empty;
        }

        public Guid Uid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public string Stub { get; set; }
    }

    /// <summary>A module library a node has on disk and could load.</summary>
    public class AvailableModule
    {
        public AvailableModule()
        {
            Name = Filename = Filepath = string.Empty;
        }

        public string Name { get; set; }
        public string Filename { get; set; }
        public string Filepath { get; set; }
    }
}
