/*
 * shlwapi functions that the project calls, declared in their Windows form. Under Mono the
 * dllmap in Spark.Utils.dll.config points shlwapi.dll at stubs/Win32Native.
 */
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    public static class shlwapi
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PathIsDirectoryEmpty(string pszPath);
    }
}
