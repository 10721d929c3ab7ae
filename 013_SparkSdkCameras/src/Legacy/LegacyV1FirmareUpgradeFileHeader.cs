/*
 * Describes a fixed binary header for interop marshalling, read field by field in the order they
 * are declared.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Legacy
{
    /// <summary>
    /// Pack=1 removes padding. With the default ANSI character set, the fields start at offsets 0,
    /// 2, 52 and 56, and the header is 360 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    struct LegacyV1FirmareUpgradeFileHeader
    {
        [MarshalAs(UnmanagedType.U2)]
        public ushort StartCode;
        // Firmware version as string
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string FirmwareVersion;
        [MarshalAs(UnmanagedType.U4)]
        public uint Reserved;
        // Supported product codes: 8 blocks of 38 bytes
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 304)]
        public string SupportedProductCode;
    }
}
