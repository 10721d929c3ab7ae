using System.Runtime.InteropServices;
using Spark.Interop.PluginManager.Wrapper;

namespace Spark.Interop.PluginManager
{
    public delegate void DeviceFoundHandler(object sender, DiscoveryResultArgs e);

    /// <summary>
    /// The managed side of the native "device found" callback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int NativeDiscoveryDeviceFound(DiscoveryResult_struct* result, void* context);
}
