using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("77db970f-6276-48ba-ba28-070143b4392c")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIDevice1
        : IDXGIDevice
    {
        [PreserveSig]
        DXGIReturn SetMaximumFrameLatency(uint maxLatency);

        [PreserveSig]
        DXGIReturn GetMaximumFrameLatency(out uint maxLatency);
    }
}
