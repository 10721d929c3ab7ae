/*
 * Holds the settings for a discovery run: a duration defaulting to DEFAULT_DURATION, a result cap
 * starting at zero, and an empty vendor name list.
 */
using System.Collections.Generic;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    public class DiscoveryCriteria
    {
        public const uint DEFAULT_DURATION = 10000;

        public DiscoveryCriteria()
        {
            Duration = DEFAULT_DURATION;
            MaxResults = 0;
            VendorNames = new List<string>();
        }

        public uint Duration { get; set; }

        public uint MaxResults { get; set; }

        public List<string> VendorNames { get; set; }
    }
}
