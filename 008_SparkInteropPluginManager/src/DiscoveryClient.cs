/*
 * Turns native discovery results into managed events and owns the native client.
 * DiscoveryDeviceFound takes a native result struct, converts it and raises OnDiscoveryResult to
 * subscribers. AvailableProtocols is fetched again on each read. Both Dispose overloads lead to
 * Cleanup, which clears the native callback, deletes the native client and then frees the callback
 * handle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Spark.Interop.PluginManager.Wrapper;

namespace Spark.Interop.PluginManager
{
    public partial class DiscoveryClient : IDisposable
    {
        public event DeviceFoundHandler OnDiscoveryResult;
        
        public string[] AvailableProtocols
        {
            get { return GetAvailableProtocols(); }
        }

        /// <summary>
        /// Always returns 0; a null struct or a failed conversion simply raises no event.
        /// </summary>
        private unsafe int DiscoveryDeviceFound(DiscoveryResult_struct* result, void* context)
        {
            if (result != null)
            {
                var discoveryResult = Convert.ToDiscoveryResult(result);
                if (discoveryResult != null)
                {
                    FireOnDiscoveryResult(discoveryResult);
                }
            }

            return 0;
        }

        private void FireOnDiscoveryResult(DiscoveryResult result)
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // causing a null invocation.
            var handler = OnDiscoveryResult;
            var arg = new DiscoveryResultArgs(result);
            if (handler != null)
            {
                handler(this, arg);
            }
        }

        private unsafe DiscoveryClientWrapper* m_discoveryClient;
        private readonly NativeDiscoveryDeviceFound nativeDiscoveryDeviceFound;
        private GCHandle nativeDiscoveryDeviceFoundHandle;

        private void Cleanup()
        {
            unsafe
            {
                if (this.m_discoveryClient != null)
                {
                    DiscoveryClientWrapper* client = this.m_discoveryClient;
                    // The callback is cleared before the object is deleted, so nothing calls back
                    // into a freed client.
                    NativeMethods.ClearCallback(client);
                    NativeMethods.delete(client, 8ul);
                    // Setting null makes a repeated Cleanup or Dispose skip the native delete.
                    this.m_discoveryClient = null;
                }
                if (this.nativeDiscoveryDeviceFoundHandle.IsAllocated)
                {
                    // The handle is freed only after the native callback has been cleared.
                    this.nativeDiscoveryDeviceFoundHandle.Free();
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            this.Cleanup();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
