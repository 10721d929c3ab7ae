using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Represents the configuration of an invitation.
    /// </summary>
    public sealed class NetworkInvitationConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkInvitationConfiguration"/> class.
        /// </summary>
        public NetworkInvitationConfiguration()
        {
            Authentication = AuthenticationPolicy.Strict;
            Authorities = new List<NetworkAuthority>();
            Blacklist = new List<BlacklistRule>();
            Entities = new List<NetworkEntity>();
            Flags = NetworkInvitationFlags.DisableLocalAuthentication | NetworkInvitationFlags.DisableLocalDirectoryService | NetworkInvitationFlags.DisableLocalLicensing | NetworkInvitationFlags.DisableLocalEvents;
            Joinability = JoinabilityPolicy.Closed;
            Mutual = MutualAuthentication.Off;
            Name = string.Empty;
            Username = string.Empty;
            Password = string.Empty;
            Port = 0;
            StreamingPort = 0;
        }

        /// <summary>
        /// Gets or sets the authentication method.
        /// </summary>
        public AuthenticationPolicy Authentication { get; set; }

        /// <summary>
        /// Gets or sets the authorities.
        /// </summary>
        public List<NetworkAuthority> Authorities { get; set; }

        /// <summary>
        /// Gets or sets the blacklist rules.
        /// </summary>
        public List<BlacklistRule> Blacklist { get; set; }

        /// <summary>
        /// Gets or sets the network's hierarchy.
        /// </summary>
        public List<NetworkEntity> Entities { get; set; }

        /// <summary>
        /// Gets or sets the network's feature flags.
        /// </summary>
        public NetworkInvitationFlags Flags { get; set; }

        /// <summary>
        /// Gets or sets the joinability.
        /// </summary>
        public JoinabilityPolicy Joinability { get; set; }

        /// <summary>
        /// Gets or sets the mutual authentication engagement option.
        /// </summary>
        public MutualAuthentication Mutual { get; set; }

        /// <summary>
        /// Gets or sets the invitation name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the administrator's username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the administrator's password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the network's port.
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        /// Gets or sets the network's streaming port.
        /// </summary>
        public ushort StreamingPort { get; set; }
    }
}
