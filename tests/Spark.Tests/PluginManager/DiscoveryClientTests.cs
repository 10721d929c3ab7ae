using System.Collections.Generic;
using System.Net;
using System.Threading;
using Spark.Interop.PluginManager;
using Xunit;

namespace Spark.Tests.PluginManager
{
    public class DiscoveryClientTests
    {
        [Fact]
        public void Find_RaisesOnDiscoveryResultWithTheNativeResultConverted()
        {
            var results = new List<DiscoveryResult>();
            using (var found = new ManualResetEventSlim())
            using (var client = new DiscoveryClient())
            {
                client.OnDiscoveryResult += (sender, e) => { results.Add(e.Result); found.Set(); };

                client.Find(new[] { IPAddress.Loopback }, new List<string> { "Onvif" }, new FindCriteria { Duration = 5000, MaxResults = 0 });

                Assert.True(found.Wait(5000));
            }

            var result = Assert.Single(results);
            Assert.Equal("Onvif", result.DiscoveryProtocol);
            Assert.Equal("Spark", result.VendorName);
            Assert.Equal("Loopback camera", result.ModelName);
            Assert.Equal("LB0000000001", result.SerialNumber);
            Assert.Equal(new[] { IPAddress.Parse("127.0.0.1") }, result.IPAddresses);
            Assert.Equal("020000000001", result.MACAddress.ToString());
            Assert.Equal("8080", result.AdditionalInfo["http_port"]);
        }
    }
}
