/*
 * The rest of DiscoveryClient: the constructor creates the native client and registers the callback,
 * Find starts a search, GetAvailableProtocols lists the protocols of the loaded plug-ins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Spark.Interop.PluginManager.Wrapper;

namespace Spark.Interop.PluginManager
{
    public partial class DiscoveryClient
    {
        public unsafe DiscoveryClient()
        {
            this.nativeDiscoveryDeviceFound = new NativeDiscoveryDeviceFound(this.DiscoveryDeviceFound);
            // The handle keeps the delegate alive while the native client holds its function pointer.
            this.nativeDiscoveryDeviceFoundHandle = GCHandle.Alloc(this.nativeDiscoveryDeviceFound);
            this.m_discoveryClient = NativeMethods.CreateDiscoveryClient();
            NativeMethods.SetCallback(this.m_discoveryClient, Marshal.GetFunctionPointerForDelegate(this.nativeDiscoveryDeviceFound), null);
        }

        ~DiscoveryClient()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Starts a search on the given network bindings for the given protocols and returns at once;
        /// each found device raises OnDiscoveryResult.
        /// </summary>
        public unsafe void Find(IEnumerable<IPAddress> bindings, List<string> protocols, FindCriteria criteria)
        {
            if (this.m_discoveryClient == null)
            {
                throw new ObjectDisposedException(nameof(DiscoveryClient));
            }
            NativeMethods.Find(this.m_discoveryClient, bindings.Select(b => b.ToString()).ToArray(), protocols.ToArray(), criteria.Duration, criteria.MaxResults);
        }

        private string[] GetAvailableProtocols()
        {
            return PluginManager.AvailableDiscoveryProtocols;
        }
    }
}
