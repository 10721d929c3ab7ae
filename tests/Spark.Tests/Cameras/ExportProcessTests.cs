using Spark.Cameras.Export;
using Xunit;

namespace Spark.Tests.Cameras
{
    public class ExportProcessTests
    {
        [Fact]
        public void Export_to_a_network_share_is_created_scheduled()
        {
            var process = new ExportProcess(new ExportProcessParameters { Name = "Case1", DestinationFolder = @"\\nas\exports" });

            Assert.Equal(ExportStatus.Scheduled, process.Status);
        }
    }
}
