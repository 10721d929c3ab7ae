/*
 * Binds DXGI's IDXGIAdapter1 over COM so managed code can read an adapter's extended description
 * through GetDesc1.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("29038f61-3839-4626-91fd-086879011a05")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDXGIAdapter1
        : IDXGIAdapter
    {
        // Vtable slots inherited from IDXGIObject and IDXGIAdapter, in declaration order.
        void _SetPrivateData();
        void _SetPrivateDataInterface();
        void _GetPrivateData();
        void _GetParent();
        void _EnumOutputs();
        void _GetDesc();
        void _CheckInterfaceSupport();
        /// <summary>
        /// PreserveSig hands back the native HRESULT as DXGIReturn instead of throwing, so callers
        /// must check it before trusting desc.
        /// </summary>
        [PreserveSig]
        DXGIReturn GetDesc1(out DXGI_ADAPTER_DESC1 desc);
    }
}
