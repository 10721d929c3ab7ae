using System;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Defines a network authority entity.
    /// </summary>
    public sealed class NetworkAuthority
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkAuthority"/> class.
        /// </summary>
        public NetworkAuthority()
        {
            Uid = Guid.Empty;
            Purpose = NetworkAuthorityPurpose.Authentication;
        }

        /// <summary>
        /// Gets or sets the unique identifier of the authority.
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Gets or sets the purpose of the authority.
        /// </summary>
        public NetworkAuthorityPurpose Purpose { get; set; }
    }
}
