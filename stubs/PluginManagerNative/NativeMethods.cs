// Stand-in for the native plug-in manager (C++ DLL with discovery plug-ins, not in the repository): it "finds"
// the devices of its own configuration (PluginManagerNative.config.xml) and reports them through the native callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Spark.Interop.PluginManager.Wrapper
{
    public static unsafe class NativeMethods
    {
        /// <summary>
        /// State of one native discovery client. The lock is held while the callback runs, so clearing
        /// the callback waits for a report in progress.
        /// </summary>
        private class ClientState
        {
            public readonly object Lock = new object();
            /// <summary>
            /// The registered callback, a cdecl function int(DiscoveryResult_struct* result, void* context)
            /// called once per found device; its return value is ignored.
            /// </summary>
            public IntPtr Callback;
            public IntPtr Context;
        }

        public static string[] GetAvailableDiscoveryProtocols()
        {
            PluginManagerConfiguration.Load(out var protocols, out _);
            return protocols;
        }

        public static DiscoveryClientWrapper* CreateDiscoveryClient()
        {
            var wrapper = (DiscoveryClientWrapper*)Marshal.AllocHGlobal(sizeof(DiscoveryClientWrapper));
            wrapper->Client = GCHandle.ToIntPtr(GCHandle.Alloc(new ClientState()));
            return wrapper;
        }

        private static ClientState State(DiscoveryClientWrapper* client)
        {
            return (ClientState)GCHandle.FromIntPtr(client->Client).Target;
        }

        public static void SetCallback(DiscoveryClientWrapper* client, IntPtr callback, void* context)
        {
            var state = State(client);
            lock (state.Lock)
            {
                state.Callback = callback;
                state.Context = (IntPtr)context;
            }
        }

        public static void ClearCallback(DiscoveryClientWrapper* client)
        {
            var state = State(client);
            lock (state.Lock)
            {
                state.Callback = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Starts a search and returns at once. On a worker thread every configured device of the requested
        /// protocols is reported once (they are on this machine, so each binding reaches them), until
        /// maxResults (0: no limit) devices are reported, the duration (ms; 0: until stopped) has passed or the callback is cleared.
        /// </summary>
        public static void Find(DiscoveryClientWrapper* client, string[] bindings, string[] protocols, uint duration, uint maxResults)
        {
            var state = State(client);
            PluginManagerConfiguration.Load(out _, out var devices);
            var found = devices.Where(d => protocols.Contains(d.Protocol, StringComparer.OrdinalIgnoreCase)).ToList();
            var deadline = duration == 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(duration);

            var worker = new Thread(() =>
            {
                var reported = 0u;
                foreach (var device in found)
                {
                    if ((maxResults != 0 && reported >= maxResults) || DateTime.UtcNow > deadline)
                    {
                        break;
                    }
                    lock (state.Lock)
                    {
                        if (state.Callback == IntPtr.Zero)
                        {
                            break;
                        }
                        Report(state, device);
                        reported++;
                    }
                }
            }) { IsBackground = true, Name = "PluginManagerNative discovery" };
            worker.Start();
        }

        /// <summary>
        /// Builds the native result in unmanaged memory, calls back and frees it.
        /// </summary>
        private static void Report(ClientState state, ConfiguredDevice device)
        {
            var allocated = new List<IntPtr>();
            sbyte* str(string s)
            {
                var bytes = Encoding.UTF8.GetBytes(s ?? "");
                var p = Marshal.AllocHGlobal(bytes.Length + 1);
                Marshal.Copy(bytes, 0, p, bytes.Length);
                Marshal.WriteByte(p, bytes.Length, 0);
                allocated.Add(p);
                return (sbyte*)p;
            }
            sbyte** array(IEnumerable<string> items, int count)
            {
                var p = Marshal.AllocHGlobal(IntPtr.Size * Math.Max(count, 1));
                allocated.Add(p);
                var i = 0;
                foreach (var item in items)
                {
                    ((sbyte**)p)[i++] = str(item);
                }
                return (sbyte**)p;
            }

            try
            {
                var result = new DiscoveryResult_struct
                {
                    DiscoveryProtocol = str(device.Protocol),
                    VendorName = str(device.VendorName),
                    ModelName = str(device.ModelName),
                    ModelNumber = str(device.ModelNumber),
                    FriendlyName = str(device.FriendlyName),
                    PresentationUrl = str(device.PresentationUrl),
                    SerialNumber = str(device.SerialNumber),
                    IPAddresses = array(device.IPAddresses, device.IPAddresses.Length),
                    IPAddressesCount = device.IPAddresses.Length,
                    AdditionalInfoKeys = array(device.AdditionalInfo.Select(kv => kv.Key), device.AdditionalInfo.Length),
                    AdditionalInfoValues = array(device.AdditionalInfo.Select(kv => kv.Value), device.AdditionalInfo.Length),
                    AdditionalInfoCount = device.AdditionalInfo.Length,
                };
                for (var i = 0; i < 6 && i < device.MACAddress.Length; i++)
                {
                    result.MACAddress[i] = device.MACAddress[i];
                }
                ((delegate* unmanaged[Cdecl]<DiscoveryResult_struct*, void*, int>)state.Callback)(&result, (void*)state.Context);
            }
            finally
            {
                allocated.ForEach(Marshal.FreeHGlobal);
            }
        }

        /// <summary>
        /// Frees a native object made here (size as the caller's C++ delete passes it).
        /// </summary>
        public static void delete(void* pointer, ulong size)
        {
            var client = (DiscoveryClientWrapper*)pointer;
            GCHandle.FromIntPtr(client->Client).Free();
            Marshal.FreeHGlobal((IntPtr)pointer);
        }
    }
}
