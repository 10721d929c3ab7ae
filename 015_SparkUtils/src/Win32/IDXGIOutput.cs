/*
 * IDXGIOutput and IDXGISurface (dxgi.h), named by the adapter and device declarations; none of
 * their own methods is called.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("ae02eedb-c735-4690-8d52-5a8dc20213aa")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIOutput
        : IDXGIObject
    {
    }

    [Guid("cafcb56c-6ac3-4889-bf47-9e23bbd260ec")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGISurface
        : IDXGIDeviceSubObject
    {
    }
}
