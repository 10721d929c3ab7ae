/*
 * Logs a user into an SDK node for export use and refuses if a session is already cached. It
 * identifies the client when needed and connects. It then waits in turn for the protocol
 * connection, an authentication module, a directory service module and a user session, each for up
 * to 10 seconds. Next it tries to mount every exported archive and fails unless all archives and
 * their volumes are mounted without error. Each failure after Connect first disconnects when the
 * SDK allows it, then throws ClientSdkMembershipException with the matching reason.
 */
using System;
using System.Linq;
using log4net;
using Spark.Client.Sdk;
using Spark.Localization;

namespace Spark.Membership
{
    public class ExportMembership : AbstractClientSdkMembership
    {
        private static readonly log4net.ILog log = LogManager.GetLogger(typeof(ExportMembership));

        /// <summary>
        /// Max timeout to wait during login operation
        /// </summary>
        private static readonly TimeSpan EXPORT_CONNECTION_TIMEOUT = TimeSpan.FromSeconds(10);

        public ExportMembership(IClientSdkFactory clientSdkFactory)
            : base(clientSdkFactory)
        {
        }

        public override IUserSession Login(string host, ushort port, string userName, string password, string certificateFilename, LoginType loginType)
        {
            log.Info(string.Format(Strings.UserTryToLogin, userName));

            // Only the cached session is checked here, not the SDK. A second login while a session
            // is cached fails with InvalidOperationException naming the connected user, or with an
            // empty name when the session has no user.
            var currentUserSession = GetCurrentUserSession();
            if (currentUserSession != null)
            {
                var currentlyConnected = currentUserSession.User;
                var reason = string.Format(Strings.UserLoginFailedAnotherUserConnected, userName, currentlyConnected != null ? currentlyConnected.Name : null);
                log.Warn(reason);
                throw new InvalidOperationException(reason);
            }

            if (!clientSdk.IsIdentified && clientSdk.CanIdentify)
            {
                try
                {
                    clientSdk.Identify(Guid.Empty, certificateFilename, string.Empty, string.Empty);
                }
                catch(Exception ex)
                {
                    throw new InvalidOperationException("", ex);
                }
            }

            if (!clientSdk.CanConnect)
            {
                throw new InvalidOperationException();
            }

            // Resetting every wait handle before Connect keeps signals left over from an earlier
            // connection from satisfying the waits below.
            sparkProtocolConnectedEvent.Reset();
            sparkProtocolDisconnectedEvent.Reset();
            authenticationModuleAvailableEvent.Reset();
            directoryServiceModuleAvailableEvent.Reset();
            userSessionAvailableEvent.Reset();
            configAccessPrivilegeEvent.Reset();
            otherConfigClientModuleAppearedEvent.Reset();
            clientSdk.Connect(host, port, string.Empty, userName, password);
            // Each wait blocks for up to 10 seconds. A login that fails at the user-session step
            // can take up to four waits plus the 10-second disconnect wait, about 50 seconds.
            if (!sparkProtocolConnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT))
            {
                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    sparkProtocolDisconnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT);
                }
                throw new ClientSdkMembershipException(string.Format(Strings.UserLoginFailedSparkLeNodeIsNotOnLine, userName, host, port), ClientSdkLoginFailedReason.NodeNotAvailable);
            }
            // The wait is skipped when a module is already known, because && evaluates WaitOne
            // only while activeAuthenticationModule is null. The directory service check below
            // works the same way.
            if (activeAuthenticationModule == null && !authenticationModuleAvailableEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT))
            {
                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    sparkProtocolDisconnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT);
                }
                throw new ClientSdkMembershipException(string.Format(Strings.UserLoginFailedSparkLeAuthenticationModuleNotFound, userName), ClientSdkLoginFailedReason.NoAuthenticationModuleFound);
            }
            if (activeDirectoryServiceModule == null && !directoryServiceModuleAvailableEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT))
            {
                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    sparkProtocolDisconnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT);
                }
                throw new ClientSdkMembershipException(string.Format(Strings.UserLoginFailedSparkLeDirectoryServiceModuleNotFound, userName), ClientSdkLoginFailedReason.NoDirectoryServiceModuleFound);
            }
            // IsCurrentUserSessionNull first tries to load the session from the SDK into the
            // cache, so this wait happens only if the SDK had none.
            if (IsCurrentUserSessionNull() && !userSessionAvailableEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT))
            {
                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    sparkProtocolDisconnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT);
                }
                throw new ClientSdkMembershipException(string.Format(Strings.UserLoginFailedSparkLeUserSessionNotFound, userName), ClientSdkLoginFailedReason.NoUserSessionReceived);
            }

            var exportedArchives = clientSdk.GetResources<IExportedArchive>();
            foreach (var exportedArchive in exportedArchives)
            {
                // Mount failures are logged and swallowed so that every archive gets its attempt;
                // the overall outcome is judged after the loop.
                try
                {
                    if (!exportedArchive.IsMounted)
                    {
                        log.Info(
                            string.Format("Mounting Archive '{0}'... (Path: {1})", exportedArchive.Name, exportedArchive.GetArchivePath()));
                        exportedArchive.Mount();
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Error while mounting Archive '{0}' (Path: {1}).", exportedArchive.Name, exportedArchive.GetArchivePath()), ex);
                }
            }
            // Login fails if any archive is unmounted or has a volume that is unmounted or flagged
            // with a mount error. For example, a mounted archive with one volume reporting
            // MountError still rejects the login.
            if (exportedArchives.Any(a => !a.IsMounted || a.Volumes.Any(v => !v.IsMounted || v.MountError)))
            {
                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    sparkProtocolDisconnectedEvent.WaitOne(EXPORT_CONNECTION_TIMEOUT);
                }
                throw new ClientSdkMembershipException(Strings.UserLoginFailedExportArchiveMountError, ClientSdkLoginFailedReason.ExportArchiveMountError);
            }

            log.Info(string.Format(Strings.UserLoggedIn, userName));

            // Returns the cached session rather than a value taken straight from the SDK.
            return GetCurrentUserSession();
        }
    }
}
