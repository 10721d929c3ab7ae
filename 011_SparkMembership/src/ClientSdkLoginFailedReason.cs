namespace Spark.Membership
{
    public enum ClientSdkLoginFailedReason
    {
        /// <summary>
        /// Client node was not available.
        /// </summary>
        NodeNotAvailable,
        /// <summary>
        /// No authentication module found.
        /// </summary>
        NoAuthenticationModuleFound,
        /// <summary>
        /// No directory service module found.
        /// </summary>
        NoDirectoryServiceModuleFound,
        /// <summary>
        /// Client user has no license.
        /// </summary>
        NoLicenseModuleFound,
        /// <summary>
        /// No user session received.
        /// </summary>
        NoUserSessionReceived,
        /// <summary>
        /// Spark has failed in course of operation
        /// </summary>
        /// <remarks>
        /// It throws because other Spark Config client is connected to the network
        /// </remarks>
        ConfigClientSingletonFailure,
        /// <summary>
        /// User has no configuration access priviledge.
        /// </summary>
        NoConfigClientAccessPrivilege,
        /// <summary>
        /// Authentication module unavailable.
        /// </summary>
        AuthenticationUnavailable,
        /// <summary>
        /// Wrong user credentials.
        /// </summary>
        AuthenticationWrongCredentials,
        /// <summary>
        /// Authenticated user has no license.
        /// </summary>
        AuthenticationNoLicense,
        /// <summary>
        /// Unknown authenticatin failure.
        /// </summary>
        AuthenticationUnknown,
        /// <summary>
        /// Export into archive unable to mount specified archive.
        /// </summary>
        ExportArchiveMountError,
        WrongAddress = NodeNotAvailable,
        WrongHost = NodeNotAvailable,
    }
}
