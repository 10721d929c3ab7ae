/*
 * user32 functions that the project calls, declared in their Windows form.
 */
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LASTINPUTINFO
    {
        public int cbSize;
        public uint dwTime;
    }

    public static class user32
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
    }
}
