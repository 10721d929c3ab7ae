/*
 * Adapts a DiscoveryClient to IDiscoveryServicePlugin for the one protocol fixed at construction.
 * StartDiscovery stops any earlier search, builds a fresh client, hooks its result event and calls
 * Find. Each result is copied into a new DiscoveredDevice, with the vendor name upper-cased (e.g.
 * "Spark" becomes "SPARK"), and raised through NewDiscoveredDeviceReceived. StopDiscovery and
 * Dispose unhook and dispose the current client, so at most one client exists at a time. After
 * Dispose, the public discovery calls throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Spark.Interop.PluginManager;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    /// <summary>
    /// Wrapper on top of <see cref="Spark.Interop.PluginManager.DiscoveryClient"/>.
    /// </summary>
    public class DiscoveryClientPlugin : IDiscoveryServicePlugin
    {
        #region Fields

        /// <summary>
        /// The discovery client.
        /// </summary>
        private DiscoveryClient discoveryClient;

        /// <summary>
        /// The disposed flag.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveryClientPlugin"/> class.
        /// </summary>
        /// <param name="protocol">The camera discovery protocol handled by the plugin.</param>
        public DiscoveryClientPlugin(string protocol)
        {
            // No client exists until StartDiscovery runs; the protocol is the only value kept for
            // the whole life of the plugin.
            Protocol = protocol;
            discoveryClient = null;
            disposed = false;
        }

        #endregion

        #region Property(ies)

        ///<summary>
        /// Gets the camera discovery protocol handled by the plugin.
        ///</summary>
        public string Protocol { get; protected set; }

        #endregion

        #region Method(s)

        ///<summary>
        /// Starts the camera discovery for the specified protocol.
        ///</summary>
        ///<param name="networkBindings">
        /// The network interfaces (on the host) which should be used for camera discovery. Every network interface will be used.
        ///</param>
        ///<param name="criteria">The filter criteria for device discovery.</param>
        public void StartDiscovery(IEnumerable<IPAddress> networkBindings, DiscoveryCriteria criteria)
        {
            // A disposed plugin cannot be restarted, and the check runs before any client is
            // created.
            if (disposed)
            {
                throw new ObjectDisposedException(ToString());
            }

            // Find takes a list, but this plugin always asks for just its own protocol; only
            // Duration and MaxResults pass from the criteria into FindCriteria.
            var protocols = new List<string>() { Protocol };
            var findCriteria = new FindCriteria()
            {
                Duration = criteria.Duration,
                MaxResults = criteria.MaxResults,
            };

            // Calling StartDiscovery twice tears down the first client before the second is built,
            // so the old search stops reporting and only one search runs.
            StopDiscovery();

            discoveryClient = new DiscoveryClient();
            // The handler is attached before Find, so results reported as soon as the search
            // begins are not lost.
            discoveryClient.OnDiscoveryResult += DiscoveryClient_OnDiscoveryResult;
            discoveryClient.Find(networkBindings, protocols, findCriteria);
        }

        ///<summary>
        /// Stops the camera discovery for the current protocol. Does nothing if discovery is not currently running.
        ///</summary>
        public void StopDiscovery()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ToString());
            }

            if (discoveryClient != null)
            {
                // Unhooking before Dispose means no result from the old client reaches
                // NewDiscoveredDeviceReceived once discovery has been stopped.
                discoveryClient.OnDiscoveryResult -= DiscoveryClient_OnDiscoveryResult;
                discoveryClient.Dispose();
                // Clearing the field makes a second StopDiscovery call do nothing.
                discoveryClient = null;
            }
        }

        /// <summary>
        /// Handles "OnDiscoveryResult" events of the discovery client.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">A <see cref="DiscoveryResultArgs"/> object which holds the discovered device information.</param>
        private void DiscoveryClient_OnDiscoveryResult(object sender, DiscoveryResultArgs e)
        {
            // Copy data into our own back because the concrete implementation under them may change over time.
            var discoveredDevice = new DiscoveredDevice()
            {
                Protocol = e.Result.DiscoveryProtocol,
                VendorName = e.Result.VendorName.ToUpperInvariant(),
                ModelName = e.Result.ModelName,
                ModelNumber = e.Result.ModelNumber,
                FriendlyName = e.Result.FriendlyName,
                PresentationUrl = e.Result.PresentationUrl,
                SerialNumber = e.Result.SerialNumber,
                IpAddresses = e.Result.IPAddresses,
                MacAddress = e.Result.MACAddress,
                AdditionalInfo = e.Result.AdditionalInfo
            };

            // Notify the client.
            FireNewDiscoveredDeviceReceived(new DiscoveredDeviceEventArgs(discoveredDevice));
        }

        #endregion

        #region Event(s) and event firing method(s)

        /// <summary>
        /// Occurs when a new device was discovered by the discovery service.
        /// </summary>
        public event DiscoveredDeviceEventHandler NewDiscoveredDeviceReceived;

        /// <summary>
        /// Fires the <see cref="NewDiscoveredDeviceReceived"/> event.
        /// </summary>
        /// <param name="e">A <see cref="DiscoveredDeviceEventArgs"/> object that contains the event data.</param>
        protected void FireNewDiscoveredDeviceReceived(DiscoveredDeviceEventArgs e)
        {
            if (NewDiscoveredDeviceReceived != null)
            {
                // Handlers run synchronously inside the client's OnDiscoveryResult callback, on
                // the thread that raised it, so a slow handler holds up that callback.
                NewDiscoveredDeviceReceived(this, e);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this object and, optionally, releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Set to <c>true</c> if called from the public <see cref="Dispose()"/> method, <c>false</c> if called from the destructor.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes Dispose run its clean-up once; managed clean-up happens only when
            // called with true.
            if (!disposed)
            {
                if (disposing)
                {
                    // Uses the same unhook-then-dispose order as StopDiscovery.
                    if (discoveryClient != null)
                    {
                        discoveryClient.OnDiscoveryResult -= DiscoveryClient_OnDiscoveryResult;
                        discoveryClient.Dispose();
                    }
                }

                // There are no unmanaged resources which need to be released.
                discoveryClient = null;

                // From here on StartDiscovery and StopDiscovery throw ObjectDisposedException.
                disposed = true;
            }
        }

        #endregion
    }
}
