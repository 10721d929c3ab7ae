using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("29038f61-3839-4626-91fd-086879011a05")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIAdapter1
        : IDXGIAdapter
    {
        [PreserveSig]
        DXGIReturn GetDesc1(out DXGI_ADAPTER_DESC1 desc);
    }
}
