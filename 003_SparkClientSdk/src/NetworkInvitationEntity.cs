namespace Spark.Client.Sdk
{
    /// <summary>
    /// Represents an invited entity.
    /// </summary>
    public sealed class NetworkInvitationEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkInvitationEntity"/> class.
        /// </summary>
        public NetworkInvitationEntity()
        {
            Address = string.Empty;
            Port = 0;
            Username = string.Empty;
            Password = string.Empty;
            VolatileConnection = false;
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether the entity is a volatile connection.
        /// </summary>
        public bool VolatileConnection { get; set; }
    }
}
