/*
 * Describes one device found by network discovery, converting the raw interop packet entry into
 * typed values. The packet's comma-separated address text becomes an IPAddress array. Its MAC text
 * becomes a PhysicalAddress. Its newline-separated key=value text becomes a dictionary. Addresses
 * that fail to parse are dropped, and bad MAC text is replaced by PhysicalAddress.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk
{
    public class DiscoveryEntry
    {
        /// <summary>
        /// Fills every property with an empty or None value, so a default entry has no null
        /// members. The packet constructor runs this first.
        /// </summary>
        public DiscoveryEntry()
        {
            Protocol = DiscoveryProtocol.Unknown;
            VendorName = "";
            ModelName = "";
            ModelNumber = "";
            SerialNumber = "";
            IpAddresses = new IPAddress[0];
            MacAddress = PhysicalAddress.None;
            PresentationUrl = "";
            FriendlyName = "";
            AdditionalInfo = new Dictionary<string, string>();
        }

        public DiscoveryEntry(global::Spark.Protocol.Interop.Packets.Device.Discovery.DiscoveryEntry discoveryEntry) : this()
        {
            // A plain cast, so a number with no matching DiscoveryProtocol member is kept as is,
            // not mapped to Unknown.
            Protocol = (DiscoveryProtocol)discoveryEntry.Protocol;
            VendorName = discoveryEntry.VendorName;
            ModelName = discoveryEntry.ModelName;
            ModelNumber = discoveryEntry.ModelNumber;
            SerialNumber = discoveryEntry.SerialNumber;

            var ipAddresses = new List<IPAddress>();
            // Each comma-separated piece is parsed on its own, and pieces that fail TryParse,
            // including empty ones, are skipped. Two pieces where only the first parses give a
            // one-element array.
            discoveryEntry.IpAddress.Split(',').ForEach( ip =>
                                                             {
                                                                 var ipAddress = IPAddress.None;
                                                                 if (IPAddress.TryParse(ip, out ipAddress))
                                                                     ipAddresses.Add(ipAddress);
                                                             });
            IpAddresses = ipAddresses.ToArray();

            try
            {
                // Uppercases the text and turns colons into hyphens, a separator form
                // PhysicalAddress.Parse accepts. Any exception, whether from parsing or from null
                // MAC text, falls back to PhysicalAddress.None.
                MacAddress = PhysicalAddress.Parse(discoveryEntry.MacAddress.ToUpperInvariant().Replace(":", "-"));
            }
            catch (Exception)
            {
                MacAddress = PhysicalAddress.None;
            }

            PresentationUrl = discoveryEntry.PresentationUrl;
            FriendlyName = discoveryEntry.FriendlyName;

            AdditionalInfo = new Dictionary<string, string>();
            discoveryEntry.AdditionalInfo.Split('\n').ForEach(kvp =>
                                                                  {
                                                                      // Splits at the first '=' only, so a value may
                                                                      // itself contain '=': "a=b=c" gives key "a" and
                                                                      // value "b=c". Lines without '=' are ignored. A key
                                                                      // repeated on two lines makes Dictionary.Add throw.
                                                                      var kvpa = kvp.Split(new[] { '=' }, 2);
                                                                      if (kvpa.Length == 2)
                                                                          AdditionalInfo.Add(kvpa[0], kvpa[1]);
                                                                  });
        }

        /// <summary>
        /// Setters are internal, so code outside this assembly sees the entry as read-only.
        /// </summary>
        public DiscoveryProtocol Protocol { get; internal set; }
        public string VendorName { get; internal set; }
        public string ModelName { get; internal set; }
        public string ModelNumber { get; internal set; }
        public string SerialNumber { get; internal set; }
        public IPAddress[] IpAddresses { get; internal set; }
        public PhysicalAddress MacAddress { get; internal set; }
        public string PresentationUrl { get; internal set; }
        public string FriendlyName { get; internal set; }

        public Dictionary<string, string> AdditionalInfo { get; internal set; }
    }
}
