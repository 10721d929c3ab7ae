using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using Spark.Interop.PluginManager.Wrapper;

namespace Spark.Interop.PluginManager
{
    /// <summary>
    /// Conversions from the native plug-in manager's types.
    /// </summary>
    internal static class Convert
    {
        /// <summary>
        /// Copies a native result into a <see cref="DiscoveryResult"/>; null when an address does not parse.
        /// </summary>
        public static unsafe DiscoveryResult ToDiscoveryResult(DiscoveryResult_struct* result)
        {
            try
            {
                var ipAddresses = new IPAddress[result->IPAddressesCount];
                for (var i = 0; i < ipAddresses.Length; i++)
                {
                    ipAddresses[i] = IPAddress.Parse(ToString(result->IPAddresses[i]));
                }

                var mac = new byte[6];
                for (var i = 0; i < mac.Length; i++)
                {
                    mac[i] = result->MACAddress[i];
                }

                var additionalInfo = new Dictionary<string, string>();
                for (var i = 0; i < result->AdditionalInfoCount; i++)
                {
                    additionalInfo[ToString(result->AdditionalInfoKeys[i])] = ToString(result->AdditionalInfoValues[i]);
                }

                return new DiscoveryResult
                {
                    DiscoveryProtocol = ToString(result->DiscoveryProtocol),
                    VendorName = ToString(result->VendorName),
                    ModelName = ToString(result->ModelName),
                    ModelNumber = ToString(result->ModelNumber),
                    FriendlyName = ToString(result->FriendlyName),
                    PresentationUrl = ToString(result->PresentationUrl),
                    SerialNumber = ToString(result->SerialNumber),
                    IPAddresses = ipAddresses,
                    MACAddress = new PhysicalAddress(mac),
                    AdditionalInfo = additionalInfo,
                };
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// A zero-terminated UTF-8 string; a null pointer gives an empty string.
        /// </summary>
        private static unsafe string ToString(sbyte* value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var length = 0;
            while (value[length] != 0)
            {
                length++;
            }
            return new string(value, 0, length, Encoding.UTF8);
        }
    }
}
