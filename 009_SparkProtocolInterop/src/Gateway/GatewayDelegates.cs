/*
 * Declares Cdecl native callback signatures for module and session creation; each takes a pointer
 * of the type it returns plus a native object pointer.
 */
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Gateway
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate Record031* CreateModuleCallback(Record031* supplyTransfer, CppRecord16Item93* module);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate Record047* CreateSessionCallback(Record047* supplyTransfer, CppRecord16Item94* session);
}
