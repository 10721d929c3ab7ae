/*
 * kernel32 functions that the project calls, declared in their Windows form. Under Mono the
 * dllmap in Spark.Utils.dll.config points kernel32.dll at stubs/Win32Native.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    public static class kernel32
    {
        private const string DLL_NAME = "kernel32.dll";

        /// <summary>
        /// Console control events handed to a <see cref="Kernel32ShutdownHandler"/>.
        /// </summary>
        public enum CtrlType : uint
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }

        /// <summary>
        /// Console control handler: returns true when it handled the event.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public delegate bool Kernel32ShutdownHandler(CtrlType reason);

        [DllImport(DLL_NAME, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetConsoleCtrlHandler(Kernel32ShutdownHandler handler, [MarshalAs(UnmanagedType.Bool)] bool add);

        [DllImport(DLL_NAME, SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
            out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes,
            out ulong lpTotalNumberOfFreeBytes);

        [DllImport(DLL_NAME)]
        public static extern uint GetLastError();

        [DllImport(DLL_NAME, EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr destination, IntPtr source, uint length);

        [DllImport(DLL_NAME, EntryPoint = "RtlZeroMemory")]
        public static extern void ZeroMemory(IntPtr destination, uint length);

        [DllImport(DLL_NAME, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool QueryPerformanceFrequency(out long lpFrequency);

        [DllImport(DLL_NAME, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool AttachConsole(int dwProcessId);

        [DllImport(DLL_NAME, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool AllocConsole();

        [DllImport(DLL_NAME, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FreeConsole();
    }
}
