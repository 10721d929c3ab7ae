using Spark.Client.Sdk;

namespace Spark.Membership
{
    /// <summary>
    /// Encapsulates user membership operations.
    /// </summary>
    public interface IMembership
    {
        /// <summary>
        /// Performs user authentication and profiling.
        /// </summary>
        /// <param name="host">Logon host</param>
        /// <param name="port">Logon port</param>
        /// <param name="userName">User name</param>
        /// <param name="password">User password</param>
        /// <param name="certificateFilename">Certificate used to connect clientSdk</param>
        /// <param name="loginType">Login application type</param>
        /// <returns>Instance of <see cref="IUserSession"/> type if user has been successfully logged in otherwise <c>null</c></returns>
        IUserSession Login(string host, ushort port, string userName, string password, string certificateFilename, LoginType loginType);
        /// <summary>
        /// Performs user logout.
        /// </summary>
        void Logout();
        /// <summary>
        /// Gets current user session state.
        /// </summary>
        /// <returns>Instance of type session</returns>
        IUserSession GetCurrentUserSession();
    }
}
