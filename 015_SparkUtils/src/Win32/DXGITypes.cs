/*
 * DXGI structures and enumerations that the DXGI declarations of this folder name, in their
 * Windows form (dxgi.h, dxgiformat.h).
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    /// <summary>
    /// Resource data format; the declarations only carry it through.
    /// </summary>
    public enum DXGI_FORMAT : uint
    {
        DXGI_FORMAT_UNKNOWN = 0,
    }

    /// <summary>
    /// Adapter description filled by IDXGIAdapter.GetDesc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DXGI_ADAPTER_DESC
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Description;
        public uint VendorId;
        public uint DeviceId;
        public uint SubSysId;
        public uint Revision;
        public UIntPtr DedicatedVideoMemory;
        public UIntPtr DedicatedSystemMemory;
        public UIntPtr SharedSystemMemory;
        public LUID AdapterLuid;
    }

    /// <summary>
    /// Adapter description filled by IDXGIAdapter1.GetDesc1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DXGI_ADAPTER_DESC1
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Description;
        public uint VendorId;
        public uint DeviceId;
        public uint SubSysId;
        public uint Revision;
        public UIntPtr DedicatedVideoMemory;
        public UIntPtr DedicatedSystemMemory;
        public UIntPtr SharedSystemMemory;
        public LUID AdapterLuid;
        public DXGI_ADAPTER_FLAG Flags;
    }
}
