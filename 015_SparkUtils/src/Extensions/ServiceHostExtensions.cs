/*
 * Joins a hosted service's base addresses into one separated string.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Spark.Utils.Extensions
{
    public static class ServiceHostExtensions
    {
        /// <summary>
        /// Appends each AbsoluteUri followed by the separator, then trims the trailing separator.
        /// Two addresses A and B with ", " give "A, B". A host with no base addresses yields an
        /// empty string.
        /// </summary>
        public static string ConvertBaseAddressesToString(this ServiceHost host, string addressSeparator)
        {
            var hostBaseAddresses = string.Empty;
            host.BaseAddresses.ToList().ForEach(b => hostBaseAddresses = hostBaseAddresses + b.AbsoluteUri + addressSeparator);
            
            if (hostBaseAddresses != string.Empty)
            {
                hostBaseAddresses = hostBaseAddresses.Remove(hostBaseAddresses.Length - addressSeparator.Length);
            }

            return hostBaseAddresses;
        }
    }
}
