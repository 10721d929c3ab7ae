using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace Spark.Utils.Win32
{
    /// <summary>
    /// restricted adapter flags
    /// </summary>
    public enum DXGI_ADAPTER_FLAG : uint
    {
        DXGI_ADAPTER_FLAG_NONE = 0,
        DXGI_ADAPTER_FLAG_REMOTE = 1,
    }

    /// <summary>
    /// restricted access to resource
    /// </summary>
    public enum DXGI_CPU_ACCESS : uint
    {
        DXGI_CPU_ACCESS_NONE = 0,
        DXGI_CPU_ACCESS_DYNAMIC = 1,
        DXGI_CPU_ACCESS_READ_WRITE = 2,
        DXGI_CPU_ACCESS_SCRATCH = 3,
        DXGI_CPU_ACCESS_FIELD = 15, // DXGI_CPU_ACCESS_FIELD
    }

    /// <summary>
    /// Display Modes
    /// </summary>
    public enum DXGI_ENUM_MODES : uint
    {
        DXGI_ENUM_MODES_INTERLACED = 1U,
        DXGI_ENUM_MODES_SCALING = 2U,
    }

    /// <summary>
    /// frame statistics
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DXGI_FRAME_STATISTICS
    {
        public uint PresentCount;

        public uint PresentRefreshCount;

        public uint SyncRefreshCount;

        public long SyncQPCTime;

        public long SyncGPUTime;
    }

    /// <summary>
    /// gamma control settings
    /// </summary>
    public struct DXGI_GAMMA_CONTROL
    {
        public DXGI_RGB Scale;
        public DXGI_RGB Offset;
    }

    /// <summary>
    /// gamma curve capabilities
    /// </summary>
    public struct DXGI_GAMMA_CONTROL_CAPABILITIES
    {
        public bool ScaleAndOffsetSupported;

        public float MaxConvertedValue;

        public float MinConvertedValue;

        public uint NumGammaControlPoints;
    }

    /// <summary>
    /// map options
    /// </summary>
    [Flags]
    public enum DXGI_MAP : uint
    {
        DXGI_MAP_READ = 0x1U,
        DXGI_MAP_WRITE = 0x2U,
        DXGI_MAP_DISCARD = 0x4U,
    }

    /// <summary>
    /// mapping result
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DXGI_MAPPED_RECT
    {
        public int Pitch;

        public IntPtr Bits;
    }

    /// <summary>
    /// display mode description
    /// </summary>
    public struct DXGI_MODE_DESC
    {
        public uint Width;

        public uint Height;

        public DXGI_RATIONAL RefreshRate;

        /// <summary>
        /// display format
        /// </summary>
        public DXGI_FORMAT Format;

        public DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;

        public DXGI_MODE_SCALING Scaling;
    }

    /// <summary>
    /// display rotation mode
    /// </summary>
    public enum DXGI_MODE_ROTATION : int
    {
        DXGI_MODE_ROTATION_UNSPECIFIED = 0,
        DXGI_MODE_ROTATION_IDENTITY = 1,
        DXGI_MODE_ROTATION_ROTATE90 = 2,
        DXGI_MODE_ROTATION_ROTATE180 = 3,
        DXGI_MODE_ROTATION_ROTATE270 = 4,
    }

    /// <summary>
    /// display scaling mode
    /// </summary>
    public enum DXGI_MODE_SCALING : int
    {
        DXGI_MODE_SCALING_UNSPECIFIED = 0,
        DXGI_MODE_SCALING_CENTERED = 1,
        DXGI_MODE_SCALING_STRETCHED = 2,
    }

    /// <summary>
    /// display scanline mode
    /// </summary>
    public enum DXGI_MODE_SCANLINE_ORDER : int
    {
        DXGI_MODE_SCANLINE_ORDER_UNSPECIFIED = 0,
        DXGI_MODE_SCANLINE_ORDER_PROGRESSIVE = 1,
        DXGI_MODE_SCANLINE_ORDER_UPPER_FIELD_FIRST = 2,
        DXGI_MODE_SCANLINE_ORDER_LOWER_FIELD_FIRST = 3,
    }

    [Flags]
    public enum DXGI_MWA : uint
    {
        Zero = 0U,
        /// <summary>
        /// do not monitor a window
        /// </summary>
        NoWindowChanges = 1U,
        /// <summary>
        /// do not watch for Alt+Enter toggle key
        /// </summary>
        NoAltEnter = 2U,
        /// <summary>
        /// do not watch for PrintScreen key
        /// </summary>
        NoPrintScreen = 4U,
        DXGI_MWA_VALID = 7U, // DXGI_MWA_VALID
    }

    /// <summary>
    /// presentation options
    /// </summary>
    public enum DXGI_PRESENT : int
    {
        /// <summary>
        /// do not display anything
        /// </summary>
        DXGI_PRESENT_TEST = 1,
        /// <summary>
        /// do not sequence this frame
        /// </summary>
        DXGI_PRESENT_DO_NOT_SEQUENCE = 2,
        /// <summary>
        /// restart the presentation queue
        /// </summary>
        DXGI_PRESENT_RESTART = 4,
    }

    /// <summary>
    /// rational number
    /// </summary>
    public struct DXGI_RATIONAL
    {
        public uint Numerator;

        public uint Denominator;
    }

    /// <summary>
    /// resource residency values
    /// </summary>
    public enum DXGI_RESIDENCY : int
    {
        DXGI_RESIDENCY_FULLY_RESIDENT = 1,
        DXGI_RESIDENCY_RESIDENT_IN_SHARED_MEMORY = 2,
        DXGI_RESIDENCY_EVICTED_TO_DISK = 3,
    }

    /// <summary>
    /// DXGI Resource Priority
    /// </summary>
    public enum DXGI_RESOURCE_PRIORITY : uint
    {
        /// <summary>
        /// Lowest resource priority
        /// </summary>
        DXGI_RESOURCE_PRIORITY_MINIMUM = 0x28000000U,

        /// <summary>
        /// Below normal resource priority
        /// </summary>
        DXGI_RESOURCE_PRIORITY_LOW = 0x50000000U,

        /// <summary>
        /// Normal resource priority
        /// </summary>
        DXGI_RESOURCE_PRIORITY_NORMAL = 0x78000000U,

        /// <summary>
        /// Above normal resource priority
        /// </summary>
        DXGI_RESOURCE_PRIORITY_HIGH = 0xa0000000U,

        /// <summary>
        /// Highest resource priority
        /// </summary>
        DXGI_RESOURCE_PRIORITY_MAXIMUM = 0xc8000000U,
    }

    /// <summary>
    /// three floats for color intensities
    /// </summary>
    public struct DXGI_RGB
    {
        public float Red;

        public float Green;

        public float Blue;
    }

    /// <summary>
    /// format for sampling
    /// </summary>
    public struct DXGI_SAMPLE_DESC
    {
        public uint Count;

        public uint Quality;
    }

    public struct DXGI_SHARED_RESOURCE
    {
        public IntPtr Handle;
    }

    /// <summary>
    /// surface description
    /// </summary>
    public struct DXGI_SURFACE_DESC
    {
        public uint Width;

        public uint Height;

        public DXGI_FORMAT Format;

        public DXGI_SAMPLE_DESC SampleDesc;
    }

    /// <summary>
    /// swap chain description
    /// </summary>
    public struct DXGI_SWAP_CHAIN_DESC
    {
        public DXGI_MODE_DESC BufferDesc;

        public DXGI_SAMPLE_DESC SampleDesc;

        public DXGI_USAGE BufferUsage;

        public uint BufferCount;

        public IntPtr OutputWindow;

        public bool Windowed;

        public DXGI_SWAP_EFFECT SwapEffect;

        public DXGI_SWAP_CHAIN_FLAG Flags;
    }

    /// <summary>
    /// swap chain flags
    /// </summary>
    [Flags]
    public enum DXGI_SWAP_CHAIN_FLAG : int
    {
        Zero = 0,
        DXGI_SWAP_CHAIN_FLAG_NONPREROTATED = 1, // 0x1,
        DXGI_SWAP_CHAIN_FLAG_ALLOW_MODE_SWITCH = 2, // 0x2,
        DXGI_SWAP_CHAIN_FLAG_GDI_COMPATIBLE = 4, // 0x4,
    }

    /// <summary>
    /// swap effects
    /// </summary>
    public enum DXGI_SWAP_EFFECT : int
    {
        DXGI_SWAP_EFFECT_DISCARD = 0, // 0x0,
        DXGI_SWAP_EFFECT_SEQUENTIAL = 1, // 0x1,
    }

    /// <summary>
    /// surface & resource creation options
    /// </summary>
    public enum DXGI_USAGE : uint
    {
        // can be read from a shader
        DXGI_USAGE_SHADER_INPUT = 0x10U,

        // can be written to, as a render target
        DXGI_USAGE_RENDER_TARGET_OUTPUT = 0x20U,

        // can be used for back-buffer
        DXGI_USAGE_BACK_BUFFER = 0x40U,

        // can be shared
        DXGI_USAGE_SHARED = 0x80U,

        // designates a read-only resource or surface
        DXGI_USAGE_READ_ONLY = 0x100U,

        // can resource be dumped after use
        DXGI_USAGE_DISCARD_ON_PRESENT = 0x200U,

        // resource can be written via an unordered-access view
        DXGI_USAGE_UNORDERED_ACCESS = 0x400U,
    }

    /// <summary>
    /// ExitWindows options.
    /// </summary>
    [Flags]
    public enum ExitWindows : uint
    {
        LogOff = 0x00000000,
        ShutDown = 0x00000001,
        Reboot = 0x00000002,
        PowerOff = 0x00000008,
        RestartApps = 0x00000040,
        Force = 0x00000004,
        ForceIfHung = 0x00000010,
    }

    /// <summary>
    /// GWL flags
    /// </summary>
    enum GWL : int
    {
        STYLE = (-16),
        EXSTYLE = (-20),
    }
    
    public static class DXGI
    {
        public const string DLL_NAME = "dxgi.dll";

        [DllImport(DLL_NAME, EntryPoint = "CreateDXGIFactory", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern DXGIReturn CreateDXGIFactory([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [Out] out IDXGIFactory factory);

        [DllImport(DLL_NAME, EntryPoint = "CreateDXGIFactory1", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern DXGIReturn CreateDXGIFactory1([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [Out] out IDXGIFactory1 factory);
    }

    /// <summary>
    /// adapter enumeration object
    /// </summary>
    [ComImport]
    [Guid("2411e7e1-12ac-4ccf-bd14-9798e8534dc0")]
    [SuppressUnmanagedCodeSecurity]
    public interface IDXGIAdapter : IDXGIObject
    {
        /// <summary>
        /// enumerate adapter outputs
        /// </summary>
        /// <param name="output">output object</param>
        /// <returns>DXGIReturn</returns>
        [PreserveSig]
        DXGIReturn EnumOutputs(uint outputNum, out IDXGIOutput output);

        /// <summary>
        /// get adapter description
        /// </summary>
        /// <param name="desc">adapter description</param>
        /// <returns>DXGIReturn</returns>
        [PreserveSig]
        DXGIReturn GetDesc(out DXGI_ADAPTER_DESC desc);

        /// <summary>
        /// check interface support
        /// </summary>
        /// <param name="interfaceName">interface guid</param>
        /// <param name="umdVersion">version</param>
        /// <returns>DXGIReturn</returns>
        [PreserveSig]
        DXGIReturn CheckInterfaceSupport(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceName,
            [Out] out long umdVersion);
    }

    public enum DXGIReturn
    {
        /// <summary>
        /// success
        /// </summary>
        S_OK = 0,

        /// <summary>
        /// present related
        /// </summary>
        STATUS_OCCLUDED = 142213121,
        STATUS_CLIPPED = 142213122,
        STATUS_NO_REDIRECTION = 142213124,
        STATUS_NO_DESKTOP_ACCESS = 142213125,
        STATUS_GRAPHICS_VIDPN_SOURCE_IN_USE = 142213126,
        STATUS_MODE_CHANGED = 142213127,
        STATUS_MODE_CHANGE_IN_PROGRESS = 142213128,

        /// <summary>
        /// Common failures
        /// </summary>
        ERROR_INVALID_CALL = -2005270527,
        ERROR_NOT_FOUND = -2005270526,
        ERROR_MORE_DATA = -2005270525,
        ERROR_UNSUPPORTED = -2005270524,
        ERROR_DEVICE_REMOVED = -2005270523,
        ERROR_DEVICE_HUNG = -2005270522,
        ERROR_DEVICE_RESET = -2005270521,
        ERROR_WAS_STILL_DRAWING = -2005270518,
        ERROR_FRAME_STATISTICS_DISJOINT = -2005270517,
        ERROR_GRAPHICS_VIDPN_SOURCE_IN_USE = -2005270516,
        ERROR_DRIVER_INTERNAL_ERROR = -2005270496,
        ERROR_NONEXCLUSIVE = -2005270495,
        ERROR_NOT_CURRENTLY_AVAILABLE = -2005270494,
        ERROR_REMOTE_CLIENT_DISCONNECTED = -2005270493,
        ERROR_REMOTE_OUTOFMEMORY = -2005270492,

        E_OUTOFMEMORY = unchecked((int)0x8007000E),
    }
}
