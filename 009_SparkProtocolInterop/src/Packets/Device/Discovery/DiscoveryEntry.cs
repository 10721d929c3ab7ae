namespace Spark.Protocol.Interop.Packets.Device.Discovery
{
    /// <summary>One device a discovery iteration found (the text fields as the camera announced them).</summary>
    public class DiscoveryEntry
    {
        public DiscoveryEntry()
        {
            Protocol = DiscoveryProtocol.Unknown;
            VendorName = ModelName = ModelNumber = SerialNumber = "";
            IpAddress = MacAddress = PresentationUrl = FriendlyName = AdditionalInfo = "";
        }

        public DiscoveryProtocol Protocol { get; set; }
        public string VendorName { get; set; }
        public string ModelName { get; set; }
        public string ModelNumber { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>Comma-separated addresses.</summary>
        public string IpAddress { get; set; }
        public string MacAddress { get; set; }
        public string PresentationUrl { get; set; }
        public string FriendlyName { get; set; }
        /// <summary>Lines of key=value.</summary>
        public string AdditionalInfo { get; set; }
    }
}
