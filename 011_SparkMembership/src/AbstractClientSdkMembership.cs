/*
 * Turns the client SDK's connection, module, privilege and node notifications into manual-reset
 * flags that other code can wait on. The constructor subscribes to the SDK's connection and module
 * events. When a module appears, it is adopted only if the SDK names it as the active one; its own
 * events are then hooked, and each hook checks whether the module is both connected and available
 * before raising its flag once. A new connection attempt clears the flags. A disconnect releases a
 * waiting Logout and drops the modules, the session and the stored error. Dispose unhooks
 * everything and closes the handles.
 */
using System;
using System.Threading;
using Spark.Client.Sdk;
using Spark.Localization;

namespace Spark.Membership
{
    /// <summary>
    /// Provides authentication services for applications using the Spark Client SDK.
    /// </summary>
    public abstract class AbstractClientSdkMembership : AbstractMembership, IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AbstractClientSdkMembership));

        #region Fields

        /// <summary>
        /// Each of these ManualResetEvents stays signaled until Reset, so a thread that starts
        /// waiting late still passes; the handlers test them with WaitOne(0), which never blocks.
        /// </summary>
        protected ManualResetEvent sparkProtocolConnectedEvent;

        protected ManualResetEvent sparkProtocolConnectionErrorEvent;

        protected ManualResetEvent sparkProtocolDisconnectedEvent;

        protected ManualResetEvent authenticationModuleAvailableEvent;

        protected ManualResetEvent directoryServiceModuleAvailableEvent;

        protected ManualResetEvent configAccessPrivilegeEvent;

        protected ManualResetEvent otherConfigClientModuleAppearedEvent;

        /// <summary>
        /// Set once the server announces a session whose name and session Uid match this client's
        /// user name and client Uid.
        /// </summary>
        protected ManualResetEvent userSessionAvailableEvent;

        protected IAuthenticationModule activeAuthenticationModule;

        protected IDirectoryServiceModule activeDirectoryServiceModule;

        /// <summary>
        /// Last error reported by the SDK; it goes back to NoError when the connection reports
        /// Disconnected.
        /// </summary>
        protected ConnectionError connectionError;

        private bool disposed;

        #endregion Fields

        protected AbstractClientSdkMembership(IClientSdkFactory clientSdkFactory)
            : base(clientSdkFactory)
        {
            clientSdk.OnConnectionStatusChanged += ClientSdk_OnConnectionStatusChanged;
            clientSdk.OnConnectionError += ClientSdk_OnConnectionError;
            clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
            clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;

            // All flags start unsignaled and are raised only by the handlers below.
            sparkProtocolConnectedEvent = new ManualResetEvent(false);
            sparkProtocolConnectionErrorEvent = new ManualResetEvent(false);
            sparkProtocolDisconnectedEvent = new ManualResetEvent(false);
            authenticationModuleAvailableEvent = new ManualResetEvent(false);
            directoryServiceModuleAvailableEvent = new ManualResetEvent(false);
            userSessionAvailableEvent = new ManualResetEvent(false);
            configAccessPrivilegeEvent = new ManualResetEvent(false);
            otherConfigClientModuleAppearedEvent = new ManualResetEvent(false);

            activeAuthenticationModule = null;
            activeDirectoryServiceModule = null;
            connectionError = ConnectionError.NoError;

            disposed = false;
        }

        /// <summary>
        /// Log out a connected user.
        /// </summary>
        public override void Logout()
        {
            IUserSession currentUserSession = GetCurrentUserSession();
            // Logout needs a session; with none, it fails before touching the connection.
            if (currentUserSession == null)
            {
                throw new InvalidOperationException(Strings.UserLogoutNoUserConnected);
            }

            IUser currentUser = currentUserSession.User;
            log.Info(string.Format(Strings.UserTryToLogout, currentUser != null ? currentUser.Name : null));

            // With CanDisconnect false, nothing is disconnected and a MembershipException with no
            // message is thrown after a warning.
            if (clientSdk.CanDisconnect)
            {
                // Resetting before Disconnect makes sure a signal left over from an earlier
                // disconnect cannot let the wait below return at once.
                sparkProtocolDisconnectedEvent.Reset();
                clientSdk.Disconnect();
                // Blocks with no timeout until the status handler sees Disconnected and sets this
                // event.
                sparkProtocolDisconnectedEvent.WaitOne();
            }
            else
            {
                log.Warn("An error occured while trying to disconnect - clientSdk.CanDisconnect is false.");
                throw new MembershipException();
            }
        }

        #region Tracking methods

        /// <summary>
        /// Sets the active authentication module and subscribes to its events for monitoring availability and server disconnection.
        /// </summary>
        /// <param name="module">Module to set as the active authentication module</param>
        private void SetActiveAuthenticationModule(IAuthenticationModule module)
        {
            // A module is adopted only when the SDK reports an active authentication module with
            // the same Uid; a null module or any other module is ignored, so a non-active module
            // appearing never replaces the tracked one.
            IAuthenticationModule previousActiveModule = clientSdk.GetActiveAuthenticationModule();
            if (module != null && previousActiveModule != null && previousActiveModule.Uid == module.Uid)
            {
                // Removing the previous instance's handlers first keeps a single subscription,
                // even when an instance with the same Uid appears again.
                UnsetActiveAuthenticationModule();

                activeAuthenticationModule = module;
                activeAuthenticationModule.OnIsConnectedChanged += ActiveAuthenticationModule_OnIsConnectedChanged;
                activeAuthenticationModule.OnResourceAppear += ActiveAuthenticationModule_OnResourceAppear;
                activeAuthenticationModule.OnStatusChanged += ActiveAuthenticationModule_OnStatusChanged;

                // The module may already be connected and available when it appears, and then no
                // change event would fire, so availability is checked at once.
                CheckAndSetActiveAuthenticationModuleEvent();

                // The user session might already be available before the ActiveAuthenticationModule is set to an 
                // instance of the active authentication module. In that case, we need to set the user session event here
                // so that any calls to GetCurrentUserSession will not be blocked.
                if (!IsCurrentUserSessionNull() && !userSessionAvailableEvent.WaitOne(0))
                {
                    userSessionAvailableEvent.Set();
                }
            }
        }

        /// <summary>
        /// Resets all event flags that track the availability of the current active authentication module instance.
        /// </summary>
        private void UnsetActiveAuthenticationModule()
        {
            // Only the handlers and the reference are dropped; the availability flags themselves
            // are not reset here.
            if (activeAuthenticationModule != null)
            {
                activeAuthenticationModule.OnIsConnectedChanged -= ActiveAuthenticationModule_OnIsConnectedChanged;
                activeAuthenticationModule.OnResourceAppear -= ActiveAuthenticationModule_OnResourceAppear;
                activeAuthenticationModule.OnStatusChanged -= ActiveAuthenticationModule_OnStatusChanged;
                activeAuthenticationModule = null;
            }
        }

        /// <summary>
        /// Sets the authentication module event flag if the current active authentication module instance is available.
        /// </summary>
        private void CheckAndSetActiveAuthenticationModuleEvent()
        {
            // Checking the flag first means it is set at most once per connection attempt.
            // IsConnected and IsAvailable must both be true, and the flag is cleared only when a
            // new attempt starts.
            if (!authenticationModuleAvailableEvent.WaitOne(0) &&
                activeAuthenticationModule != null && activeAuthenticationModule.IsConnected && activeAuthenticationModule.IsAvailable)
            {
                authenticationModuleAvailableEvent.Set();
            }
        }

        private void ActiveAuthenticationModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // Only a change to connected triggers a check; losing the connection leaves the flag
            // as it was.
            if (e.Entity.IsConnected)
            {
                CheckAndSetActiveAuthenticationModuleEvent();
            }
        }

        private void ActiveAuthenticationModule_OnStatusChanged(object sender, StatusEventArgs e)
        {
            // Only an "available" status with value true triggers a check; any other status change
            // is ignored.
            if (IsModuleAvailableStatusTrue(e.Status))
            {
                CheckAndSetActiveAuthenticationModuleEvent();
            }
        }

        private void ActiveAuthenticationModule_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            IUserSession tempUserSession = e.Resource as IUserSession;
            // Locally created sessions are skipped, so only a session announced by the server
            // counts.
            if (tempUserSession != null && !tempUserSession.IsLocallyCreated)
            {
                // The match and the store run under one lock, so no other update of the session
                // can come between them.
                currentUserSessionLock.EnterUpgradeableReadLock();
                try
                {
                    // A session belongs to this client only if both its name and its SessionUid
                    // match. For example, the same user signed in from another client has a
                    // different SessionUid, and that session is ignored.
                    if (tempUserSession.Name == clientSdk.Username && tempUserSession.SessionUid == clientSdk.ClientUid)
                    {
                        SetCurrentUserSession(tempUserSession);

                        if (!userSessionAvailableEvent.WaitOne(0))
                        {
                            userSessionAvailableEvent.Set();
                        }
                    }
                }
                finally
                {
                    currentUserSessionLock.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Sets the active directory service module and subscribes to its events for monitoring availability and server disconnection.
        /// </summary>
        /// <param name="module">Module to set as the active directory service module</param>
        private void SetActiveDirectoryServiceModule(IDirectoryServiceModule module)
        {
            IDirectoryServiceModule previousActiveModule = clientSdk.GetActiveDirectoryServiceModule();
            // Same rule as for authentication: only the module the SDK reports as active, matched
            // by Uid, is tracked.
            if (module != null && previousActiveModule != null && previousActiveModule.Uid == module.Uid)
            {
                UnsetActiveDirectoryServiceModule();

                activeDirectoryServiceModule = module;
                activeDirectoryServiceModule.OnIsConnectedChanged += ActiveDirectoryServiceModule_OnIsConnectedChanged;
                activeDirectoryServiceModule.OnStatusChanged += ActiveDirectoryServiceModule_OnStatusChanged;
                activeDirectoryServiceModule.OnConfigClientAccessPrivilegeChanged += ActiveDirectoryServiceModule_OnConfigClientAccessPrivilegeChanged;

                // Raises the flag at once if the module is already connected and available.
                CheckAndSetActiveDirectoryServiceModuleEvent();
            }
        }

        /// <summary>
        /// Resets all event flags that track the availability of the current active directory service module instance.
        /// </summary>
        private void UnsetActiveDirectoryServiceModule()
        {
            // As with the authentication module, the availability and privilege flags are left
            // untouched.
            if (activeDirectoryServiceModule != null)
            {
                activeDirectoryServiceModule.OnIsConnectedChanged -= ActiveDirectoryServiceModule_OnIsConnectedChanged;
                activeDirectoryServiceModule.OnStatusChanged -= ActiveDirectoryServiceModule_OnStatusChanged;
                activeDirectoryServiceModule.OnConfigClientAccessPrivilegeChanged -= ActiveDirectoryServiceModule_OnConfigClientAccessPrivilegeChanged;
                activeDirectoryServiceModule = null;
            }
        }

        /// <summary>
        /// Sets the directory service module event flag if the current active directory service module instance is available.
        /// </summary>
        private void CheckAndSetActiveDirectoryServiceModuleEvent()
        {
            if (!directoryServiceModuleAvailableEvent.WaitOne(0) &&
                activeDirectoryServiceModule != null && activeDirectoryServiceModule.IsConnected && activeDirectoryServiceModule.IsAvailable)
            {
                directoryServiceModuleAvailableEvent.Set();
            }
        }

        private void ActiveDirectoryServiceModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // Only a change to connected triggers a check; a disconnect does not clear the flag.
            if (e.Entity.IsConnected)
            {
                CheckAndSetActiveDirectoryServiceModuleEvent();
            }
        }

        private void ActiveDirectoryServiceModule_OnStatusChanged(object sender, StatusEventArgs e)
        {
            if (IsModuleAvailableStatusTrue(e.Status))
            {
                CheckAndSetActiveDirectoryServiceModuleEvent();
            }
        }

        private void ActiveDirectoryServiceModule_OnConfigClientAccessPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            // Only acquiring the configclient_access privilege sets the flag; losing it, or any
            // other privilege change, leaves the flag unchanged.
            if (e.Privilege.Name == "configclient_access" && e.Privilege.IsAcquired)
            {
                configAccessPrivilegeEvent.Set();
            }
        }

        private void ClientSdk_OnConnectionStatusChanged(object sender, ConnectionStatusArgs args)
        {
            switch (args.NewConnectionStatus)
            {
                case ConnectionStatus.PendingConnection:
                    // PendingConnection counts as connected. The flag only shows that the protocol
                    // link is up, not that any module is ready.
                    sparkProtocolConnectedEvent.Set();
                    break;

                case ConnectionStatus.TryingToConnect:
                    // A new attempt clears every flag except the connection-error one, so waiters
                    // block until this attempt reports its own progress.
                    sparkProtocolConnectedEvent.Reset();
                    sparkProtocolDisconnectedEvent.Reset();
                    authenticationModuleAvailableEvent.Reset();
                    directoryServiceModuleAvailableEvent.Reset();
                    userSessionAvailableEvent.Reset();
                    configAccessPrivilegeEvent.Reset();
                    otherConfigClientModuleAppearedEvent.Reset();
                    break;

                case ConnectionStatus.Disconnected:
                    // The tracked modules, the session and the error are cleared for the next
                    // connection; then the disconnect flag that releases Logout is set.
                    UnsetActiveAuthenticationModule();
                    UnsetActiveDirectoryServiceModule();
                    SetCurrentUserSession(null);
                    connectionError = ConnectionError.NoError;
                    sparkProtocolDisconnectedEvent.Set();
                    break;
            }
        }

        private void ClientSdk_OnConnectionError(object sender, ConnectionErrorArgs args)
        {
            // The error is stored before the event is set, so a thread woken by the event reads
            // this error.
            connectionError = args.ConnectionError;
            sparkProtocolConnectionErrorEvent.Set();
        }

        private void ClientSdk_OnModuleAppear(object sender, ModuleEventArgs e)
        {
            // A module that implements both interfaces is handled only as an authentication
            // module.
            if (e.Module is IAuthenticationModule)
            {
                SetActiveAuthenticationModule(e.Module as IAuthenticationModule);
            }
            else if (e.Module is IDirectoryServiceModule)
            {
                SetActiveDirectoryServiceModule(e.Module as IDirectoryServiceModule);
            }
        }

        private void ClientSdk_OnModuleExpire(object sender, ModuleEventArgs e)
        {
            // Only the tracked instance with the same Uid is dropped, and its availability flag
            // stays set; the expiry of any other module is ignored.
            if (activeAuthenticationModule != null && activeAuthenticationModule.Uid == e.Module.Uid)
            {
                UnsetActiveAuthenticationModule();
            }
            else if (activeDirectoryServiceModule != null && activeDirectoryServiceModule.Uid == e.Module.Uid)
            {
                UnsetActiveDirectoryServiceModule();
            }
        }

        protected void ClientSdk_OnNodeIsConnectedChanged(object sender, NodeEventArgs e)
        {
            // This class does not attach this handler itself. It raises the flag for another
            // connected node of type Argo Config, one whose Uid is not this client's own. The flag
            // is cleared only when a new connection attempt starts.
            if (e.Node.Type == "Argo Config" &&
                e.Node.Uid != clientSdk.ClientUid &&
                e.Node.IsConnected &&
                !otherConfigClientModuleAppearedEvent.WaitOne(0))
            {
                otherConfigClientModuleAppearedEvent.Set();
            }
        }

        #endregion Tracking methods

        private bool IsModuleAvailableStatusTrue(IStatus status)
        {
            // A null status gives false; otherwise the status must be named available and its
            // boolean value must be true.
            return status != null && status.Name == "available" && status.GetBooleanValue(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // SuppressFinalize tells the runtime that no finalizer run is needed once managed
            // clean-up is done.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes any later Dispose call do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    clientSdk.OnConnectionStatusChanged -= ClientSdk_OnConnectionStatusChanged;
                    // Unhooking from the SDK stops its events from reaching handlers whose wait
                    // handles are about to be closed.
                    clientSdk.OnConnectionError -= ClientSdk_OnConnectionError;
                    clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
                    clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;

                    // Module handlers are removed too, so the active modules no longer hold
                    // delegates that point back to this object.
                    UnsetActiveAuthenticationModule();
                    UnsetActiveDirectoryServiceModule();

                    sparkProtocolConnectedEvent.Close();
                    sparkProtocolConnectedEvent.Dispose();
                    sparkProtocolConnectionErrorEvent.Close();
                    sparkProtocolConnectionErrorEvent.Dispose();
                    sparkProtocolDisconnectedEvent.Close();
                    sparkProtocolDisconnectedEvent.Dispose();
                    authenticationModuleAvailableEvent.Close();
                    authenticationModuleAvailableEvent.Dispose();
                    directoryServiceModuleAvailableEvent.Close();
                    directoryServiceModuleAvailableEvent.Dispose();
                    userSessionAvailableEvent.Close();
                    userSessionAvailableEvent.Dispose();
                    configAccessPrivilegeEvent.Close();
                    configAccessPrivilegeEvent.Dispose();
                    otherConfigClientModuleAppearedEvent.Close();
                    otherConfigClientModuleAppearedEvent.Dispose();

                    // Clears the session reference inherited from the base class.
                    currentUserSession = null;
                }

                // These fields are set to null whether or not disposing is true.
                sparkProtocolConnectedEvent = null;
                sparkProtocolConnectionErrorEvent = null;
                sparkProtocolDisconnectedEvent = null;
                authenticationModuleAvailableEvent = null;
                directoryServiceModuleAvailableEvent = null;
                userSessionAvailableEvent = null;
                configAccessPrivilegeEvent = null;
                otherConfigClientModuleAppearedEvent = null;

                disposed = true;
            }
        }
        #endregion IDisposable Members
    }
}
