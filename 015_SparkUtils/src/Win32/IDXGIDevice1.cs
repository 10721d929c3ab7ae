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
        // Vtable slots 7 to 11, IDXGIDevice's, in declaration order: the dual layout's seven
        // leading slots stand only for IUnknown and IDXGIObject, so the two below take 12 and 13.
        void _GetAdapter();
        void _CreateSurface();
        void _QueryResourceResidency();
        void _SetGPUThreadPriority();
        void _GetGPUThreadPriority();
        [PreserveSig]
        DXGIReturn SetMaximumFrameLatency(uint maxLatency);

        [PreserveSig]
        DXGIReturn GetMaximumFrameLatency(out uint maxLatency);
    }
}
