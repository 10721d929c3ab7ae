/*
 * Logs a user in through the client SDK as one blocking sequence. It picks the matching saved
 * login parameters, identifies and connects the SDK, and then waits, with a timeout for each step,
 * on inherited wait handles for the connection, the authentication module, the directory service
 * module and the user session. For ConfigClient logins it also subscribes to node connection
 * changes while the login runs and requires the config access privilege. On older server nodes it
 * also watches for a competing config client. Every failure after connecting disconnects, waits
 * for the disconnect signal and throws a ClientSdkMembershipException carrying a
 * ClientSdkLoginFailedReason.
 */
namespace Spark.Membership
{
    using System;
    using System.Linq;
    using System.Threading;
    using Client.Sdk;
    using DAL;
    using Localization;

    public class SparkProtocolMembership : AbstractClientSdkMembership
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SparkProtocolMembership));

        /// <summary>
        /// Each wait below has its own limit. The connection gets 15 s, and that value is reused
        /// for every disconnect wait. The two modules get 15 s each, the user session 30 s and the
        /// config access privilege 10 s.
        /// </summary>
        private static readonly TimeSpan SPARK_PROTOCOL_CONNECTION_TIMEOUT = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan SPARK_PROTOCOL_AUTHENTICATION_MODULE_TIMEOUT = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan SPARK_PROTOCOL_DIRECTORY_SERVICE_MODULE_TIMEOUT = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan SPARK_PROTOCOL_USER_SESSION_TIMEOUT = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan SPARK_PROTOCOL_CONFIG_CLIENT_ACCESS_PRIVILEGE_TIMEOUT = TimeSpan.FromSeconds(10);
        /// <summary>
        /// These are the bounds in milliseconds of the random wait for a competing config client.
        /// The Random.Next call adds one to the upper bound so that it is inclusive.
        /// </summary>
        private const ushort SPARK_PROTOCOL_CONFIG_CLIENT_NODE_APPEAR_UTIL_TIME_MILLIS_MIN = 5000;
        private const ushort SPARK_PROTOCOL_CONFIG_CLIENT_NODE_APPEAR_UTIL_TIME_MILLIS_MAX = 10000;

        private readonly ICommonSettings commonSettings;

        public SparkProtocolMembership(IClientSdkFactory clientSdkFactory, ICommonSettingsFactory commonSettingsFactory)
            : base(clientSdkFactory)
        {
            // The settings are created once here, and their LoginParameters are searched again on
            // every Login call.
            commonSettings = commonSettingsFactory.Create();
        }

        /// <summary>
        /// Failures found before connecting are thrown as InvalidOperationException, and failures
        /// found after connecting as ClientSdkMembershipException.
        /// </summary>
        public override IUserSession Login(string host, ushort port, string userName, string password, string certificateFilename, LoginType loginType)
        {
            log.Info(string.Format(Strings.UserTryToLogin, userName));

            // Only one session may exist at a time. An existing session makes the call throw, with
            // a message naming both the new user and the current one (null if the session has no
            // user).
            var existingUserSession = GetCurrentUserSession();
            if (existingUserSession != null)
            {
                var usr = existingUserSession.User;
                var err = string.Format(Strings.UserLoginFailedAnotherUserConnected, userName, usr == null ? null : usr.Name);
                log.Warn(err);
                throw new InvalidOperationException(err);
            }
            // The arguments must match a saved SparkProtocolLoginParameters entry exactly on
            // address, port, certificate file and user name, using ordinal comparison. The first
            // match wins, and if none is found the call throws.
            var selectedLoginParameters = commonSettings.LoginParameters.OfType<SparkProtocolLoginParameters>().FirstOrDefault(lp => lp.Address == host && lp.Port == port && lp.CertificateFilename == certificateFilename && lp.Username == userName);
            if (selectedLoginParameters == null)
            {
                throw new InvalidOperationException();
            }

            // Identification runs only when the SDK is not yet identified and can be. It uses the
            // saved entry's Id, configuration path, name and description. Any failure is rethrown
            // as InvalidOperationException, with the original as the inner exception.
            if (!clientSdk.IsIdentified && clientSdk.CanIdentify)
            {
                try
                {
                    clientSdk.Identify(selectedLoginParameters.Id, selectedLoginParameters.ConfigurationPath, selectedLoginParameters.Name, selectedLoginParameters.Description);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("", ex);
                }
            }
            if (!clientSdk.CanConnect)
            {
                throw new InvalidOperationException();
            }
            // For ConfigClient logins the node-change handler stays subscribed only while Login
            // runs, and each exit path below unsubscribes it.
            if (loginType == LoginType.ConfigClient)
                clientSdk.OnNodeIsConnectedChanged += ClientSdk_OnNodeIsConnectedChanged;

            // All eight handles are cleared before connecting, so a signal left over from an
            // earlier attempt cannot satisfy the waits below. Clearing them after Connect could
            // instead erase a signal raised during it.
            sparkProtocolConnectedEvent.Reset();
            sparkProtocolConnectionErrorEvent.Reset();
            sparkProtocolDisconnectedEvent.Reset();
            authenticationModuleAvailableEvent.Reset();
            directoryServiceModuleAvailableEvent.Reset();
            userSessionAvailableEvent.Reset();
            configAccessPrivilegeEvent.Reset();
            otherConfigClientModuleAppearedEvent.Reset();

            // Index 0 means connected. Index 1 means a connection error, whose kind is then read
            // from connectionError.
            var expectedEvents = new WaitHandle[] { sparkProtocolConnectedEvent, sparkProtocolConnectionErrorEvent };

            // ConfigClient logins use SingletonConnect instead of Connect. Both calls take the
            // certificate file from the saved entry, which matched the argument above.
            if (loginType == LoginType.ConfigClient)
                clientSdk.SingletonConnect(host, port, selectedLoginParameters.CertificateFilename, userName, password);
            else
                clientSdk.Connect(host, port, selectedLoginParameters.CertificateFilename, userName, password);
            ClientSdkMembershipException connectionException = null;
            // For example, if neither handle is signalled within 15 s, WaitAny returns WaitTimeout
            // and the login fails with NodeNotAvailable, the same reason an explicit
            // NodeNotAvailable error gives.
            var eventIndex = WaitHandle.WaitAny(expectedEvents, SPARK_PROTOCOL_CONNECTION_TIMEOUT);
            if (eventIndex == WaitHandle.WaitTimeout)
            {
                connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeNodeIsNotOnLine, userName, host, port), ClientSdkLoginFailedReason.NodeNotAvailable);
            }
            else if (eventIndex == 1)
            {
                // Each connection error maps to a localized message and a
                // ClientSdkLoginFailedReason. AuthenticationModuleError is reported as
                // AuthenticationUnknown, and the singleton failure message names the product
                // rather than the user.
                switch (connectionError)
                {
                    case ConnectionError.NodeNotAvailable:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeNodeIsNotOnLine, userName, host, port), ClientSdkLoginFailedReason.NodeNotAvailable);
                        break;
                    case ConnectionError.AuthenticationUnavailable:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeAuthenticationModuleNotFound, userName), ClientSdkLoginFailedReason.AuthenticationUnavailable);
                        break;
                    case ConnectionError.AuthenticationWrongCredentials:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeWrongUsernameOrPassword, userName), ClientSdkLoginFailedReason.AuthenticationWrongCredentials);
                        break;
                    case ConnectionError.ConfigClientSingletonFailure:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.AnotherConfigClientIsConnectedToTheNetwork, Strings.SparkConfigClientProductName), ClientSdkLoginFailedReason.ConfigClientSingletonFailure);
                        break;
                    case ConnectionError.AuthenticationNoLicense:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeNoClientLicense, userName), ClientSdkLoginFailedReason.AuthenticationNoLicense);
                        break;
                    case ConnectionError.AuthenticationModuleError:
                        connectionException = new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeAuthenticationModuleError, userName), ClientSdkLoginFailedReason.AuthenticationUnknown);
                        break;
                }
            }
            
            // This failure teardown is repeated for every later check. It unsubscribes the
            // handler, disconnects if the SDK allows it, and waits up to 15 s for the disconnect
            // signal. It then throws whether or not that signal came.
            if (connectionException != null)
            {
                if (loginType == LoginType.ConfigClient)
                    clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                if (clientSdk.CanDisconnect)
                {
                    clientSdk.Disconnect();
                    // Wait for disconnect.
                    sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                }
                throw connectionException;
            }
            
            // Each module wait is skipped when that module is already set, so only a missing
            // module costs up to 15 s.
            if (activeAuthenticationModule == null)
            {
                // Check for authentication module.
                if (!authenticationModuleAvailableEvent.WaitOne(SPARK_PROTOCOL_AUTHENTICATION_MODULE_TIMEOUT))
                {
                    if (loginType == LoginType.ConfigClient)
                        clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                    if (clientSdk.CanDisconnect)
                    {
                        clientSdk.Disconnect();
                        // Wait for disconnect.
                        sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                    }
                    throw new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeAuthenticationModuleNotFound, userName), ClientSdkLoginFailedReason.NoAuthenticationModuleFound);
                }
            }
            if (activeDirectoryServiceModule == null)
            {
                // Check for directory service module.
                if (!directoryServiceModuleAvailableEvent.WaitOne(SPARK_PROTOCOL_DIRECTORY_SERVICE_MODULE_TIMEOUT))
                {
                    if (loginType == LoginType.ConfigClient)
                        clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                    if (clientSdk.CanDisconnect)
                    {
                        clientSdk.Disconnect();
                        // Wait for disconnect.
                        sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                    }
                    throw new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeDirectoryServiceModuleNotFound, userName), ClientSdkLoginFailedReason.NoDirectoryServiceModuleFound);
                }
            }
            // The user session gets the longest wait, 30 s, and the wait is skipped if a session
            // is already present.
            if (IsCurrentUserSessionNull())
            {
                // Wait for user session.
                if (!userSessionAvailableEvent.WaitOne(SPARK_PROTOCOL_USER_SESSION_TIMEOUT))
                {
                    if (loginType == LoginType.ConfigClient)
                        clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                    if (clientSdk.CanDisconnect)
                    {
                        clientSdk.Disconnect();
                        // Wait for disconnect.
                        sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                    }
                    throw new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeUserSessionNotFound, userName), ClientSdkLoginFailedReason.NoUserSessionReceived);
                }
            }

            if (loginType == LoginType.ConfigClient)
            {
                // Both parts must pass. A timeout fails without reading the flag, and a signal
                // with IsConfigClientAccessPrivilegeAcquired false fails as well.
                if (!configAccessPrivilegeEvent.WaitOne(SPARK_PROTOCOL_CONFIG_CLIENT_ACCESS_PRIVILEGE_TIMEOUT) || !activeDirectoryServiceModule.IsConfigClientAccessPrivilegeAcquired)
                {
                    if (loginType == LoginType.ConfigClient)
                        clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                    // The user session has already arrived at this stage, so it is cleared before
                    // disconnecting.
                    SetCurrentUserSession(null);
                    if (clientSdk.CanDisconnect)
                    {
                        clientSdk.Disconnect();
                        // Wait for disconnect.
                        sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                    }
                    throw new ClientSdkMembershipException(String.Format(Strings.UserLoginFailedSparkLeNoConfigClientAccessPrivilege, userName, Strings.SparkConfigClientProductName), ClientSdkLoginFailedReason.NoConfigClientAccessPrivilege);
                }

                // The method also watches for a rival config client, but only when the first
                // connected server node reports a build number below 162.
                if (clientSdk.ConnectedServerNodes.Any() && clientSdk.ConnectedServerNodes.First().BuildNumber < 162)
                {
                    // The seed keeps the low 16 bits of the clock ticks, giving 0 to 65535. Adding
                    // one to Next's exclusive upper bound gives a wait of 5000 to 10000 ms
                    // inclusive.
                    var randomGenerator = new Random((int)DateTime.Now.Ticks & 0x0000FFFF);
                    var timeout = randomGenerator.Next(SPARK_PROTOCOL_CONFIG_CLIENT_NODE_APPEAR_UTIL_TIME_MILLIS_MIN, SPARK_PROTOCOL_CONFIG_CLIENT_NODE_APPEAR_UTIL_TIME_MILLIS_MAX + 1);
                    // A signal alone does not fail the login. It fails only if a connected client
                    // node has the config client product type and a Uid other than this SDK's
                    // ClientUid. A timeout lets the login succeed.
                    if (otherConfigClientModuleAppearedEvent.WaitOne(timeout))
                    {
                        if (clientSdk.ConnectedClientNodes.FirstOrDefault(cl => cl.Type == Strings.SparkConfigClientProductName && cl.Uid != clientSdk.ClientUid) != null)
                        {
                            if (loginType == LoginType.ConfigClient)
                                clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

                            SetCurrentUserSession(null);
                            if (clientSdk.CanDisconnect)
                            {
                                clientSdk.Disconnect();
                                // Wait for disconnect.
                                sparkProtocolDisconnectedEvent.WaitOne(SPARK_PROTOCOL_CONNECTION_TIMEOUT);
                            }
                            throw new ClientSdkMembershipException(String.Format(Strings.AnotherConfigClientIsConnectedToTheNetwork, Strings.SparkConfigClientProductName), ClientSdkLoginFailedReason.ConfigClientSingletonFailure);
                        }
                    }
                }
            }
            // On the success path the handler is removed before returning, just as on every
            // failure path.
            if (loginType == LoginType.ConfigClient)
                clientSdk.OnNodeIsConnectedChanged -= ClientSdk_OnNodeIsConnectedChanged;

            log.Info(string.Format(Strings.UserLoggedIn, userName));
            // Returns the session held by the base class, which the user-session check above
            // required.
            return GetCurrentUserSession();
        }
    }
}
