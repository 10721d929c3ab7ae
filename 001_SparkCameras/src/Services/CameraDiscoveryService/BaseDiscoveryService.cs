/*
 * Runs one network camera search at a time across a set of protocol plugins and reports each
 * accepted device to subscribers. StartDiscovery picks the plugins and network addresses,
 * normalizes the criteria, subscribes to each plugin's device event and arms a timeout timer.
 * Plugin_NewDiscoveredDeviceReceived filters and deduplicates every device, then starts a task
 * that queries the device before raising NewDiscoveredDeviceReceived. StopDiscovery, whether
 * called by the user or by the timer, cancels those tasks, detaches and stops the plugins and
 * returns the service to Stopped. IPv4 link-local addresses are added to network cards at
 * construction and at each start, and are removed again on Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using log4net;
using Topics.Radical.Linq;
using Topics.Radical.Windows.Presentation.Boot;
using Spark.DAL.ObjectModel;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Net;
using Spark.Utils.Win32;


namespace Spark.Cameras.Services.CameraDiscoveryService
{
    /// <summary>
    /// Discovery moves through the cycle Stopped, Starting, Running, Stopping and back to Stopped,
    /// and discoveryStatusLock guards every change. A start is only accepted from Stopped, and a
    /// stop is only accepted from Running.
    /// </summary>
    [DisableAutomaticRegistration]
    public class BaseDiscoveryService : IDiscoveryService, IDisposable
    {
        #region embedded types

        /// <summary>
        /// Pairs an accepted device with the task that queries it, so the timeout path can wait for
        /// every query to finish before stopping.
        /// </summary>
        protected class DiscoveredDeviceElement
        {
            public DiscoveredDevice Device { get; set; }

            /// <summary>
            /// Assigned after the element is already in devicesInfo, and created with the run's
            /// cancellation token. If the token is cancelled before the task is scheduled, the task
            /// ends Canceled without running.
            /// </summary>
            public Task AsyncRequestsTask { get; set; }
        }

        /// <summary>
        /// Starting and Stopping are transient states set while the plugins are being started or
        /// stopped. IsRunning reports true only for Running.
        /// </summary>
        protected enum DiscoveryStatus
        {
            Starting,
            Running,
            Stopping,
            Stopped
        }

        #endregion

        #region fields

        private static readonly ILog log = LogManager.GetLogger(typeof(BaseDiscoveryService));

        /// <summary>
        /// Inclusive bounds enforced by the ApiRequestsTimeout setter; the default lies inside
        /// them.
        /// </summary>
        public const uint MIN_API_REQUEST_TIMEOUT = 1000u;
        public const uint MAX_API_REQUEST_TIMEOUT = 120000u;
        public const uint DEFAULT_API_REQUEST_TIMEOUT = 5000u;

        protected readonly ICameraFactory cameraFactory;
        /// <summary>
        /// lastDiscoveryUsedPlugins is the subset chosen by the last StartDiscovery. StopDiscovery
        /// detaches and stops exactly that subset, not the whole plugins list.
        /// </summary>
        protected List<IDiscoveryServicePlugin> plugins;
        protected List<IDiscoveryServicePlugin> lastDiscoveryUsedPlugins;
        /// <summary>
        /// Replaced on each start, and its VendorNames are lowered there so the event handler can
        /// compare them against lowered vendor names.
        /// </summary>
        protected DiscoveryCriteria criteria;
        /// <summary>
        /// Holds one element per accepted device of the current run. Access goes through
        /// devicesInfoLock, and the list is cleared at every start, so duplicates are only detected
        /// within a single run.
        /// </summary>
        protected List<DiscoveredDeviceElement> devicesInfo;
        protected ReaderWriterLockSlim devicesInfoLock;
        /// <summary>
        /// Cancelled by StopDiscovery and replaced at the next start, because a cancelled source
        /// cannot be reset.
        /// </summary>
        protected CancellationTokenSource asyncDeviceRequestsCancellationSource;
        /// <summary>
        /// Keys are the context values returned by AddIPAddress, which DeleteIPAddress needs to
        /// remove the address. The values are the addresses themselves; the last one seeds the
        /// search for the next card.
        /// </summary>
        protected Dictionary<UIntPtr, IPAddress> ipv4LinkLocalAddedAddresses;
        protected System.Timers.Timer discoveryTimeoutTimer;
        /// <summary>
        /// Lower-case product codes; devices whose product code matches one of them are dropped
        /// before they are recorded.
        /// </summary>
        protected string[] oldLegacyProcudtCodes;

        protected uint apiRequestsTimeout;
        /// <summary>
        /// A new value is issued at every start and captured by each device task, so results from
        /// an earlier run are not reported under a later one.
        /// </summary>
        protected Guid discoveryId;

        protected DiscoveryStatus discoveryStatus;
        protected ReaderWriterLockSlim discoveryStatusLock;

        private bool disposed;

        #endregion

        #region .ctors

        public BaseDiscoveryService(ICameraFactory cameraFactory)
        {
            this.cameraFactory = cameraFactory;
            plugins = new List<IDiscoveryServicePlugin>();
            lastDiscoveryUsedPlugins = null;
            criteria = new DiscoveryCriteria();
            devicesInfo = new List<DiscoveredDeviceElement>();
            // Recursion is allowed on both locks, so a thread that already holds a lock can enter
            // it again without an exception.
            devicesInfoLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            asyncDeviceRequestsCancellationSource = new CancellationTokenSource();
            ipv4LinkLocalAddedAddresses = new Dictionary<UIntPtr, IPAddress>();

            discoveryTimeoutTimer = new System.Timers.Timer();
            // AutoReset is true, but the Elapsed handler disables the timer as its first step, so
            // a timeout fires once per start.
            discoveryTimeoutTimer.AutoReset = true;
            discoveryTimeoutTimer.Elapsed += DiscoveryTimeoutTimer_OnElapsed;

            discoveryStatus = DiscoveryStatus.Stopped;
            discoveryStatusLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            apiRequestsTimeout = DEFAULT_API_REQUEST_TIMEOUT;

            // Lowered at build time to match the ToLowerInvariant comparison in the device
            // handler.
            oldLegacyProcudtCodes = new[]
            {
                "SR-C-F21100".ToLowerInvariant(),
                "SR-C-F22100-V".ToLowerInvariant(),
                "SR-C-F23120-V".ToLowerInvariant(),
                "SR-C-F24110-FV".ToLowerInvariant(),
                "SR-C-F25100-V".ToLowerInvariant(),
                "Spark SR-C-F26110".ToLowerInvariant()
            };

            discoveryId = Guid.Empty;
            disposed = false;

            // A failure here is only logged, so the service can still be built on a host where no
            // address can be added. StartDiscovery tries again.
            try
            {
                AddIpv4LinkLocalAddress();
            }
            catch (Exception e)
            {
                log.Error(string.Format("Error while adding link local ip addresses. Details {0}", e.Message), e);
            }
        }

        #endregion

        #region properties

        public virtual ICredentials Credentials { get; set; }

        public virtual uint ApiRequestsTimeout
        {
            get { return apiRequestsTimeout; }

            set
            {
                // Values outside the constants throw and leave the old value unchanged. For
                // example, 500 throws, while 1000 and 120000 are both accepted.
                if (value < MIN_API_REQUEST_TIMEOUT || value > MAX_API_REQUEST_TIMEOUT)
                {
                    throw new ArgumentOutOfRangeException("ApiRequestsTimeout", value,
                        string.Format(
                            "Value {0} is not a valid value for ApiRequestsTimeout. Accepted value are into the range [{1},{2}]",
                            value, MIN_API_REQUEST_TIMEOUT, MAX_API_REQUEST_TIMEOUT));
                }

                apiRequestsTimeout = value;
            }
        }

        public virtual string[] AvailableProtocols
        {
            get
            {
                // Only this getter, StartDiscovery and StopDiscovery check the disposed flag.
                if (disposed)
                    throw new ObjectDisposedException(ToString());

                return plugins.Select(p => p.Protocol).ToArray();
            }
        }

        public virtual NetworkBinding[] AvailableNetworkBindings
        {
            get
            {
                // Enumerated fresh on every read, so cards that come up later are picked up both
                // by a new discovery and by the link-local step. Each binding is built with a null
                // second argument.
                return
                    NetworkInterface.GetAllNetworkInterfaces()
                        .Where(
                            a =>
                                NetworkConfiguration.CheckNetworkInterfaceIpSupport(
                                    a, true, false, true))
                        .Select(nic => new NetworkBinding(nic, null))
                        .ToArray();
            }
        }

        public virtual bool IsRunning
        {
            get
            {
                // A read lock lets many callers query the status at once while excluding a
                // concurrent status change.
                discoveryStatusLock.EnterReadLock();

                try
                {
                    return discoveryStatus == DiscoveryStatus.Running;
                }
                finally
                {
                    discoveryStatusLock.ExitReadLock();
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Selects the addresses, plugins and criteria, starts every selected plugin and moves the
        /// status to Running. If any step throws, the status goes back to Stopped and the exception
        /// propagates.
        /// </summary>
        public virtual void StartDiscovery(IEnumerable<IPAddress> networkBindings, IEnumerable<string> protocols, DiscoveryCriteria criteria)
        {
            if (disposed)
                throw new ObjectDisposedException(ToString());

            // The upgradeable read lock makes the check and the change to Starting one atomic
            // step. Of two concurrent callers, the second sees Starting and gets
            // InvalidOperationException.
            discoveryStatusLock.EnterUpgradeableReadLock();

            try
            {
                if (discoveryStatus != DiscoveryStatus.Stopped)
                    throw new InvalidOperationException();

                discoveryStatusLock.EnterWriteLock();

                try
                {
                    discoveryStatus = DiscoveryStatus.Starting;
                }
                finally
                {
                    discoveryStatusLock.ExitWriteLock();
                }
            }
            finally
            {
                discoveryStatusLock.ExitUpgradeableReadLock();
            }

            try
            {
                // The new id is set before any plugin starts, so every event of this run is tagged
                // with it.
                discoveryId = Guid.NewGuid();

                log.InfoFormat("Starting discovery process (Id {0})", discoveryId);

                //reset the result list.
                devicesInfoLock.EnterWriteLock();

                try
                {
                    // Clearing the list means a device found in an earlier run is accepted and
                    // reported again.
                    devicesInfo.Clear();
                }
                finally
                {
                    devicesInfoLock.ExitWriteLock();
                }

                // The previous source may already be cancelled by the last stop. Without a fresh
                // one, every new device task would be cancelled at once.
                asyncDeviceRequestsCancellationSource = new CancellationTokenSource();

                //get the network bindings (ip addresses) to use in discovery operation.
                var bindings = networkBindings == null || networkBindings.None()
                    ? AvailableNetworkBindings.SelectMany(nb => nb.IpAddresses).ToArray()
                    : networkBindings;

                log.Info("Discovery will be performed on the following ip addresses:");
                bindings.ForEach(b => log.InfoFormat("IP address: {0}", b));

                // Runs again here so that cards added since construction also get a link-local
                // address. Cards that already report one are skipped.
                AddIpv4LinkLocalAddress();

                //accepted discovery criteria.
                this.criteria = criteria ?? new DiscoveryCriteria();
                // Replaces the list with a lowered copy, so the caller's list is not modified. For
                // example, "VendorX" becomes "vendorx", which a device reporting "VENDORX" then
                // matches.
                this.criteria.VendorNames = new List<string>((this.criteria.VendorNames.Select(vm => vm.ToLowerInvariant())));

                log.InfoFormat("Discovery Criteria - Duration (Timeout): {0} seconds - MaxResults: {1}",
                    (this.criteria.Duration / 1000d), this.criteria.MaxResults);
                if (this.criteria.VendorNames.Count > 0)
                {
                    log.InfoFormat("Discovery Criteria - we will take these vendors devices:",
                        (this.criteria.Duration / 1000d), this.criteria.MaxResults);
                    this.criteria.VendorNames.ForEach(v => log.InfoFormat("Vendor: {0}", v));
                }
                else
                {
                    log.Info("Discovery Criteria - there is no filter on the devices vendor.");
                }

                var exceptionList = new List<Exception>();

                //Selects the desiderd protocols if any otherwise use all of them.
                lastDiscoveryUsedPlugins = (protocols == null || (protocols != null && protocols
                    .None()))
                    ? plugins
                    : plugins.Where(p => protocols.Contains(p.Protocol)).ToList();

                lastDiscoveryUsedPlugins.ForEach(plugin =>
                {
                    log.InfoFormat("Starting discovery for '{0}' protocol...", plugin.Protocol);

                    try
                    {
                        //to store the discovery result we subscribe allways to the plugin events: 
                        plugin.NewDiscoveredDeviceReceived += Plugin_NewDiscoveredDeviceReceived;

                        //start the discovery with desiderd network bindings and criteria.
                        plugin.StartDiscovery(bindings, this.criteria);

                        log.InfoFormat("Discovery successfully started for '{0}' protocol.", plugin.Protocol);
                    }
                    catch (Exception ex)
                    {
                        exceptionList.Add(ex);
                        log.Error(string.Format("Error while starting discovery for '{0}' protocol.", plugin.Protocol), ex);
                    }
                });

                // Partial failures are only logged. The start fails only when every selected
                // plugin failed, and that also covers zero selected plugins, since 0 equals 0.
                if (exceptionList.Count == lastDiscoveryUsedPlugins.Count)
                    throw new AggregateException("All the discovery protocols plugins failed to start.", exceptionList);

                //start the timeout timer.
                if (this.criteria.Duration > 0)
                {
                    // Duration is in milliseconds, and 5 s of grace time is added for the last
                    // device queries. For example, a Duration of 30000 gives an interval of 35000
                    // ms. With a Duration of 0 or less, no timer runs and discovery lasts until
                    // StopDiscovery is called.
                    discoveryTimeoutTimer.Interval = this.criteria.Duration + 5000d;
                    discoveryTimeoutTimer.Start();
                }

                discoveryStatusLock.EnterWriteLock();

                try
                {
                    discoveryStatus = DiscoveryStatus.Running;
                }
                finally
                {
                    discoveryStatusLock.ExitWriteLock();
                }

                // Subscribers are notified only after the status is Running, so IsRunning is
                // already true inside their handler.
                FireDiscoveryStarted();
            }
            catch (Exception)
            {
                // This path catches failures from the whole start sequence, including the
                // AggregateException thrown above, so a failed start never leaves the status at
                // Starting.
                discoveryTimeoutTimer.Stop();
                asyncDeviceRequestsCancellationSource.Cancel();

                if (lastDiscoveryUsedPlugins != null)
                {
                    lastDiscoveryUsedPlugins.ForEach(plugin =>
                    {
                        try
                        {
                            plugin.NewDiscoveredDeviceReceived -= Plugin_NewDiscoveredDeviceReceived;

                            plugin.StopDiscovery();
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("Error while stopping discovery for '{0}' protocol.", plugin.Protocol), ex);
                        }
                    });
                }

                discoveryStatusLock.EnterWriteLock();

                try
                {
                    discoveryStatus = DiscoveryStatus.Stopped;
                }
                finally
                {
                    discoveryStatusLock.ExitWriteLock();
                }

                throw;
            }
        }

        public virtual void StopDiscovery()
        {
            StopDiscovery(false);
        }

        /// <summary>
        /// When the argument is true, the method waits for every device task before stopping the
        /// plugins. The timer path passes true, and the public overload passes false.
        /// </summary>
        protected void StopDiscovery(bool waitForAllApiCallsTasksToTerminate)
        {
            if (disposed)
                throw new ObjectDisposedException(ToString());

            discoveryStatusLock.EnterUpgradeableReadLock();

            try
            {
                // Throws when the status is not Running, for example when the timer fires after a
                // manual stop.
                if (discoveryStatus != DiscoveryStatus.Running)
                    throw new InvalidOperationException();

                discoveryStatusLock.EnterWriteLock();

                try
                {
                    discoveryStatus = DiscoveryStatus.Stopping;
                }
                finally
                {
                    discoveryStatusLock.ExitWriteLock();
                }
            }
            finally
            {
                discoveryStatusLock.ExitUpgradeableReadLock();
            }

            log.InfoFormat("Stopping discovery process (Id {0})", discoveryId);

            if (discoveryTimeoutTimer.Enabled)
                discoveryTimeoutTimer.Stop();

            // Cancellation keeps tasks that have not started from running. Tasks already running
            // see it at their IsCancellationRequested checks and return without reporting.
            asyncDeviceRequestsCancellationSource.Cancel();

            if (waitForAllApiCallsTasksToTerminate)
                WaitForAllApiCallsTasksToTerminate();

            //Unsubscribes allways from plugins event and stop each discovery.
            lastDiscoveryUsedPlugins.ForEach(plugin =>
            {
                log.InfoFormat("Stopping discovery for '{0}' protocol...", plugin.Protocol);

                try
                {
                    plugin.NewDiscoveredDeviceReceived -= Plugin_NewDiscoveredDeviceReceived;

                    plugin.StopDiscovery();

                    log.InfoFormat("Discovery successfully stopped for '{0}' protocol.", plugin.Protocol);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Error while stopping discovery for '{0}' protocol.", plugin.Protocol), ex);
                }
            });

            discoveryStatusLock.EnterWriteLock();

            try
            {
                discoveryStatus = DiscoveryStatus.Stopped;
            }
            finally
            {
                discoveryStatusLock.ExitWriteLock();
            }

            FireDiscoveryStopped();
        }

        /// <summary>
        /// Plugins may raise this event from their own threads, so all access to devicesInfo goes
        /// through devicesInfoLock.
        /// </summary>
        protected virtual void Plugin_NewDiscoveredDeviceReceived(object sender, DiscoveredDeviceEventArgs e)
        {
            //To discard spureus events after disposal of the object.
            if (disposed)
                return;

            log.DebugFormat("Device Discovered - {0}", e.Device);

            try
            {
                // With an empty vendor list, every vendor is accepted. Otherwise the lowered
                // vendor name must appear in the lowered criteria list.
                if (criteria.VendorNames.Any() &&
                    !criteria.VendorNames.Contains(e.Device.VendorName.ToLowerInvariant()))
                {
                    return;
                }

                if (oldLegacyProcudtCodes.Contains(e.Device.ProductCode.ToLowerInvariant()))
                {
                    return;
                }

                //We build the discovered device information data structure and we check
                //also if a device with same mac addrress has been already discovered from a 
                //previous discovery process.
                var deviceInfo = new DiscoveredDeviceElement();

                //We check if the device was already present before adding it.
                devicesInfoLock.EnterUpgradeableReadLock();

                try
                {
                    // Devices whose MAC address is PhysicalAddress.None skip the duplicate check,
                    // so each such event adds a new element.
                    if (e.Device.MacAddress != PhysicalAddress.None
                        && devicesInfo.FirstOrDefault(d => d.Device.MacAddress.Equals(e.Device.MacAddress)) != null)
                    {
                        log.DebugFormat("Device already added to discovered devices - {0}", e.Device);

                        return;
                    }

                    //Add the device to the discovered dervices list
                    devicesInfoLock.EnterWriteLock();

                    try
                    {
                        deviceInfo.Device = e.Device;

                        devicesInfo.Add(deviceInfo);
                    }
                    finally
                    {
                        devicesInfoLock.ExitWriteLock();
                    }
                }
                finally
                {
                    devicesInfoLock.ExitUpgradeableReadLock();
                }

                //We start a task where we perform any API calls to the physical device to obtain some additional informations.
                //We log any exceptions and we do not propages them.
                var taskParam = new object[]
                {
                    discoveryId,
                    e.Device
                };

                // Exceptions inside the task are caught and logged, so the task never surfaces
                // them to WaitAll.
                deviceInfo.AsyncRequestsTask = Task.Factory.StartNew(
                    s =>
                    {
                        if (disposed)
                            return;

                        var po = s as object[];

                        if (po != null)
                        {
                            var taskDiscoveryId = (Guid)po[0];

                            var di = po[1] as DiscoveredDevice;

                            if (di != null)
                            {
                                if (asyncDeviceRequestsCancellationSource.IsCancellationRequested)
                                {
                                    log.DebugFormat("Async request task cancelled for device {0}.", di);

                                    return;
                                }

                                try
                                {
                                    //Add credentials if present (this trigger a lazy http client creation).
                                    di.Credentials = Credentials;

                                    //Try to use the lazy http client to make some api calls on the device.
                                    //Just call a very fast API call on the device in order to force the client to be created.
                                    var cam = di.DeviceDto;

                                    if (asyncDeviceRequestsCancellationSource.IsCancellationRequested)
                                    {
                                        log.DebugFormat("Async request task cancelled for device {0}.", di);

                                        return;
                                    }

                                    // Example: a device found in run A finishes its query after
                                    // run B has started. The ids differ, so the result is logged
                                    // and dropped.
                                    if (discoveryId != taskDiscoveryId)
                                    {
                                        log.DebugFormat("Cannot notify discovery results for discoveryId {0} because it refers to previous discovery operation with id {1} - Device {2}.", discoveryId, taskDiscoveryId, di);

                                        return;
                                    }

                                    // Raised on the task's thread, not on the thread that started
                                    // discovery.
                                    FireNewDiscoveredDeviceReceived(new DiscoveredDeviceEventArgs(di));
                                }
                                catch (Exception ex)
                                {
                                    di.Status = DiscoveredDeviceStatus.GenericError;

                                    log.Error(
                                        string.Format(
                                            "Error while processing device {0} to obtain firmware version. Details: {1}",
                                            di, ex.Message), ex);
                                }
                            }
                        }
                    },
                    taskParam,
                    asyncDeviceRequestsCancellationSource.Token);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error while processing device {0} to obtain firmware version. Details: {1}", e.Device, ex.Message), ex);
            }
        }

        #region add and removal of link local address

        /// <summary>
        /// Picks a random starting address so that separate hosts are less likely to probe the same
        /// address first.
        /// </summary>
        protected virtual void AddIpv4LinkLocalAddress()
        {
            var rnd = new Random(DateTime.UtcNow.Millisecond);

            var ipAdressBytes = IPAddressExtensions.LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS.GetAddressBytes();
            // Only the last two bytes are randomized, and the first two come from
            // LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS. Next(1, 5) gives 1 to 4 and Next(1, 10) gives 1
            // to 9; draws of 3 and 7 give the address x.y.3.7.
            ipAdressBytes[2] = (byte)rnd.Next(1, 5);
            ipAdressBytes[3] = (byte)rnd.Next(1, 10);

            var ip = new IPAddress(ipAdressBytes);

            AddIpv4LinkLocalAddress(ip);         
        }

        protected virtual void AddIpv4LinkLocalAddress(IPAddress startingIp)
        {
            if (startingIp == null)
                throw new ArgumentNullException("startingIp");

            // Addresses outside the usable link-local range throw before any card is touched.
            if (startingIp.IsLower(IPAddressExtensions.LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS) || 
                startingIp.IsGreater(IPAddressExtensions.LINK_LOCAL_MAX_USABLE_IPV4_ADDRESS))
            {
                throw new ArgumentOutOfRangeException("startingIp", startingIp, "");
            }

            //255.255.0.0 / 16
            var netmaskInt = IPAddressExtensions.LINK_LOCAL_SUBNET_IPV4_MASK_INT;

            //foreach on every nic present on the host, excluding any link local address
            //present on the nic.
            foreach (var nb in AvailableNetworkBindings)
            {
                if (!nb.HasIpv4LinkLocalAddress)
                {
                    // Every card starts from startingIp unless an earlier card has already
                    // received an address.
                    var ip = startingIp;

                    try
                    {
                        //Search for an ip address that isn't already used by the NIC.
                        if (ipv4LinkLocalAddedAddresses.Count > 0)
                        {
                            var lastAddedAddress = ipv4LinkLocalAddedAddresses.LastOrDefault();
                            if (lastAddedAddress.Value != null)
                            {
                                ip = lastAddedAddress.Value.Increment();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Initialized to the duplicate code so the loop body runs at least once.
                    int result = (int) ErrorCodes.ERROR_DUP_NAME;

                    while (result == (int) ErrorCodes.ERROR_DUP_NAME)
                    {
                        try
                        {
                            var linkLocalIp = FindFirstFreeIpv4LinkLocalAddress(ip);

                            if (linkLocalIp != IPAddress.None)
                            {
                                log.DebugFormat("Trying to add link local ip address {0} to NIC {1}...", linkLocalIp, nb.ConnectionName);

                                // GetAddressBytes returns the bytes in network order, and
                                // BitConverter keeps that byte layout in the uint, which is the
                                // layout the IP Helper API expects.
                                var ipInt = BitConverter.ToUInt32(linkLocalIp.GetAddressBytes(), 0);
                                
                                UIntPtr valContext;
                                UIntPtr valInstance;
                                
                                // The valContext output is the value DeleteIPAddress later needs
                                // to remove this address.
                                result = Iphlpapi.AddIPAddress(ipInt, netmaskInt, (uint) nb.AdapterIndex,
                                    out valContext, out valInstance);

                                if (result == (int) ErrorCodes.ERROR_SUCCESS)
                                {
                                    log.DebugFormat("Link local ip address {0} successfully added to NIC {1}.", linkLocalIp, nb.ConnectionName);

                                    // Only addresses that were actually added are recorded, so
                                    // Dispose removes only addresses this instance added.
                                    ipv4LinkLocalAddedAddresses.Add(valContext, linkLocalIp);
                                }
                                else if (result == (int) ErrorCodes.ERROR_DUP_NAME)
                                {
                                    log.WarnFormat("Cannot add link local ip address {0} to NIC {1}. The address is already in use on the network.", linkLocalIp, nb.ConnectionName);
                                    
                                    // Moves one address past the rejected start before probing
                                    // again.
                                    ip = ip.Increment();
                                }
                                else
                                {
                                    // Any other error code ends the loop for this card after being
                                    // logged; the address is not recorded.
                                    var errMessage = "NA";
                                    var win32Exception = new Win32Exception(result);
                                    if (win32Exception != null)
                                    {
                                        errMessage = win32Exception.Message;
                                    }

                                    log.ErrorFormat("Error while adding link local ip address {0} to NIC {1}. Error code {2} - {3}", linkLocalIp, nb.ConnectionName, result, errMessage);
                                }
                            }
                            else
                            {
                                log.ErrorFormat("FindFirstFreeIpv4LinkLocalAddress returned an IPAddress.None.");
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("Error while adding link local ip address to NIC {0}. Details: {1}", nb.ConnectionName, ex.Message), ex);

                            // An exception stops the attempts for this card only, and the loop
                            // goes on to the next card.
                            break;
                        }
                    }
                }
                else
                {
                    log.DebugFormat("Link local ip {0} is already present on NIC {1}, we don't need to add another link local address.", nb.LinkLocalAddresses.FirstOrDefault(), nb.ConnectionName);
                }
            }
        }

        /// <summary>
        /// Each failed delete is logged and does not stop the removal of the rest. The dictionary
        /// itself is not cleared.
        /// </summary>
        protected virtual void RemovePreviouslyAddedIpv4LinkLocalAddress()
        {
            try
            {
                foreach (var element in ipv4LinkLocalAddedAddresses)
                {
                    try
                    {
                        var result = Iphlpapi.DeleteIPAddress(element.Key);
                        if (result != (int)ErrorCodes.ERROR_SUCCESS)
                        {
                            var errMessage = "NA";
                            var win32Exception = new Win32Exception(result);
                            if (win32Exception != null)
                            {
                                errMessage = win32Exception.Message;
                            }

                            log.ErrorFormat("Error while deleting link local ip address {0}. Error code {1} - {2}", element.Value, result,
                                errMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error while deleting link local ip address {0}. Details: {1}", element.Value, ex.Message), ex);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region utilities

        /// <summary>
        /// Probes from the lowest usable link-local address.
        /// </summary>
        protected static IPAddress FindFirstFreeIpv4LinkLocalAddress()
        {
            return FindFirstFreeIpv4LinkLocalAddress(IPAddressExtensions.LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS);
        }

        /// <summary>
        /// Sends ARP requests from startingIp upward and returns the first address that gets no
        /// reply. Returns IPAddress.None when every address up to the maximum answers.
        /// </summary>
        protected static IPAddress FindFirstFreeIpv4LinkLocalAddress(IPAddress startingIp)
        {
            if (startingIp == null)
                throw new ArgumentNullException("startingIp");

            if (startingIp.IsLower(IPAddressExtensions.LINK_LOCAL_MIN_USABLE_IPV4_ADDRESS) || startingIp.IsGreater(IPAddressExtensions.LINK_LOCAL_MAX_USABLE_IPV4_ADDRESS))
            {
                throw new ArgumentOutOfRangeException("startingIp", startingIp, "");
            }

            var ip = startingIp;

            // A six-byte buffer, the size of an Ethernet MAC address, that SendARP fills with the
            // responder's address.
            var macAddr = new byte[6];
            for (var i = 0; i < macAddr.Length; i++)
            {
                macAddr[i] = 0xFF;
            }

            uint macInt = (UInt32)macAddr.Length;

            while (ip.IsLowerOrEqual(IPAddressExtensions.LINK_LOCAL_MAX_USABLE_IPV4_ADDRESS))
            {
                var ipInt = BitConverter.ToUInt32(ip.GetAddressBytes(), 0);

                log.DebugFormat("Probing if link local ip address {0} [uint value = {1}] is free...", ip, ipInt);

                // SendARP returns success only when a host answered for ipInt, and writes the MAC
                // length into macInt.
                int result = Iphlpapi.SendARP(ipInt, 0 /* zero to always use the interface that contains the link local address */, macAddr, ref macInt);
                // A reply with a non-empty MAC address means the address is taken, so the loop
                // probes the next one.
                if (result == (int) ErrorCodes.ERROR_SUCCESS && macInt > 0)
                {
                    //The ip isn't free - someone is using it - we test the next ip.
                    var mac = new PhysicalAddress(macAddr);
                    ip = ip.Increment();

                    log.DebugFormat("Link local ip address {0} is NOT free (it's used by an interface with MAC address {1}).", ip, mac.ToString('-'));
                }
                else
                {
                    //We received an not successful result ad we don't retry to find an address.
                    var errMessage = "NA";
                    // Any non-success code counts as free. A timeout with no ARP reply is the
                    // normal case for a free address.
                    var win32Exception = new Win32Exception(result);
                    if (win32Exception != null)
                    {
                        errMessage = win32Exception.Message;
                    }

                    log.WarnFormat("Error while probing if link local ip address {0} is free. Error code {1} - {2}", ip, result, errMessage);

                    log.InfoFormat("Link local ip address {0} is free.", ip);
                    
                    return ip;
                }
            }

            // Reached only when every address up to LINK_LOCAL_MAX_USABLE_IPV4_ADDRESS answered.
            return IPAddress.None;
        }

        #endregion

        protected void WaitForAllApiCallsTasksToTerminate()
        {
            // Holding the write lock blocks new devices from being added while the method waits.
            // The tasks never take this lock, so waiting on them while holding it cannot block
            // them.
            devicesInfoLock.EnterWriteLock();

            try
            {
                // WaitAll throws an AggregateException if any task ended Canceled, for example one
                // that was cancelled before it could start. The catch logs it and continues.
                Task.WaitAll(devicesInfo.Select(e => e.AsyncRequestsTask).Where(t => t != null).ToArray());
            }
            catch (Exception e)
            {
                log.Error(string.Format("Error while waiting for all the device async requests tasks to complete. Details {0}.", e.Message), e);
            }
            finally
            {
                devicesInfoLock.ExitWriteLock();
            }
        }

        #region events

        public event EventHandler DiscoveryStarted;
        public event EventHandler DiscoveryStopped;
        public event DiscoveredDeviceEventHandler NewDiscoveredDeviceReceived;

        /// <summary>
        /// Handlers run synchronously on the thread that calls these methods.
        /// </summary>
        protected void FireDiscoveryStarted()
        {
            if (DiscoveryStarted != null)
                DiscoveryStarted(this, EventArgs.Empty);
        }

        protected void FireDiscoveryStopped()
        {
            if (DiscoveryStopped != null)
                DiscoveryStopped(this, EventArgs.Empty);
        }

        protected void FireNewDiscoveredDeviceReceived(DiscoveredDeviceEventArgs e)
        {
            if (NewDiscoveredDeviceReceived != null)
                NewDiscoveredDeviceReceived(this, e);
        }

        /// <summary>
        /// Runs on a thread-pool thread when Duration plus the grace time has elapsed.
        /// </summary>
        private void DiscoveryTimeoutTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            discoveryTimeoutTimer.Enabled = false;

            var totalSecondsElapsed = (criteria.Duration/1000d);

            log.InfoFormat("Timeout of {0} seconds elapses on discovery process (Id {1}). Wait for all the API calls to terminate and than execute a StopDiscovery to simulate timeout.", totalSecondsElapsed, discoveryId);

            // Lets the queries already in flight report before the stop cancels the rest.
            // StopDiscovery(true) then waits again for any tasks that started in between.
            WaitForAllApiCallsTasksToTerminate();

            try
            {
                StopDiscovery(true);

                log.InfoFormat("Discovery process (Id {0}) successfully stopped after a timeout of {1} seconds.",
                    discoveryId, totalSecondsElapsed);
            }
            catch (Exception ex)
            {
                // An InvalidOperationException lands here when the discovery was already stopped
                // by hand before the timeout.
                log.Error("Error while stopping discovery process to simulate the timout.", ex);
            }
        }

        #endregion

        #endregion

        #region dispose

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the plugins, locks, timer and added addresses once. The flag set at the end
        /// makes later calls do nothing, and it is also what the device handler and tasks check to
        /// ignore late events.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (plugins != null)
                    {
                        // Each plugin is detached before it is disposed, so a plugin that raises
                        // an event while being disposed does not reach this service.
                        plugins.ForEach(plugin =>
                        {
                            //just to clean any present subscription
                            plugin.NewDiscoveredDeviceReceived -= Plugin_NewDiscoveredDeviceReceived;

                            var disposablePlugin = plugin as IDisposable;
                            if (disposablePlugin != null)
                                disposablePlugin.Dispose();
                        });

                        plugins.Clear();
                    }

                    if (lastDiscoveryUsedPlugins != null)
                        lastDiscoveryUsedPlugins.Clear();

                    devicesInfoLock.EnterWriteLock();

                    try
                    {
                        devicesInfo.Clear();
                    }
                    finally
                    {
                        devicesInfoLock.ExitWriteLock();
                    }

                    devicesInfoLock.Dispose();
                    discoveryStatusLock.Dispose();

                    discoveryTimeoutTimer.Elapsed -= DiscoveryTimeoutTimer_OnElapsed;
                    discoveryTimeoutTimer.Dispose();
                    
                    // Removes the link-local addresses added to the cards by the constructor and
                    // by StartDiscovery.
                    RemovePreviouslyAddedIpv4LinkLocalAddress();
                }

                // Cleared even when disposing is false, so the object holds no references to these
                // resources afterwards.
                plugins = null;
                lastDiscoveryUsedPlugins = null;
                devicesInfo = null;
                devicesInfoLock = null;
                discoveryStatusLock = null;
                discoveryTimeoutTimer = null;

                disposed = true;
            }
        }

        #endregion
    }
}
