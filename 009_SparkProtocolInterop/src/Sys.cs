/*
 * Exposes Init and Quit, which forward to Module1.InitSys and QuitSys and return their success
 * flags; Crypt is an empty nested class.
 */
namespace Spark.Protocol.Interop;

using global::System;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;

public class Sys
{
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool Init()
    {
        return Module1.InitSys();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool Quit()
    {
        return Module1.QuitSys();
    }

    public class Crypt
    {
    }
}
