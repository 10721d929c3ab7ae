// Stand-in for the native plug-in manager: the native result a discovery plug-in hands to the callback.
namespace Spark.Interop.PluginManager.Wrapper
{
    /// <summary>
    /// One found device. Strings are zero-terminated UTF-8; IP addresses are in text form; the lists
    /// are arrays with their counts. Owned by the native side and valid only during the callback.
    /// </summary>
    public unsafe struct DiscoveryResult_struct
    {
        public sbyte* DiscoveryProtocol;
        public sbyte* VendorName;
        public sbyte* ModelName;
        public sbyte* ModelNumber;
        public sbyte* FriendlyName;
        public sbyte* PresentationUrl;
        public sbyte* SerialNumber;
        public sbyte** IPAddresses;
        public int IPAddressesCount;
        public fixed byte MACAddress[6];
        public sbyte** AdditionalInfoKeys;
        public sbyte** AdditionalInfoValues;
        public int AdditionalInfoCount;
    }
}
