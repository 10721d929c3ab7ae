/*
 * Declares Cdecl callback signatures that native code invokes for resource changes (create,
 * delete, change) and for received packets. The three change callbacks each take and return a
 * commitresult_t pointer. They receive boost uuids by value for the session and the resource, and,
 * for create, also the parent. Text such as type, data or change arrives as std.NativeString
 * pointers. ReceivePacketCallback takes and returns Record093 pointers.
 */
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Module
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate commitresult_t* OnChangesCreateCallback(
        commitresult_t* responseCommit,
        boost.uuids.uuid session_uid, boost.uuids.uuid parent_uid, boost.uuids.uuid resource_uid, std.NativeString* type, std.NativeString* data);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate commitresult_t* OnChangesDeleteCallback(
        commitresult_t* responseCommit,
        boost.uuids.uuid session_uid, boost.uuids.uuid resource_uid);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate commitresult_t* OnChangesChangeCallback(
        commitresult_t* responseCommit,
        boost.uuids.uuid session_uid, boost.uuids.uuid resource_uid, std.NativeString* change);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public unsafe delegate Record093* ReceivePacketCallback(
    Record093* supplyTransfer, Record093* packet);

}
