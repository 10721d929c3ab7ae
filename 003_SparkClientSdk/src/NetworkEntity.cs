using System;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Represents a network entity in a configuration.
    /// </summary>
    public sealed class NetworkEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkEntity"/> class.
        /// </summary>
        public NetworkEntity()
        {
            Uid = Guid.Empty;
            Address = string.Empty;
            Port = 0;
            Router = Guid.Empty;
            Deleted = false;
            VolatileConnection = false;
            ReadOnly = false;
            Type = string.Empty;
            Presenter = Guid.Empty;
            Volatile = false;
            Alive = false;
            AliveTimestamp = DateTime.MinValue;
            Connected = false;
            ConnectedTimestamp = DateTime.MinValue;
            ChangeTimestamp = DateTime.MinValue;
        }

        /// <summary>
        /// Gets the entity's identifier.
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Gets the entity's IP address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets the entity's port.
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        /// Gets the entity's router.
        /// </summary>
        public Guid Router { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is marked as deleted.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is marked as a volatile connection.
        /// </summary>
        public bool VolatileConnection { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is marked as a read-only.
        /// </summary>
        public bool ReadOnly { get; set; }

        #region Read-only

        /// <summary>
        /// Gets the entity's type.
        /// </summary>
        public string Type { get; internal set; }

        /// <summary>
        /// Gets the entity's name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the entity's presenter identifier.
        /// </summary>
        public Guid Presenter { get; internal set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is marked internally as a volatile entity.
        /// </summary>
        public bool Volatile { get; internal set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is alive.
        /// </summary>
        public bool Alive { get; internal set; }

        /// <summary>
        /// Gets the entity's, last alive timestamp.
        /// </summary>
        public DateTime AliveTimestamp { get; internal set; }

        /// <summary>
        /// Gets a value that indicates whether the entity is currently connected.
        /// </summary>
        public bool Connected { get; internal set; }

        /// <summary>
        /// Gets the entity's, last connected timestamp.
        /// </summary>
        public DateTime ConnectedTimestamp { get; internal set; }

        /// <summary>
        /// Gets the entity's change timestamp.
        /// </summary>
        public DateTime ChangeTimestamp { get; internal set; }

        #endregion
    }
}
