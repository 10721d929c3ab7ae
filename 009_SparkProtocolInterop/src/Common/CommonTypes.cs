using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Common
{
    public class ResourceChangeEventArgs : EventArgs
    {
        public Guid Owner;
        public Guid Resource;

        public ResourceChangeEventArgs(Guid owner, Guid resource)
        {
            Owner = owner;
            Resource = resource;
        }
    }

    public class PrivilegeChangeEventArgs : EventArgs
    {
        public Guid Owner;
        public string Privilege;

        public PrivilegeChangeEventArgs(Guid owner, string privilege)
        {
            Owner = owner;
            Privilege = privilege;
        }
    }

    public class ModuleChangeEventArgs : EventArgs
    {
        public Guid Owner;
        public Guid Module;

        public ModuleChangeEventArgs(Guid owner, Guid module)
        {
            Owner = owner;
            Module = module;
        }
    }

    public delegate void ModuleChangeEventHandler(object sender, ModuleChangeEventArgs args);

    public enum AuthenticationPolicy
    {
        Strict,
        Open
    }

    public enum LicenseType
    {
        None
    }

    // the native module's callbacks
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnModuleAppearCallback(boost.uuids.uuid owner, boost.uuids.uuid module);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnModuleExpireCallback(boost.uuids.uuid owner, boost.uuids.uuid module);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnResourceAppearCallback(boost.uuids.uuid owner, boost.uuids.uuid resource);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnResourceChangeCallback(boost.uuids.uuid owner, boost.uuids.uuid resource);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public delegate bool OnResourceExpireCallback(boost.uuids.uuid owner, boost.uuids.uuid resource);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPrivilegeAppearCallback(boost.uuids.uuid owner, std.NativeString* privilege);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPrivilegeChangeCallback(boost.uuids.uuid owner, std.NativeString* privilege);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnPrivilegeExpireCallback(boost.uuids.uuid owner, std.NativeString* privilege);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnStatusAppearCallback(boost.uuids.uuid owner, std.NativeString* status);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnStatusChangeCallback(boost.uuids.uuid owner, std.NativeString* status);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] public unsafe delegate bool OnStatusExpireCallback(boost.uuids.uuid owner, std.NativeString* status);
}
