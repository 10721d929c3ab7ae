/*
 * IDXGIFactory and IDXGIFactory1 (dxgi.h): the factory that DXGI.CreateDXGIFactory(1) returns and
 * that enumerates the graphics adapters.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("7b7166ec-21c7-44ae-b21a-c9ae321ae369")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIFactory
        : IDXGIObject
    {
        /// <summary>
        /// Returns ERROR_NOT_FOUND once the index passes the last adapter.
        /// </summary>
        [PreserveSig]
        DXGIReturn EnumAdapters(uint adapterIndex, out IDXGIAdapter adapter);
    }

    [Guid("770aae78-f26f-4dba-a829-253c83d1b387")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIFactory1
        : IDXGIFactory
    {
    }
}
