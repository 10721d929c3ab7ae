/*
 * IP helper functions that the camera discovery calls, declared in their Windows form: adding and
 * deleting an IPv4 address on a network adapter and sending an ARP request.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    public static class Iphlpapi
    {
        private const string DLL_NAME = "iphlpapi.dll";

        [DllImport(DLL_NAME, SetLastError = true)]
        public static extern int AddIPAddress(uint Address, uint IpMask, uint IfIndex, out UIntPtr NTEContext, out UIntPtr NTEInstance);

        [DllImport(DLL_NAME, SetLastError = true)]
        public static extern int DeleteIPAddress(UIntPtr NTEContext);

        [DllImport(DLL_NAME, SetLastError = true)]
        public static extern int SendARP(uint DestIP, uint SrcIP, byte[] pMacAddr, ref uint PhyAddrLen);
    }

    /// <summary>
    /// Win32 error codes the IP helper functions return.
    /// </summary>
    public enum ErrorCodes
    {
        ERROR_SUCCESS = 0,
        ERROR_DUP_NAME = 52,
    }
}
