namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class to map the authentication configuration section from configuration file.
    /// </summary>
    public sealed class AuthenticationConfigurationSection            
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AuthenticationConfigurationSection()
        {
            Joinability = JoinabilityPolicy.Free;
            Authentication = AuthenticationPolicy.Strict;
            Mutual = MutualAuthentication.Full;
            Username = string.Empty;
            Password = string.Empty;
            PasswordEncryption = string.Empty;
        }

        /// <summary>
        /// Get or set the joinability of the system.
        /// </summary>
        public JoinabilityPolicy Joinability { get; set; }

        /// <summary>
        /// Get or set the authentication policy of the system.
        /// </summary>
        public AuthenticationPolicy Authentication { get; set; }

        /// <summary>
        /// Get or set the mutual authentication policy of the system.
        /// </summary>
        public MutualAuthentication Mutual { get; set; }

        /// <summary>
        /// Get or set the username used for the authentication of the system.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Get or set the password used for the authentication of the system.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Get or set the password encryption used for the authentication of the system.
        /// </summary>
        public string PasswordEncryption { get; set; }
    }
}
