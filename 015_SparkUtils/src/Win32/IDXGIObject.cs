/*
 * IDXGIObject, the base of the DXGI interfaces (dxgi.h). As the other DXGI declarations here,
 * the interfaces keep COM interop's default (dual) layout: its seven leading slots stand where
 * IUnknown and IDXGIObject's four methods are, so an interface derived from this one declares
 * only its own methods.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Spark.Utils.Win32
{
    [Guid("aec22fb8-76f3-4639-9be0-28eb43a67a2e")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIObject
    {
    }
}
