/*
 * Windows locally unique identifier (LUID), as D3DKMT and DXGI name a graphics adapter.
 */
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        public uint LowPart;
        public int HighPart;
    }
}
