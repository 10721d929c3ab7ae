/*
 * Binds DXGI's IDXGIDeviceSubObject over COM to fetch an object's owning device.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("3d3e0379-f9de-4d58-bb6c-18d62992f1a6")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIDeviceSubObject
        : IDXGIObject
    {
        /// <summary>
        /// LPStruct passes riid by pointer, and device comes back as a raw COM pointer.
        /// </summary>
        [PreserveSig]
        Int32 GetDevice([MarshalAs(UnmanagedType.LPStruct), In] Guid riid, out IntPtr device);
    }
}
