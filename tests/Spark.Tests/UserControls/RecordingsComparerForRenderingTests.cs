using System;
using System.Linq;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.Tools;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class RecordingsComparerForRenderingTests
    {
        private static RecordingTimeRange Range(long startTicks, long stopTicks)
        {
            var origin = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
            return new RecordingTimeRange(origin.AddTicks(startTicks), origin.AddHours(1).AddTicks(stopTicks), TimeZoneInfo.Utc);
        }

        [Fact]
        public void Ranges_less_than_a_pixel_apart_are_equal_and_merged()
        {
            Assert.True(new RecordingsComparerForRendering(0).Equals(Range(0, 0), Range(0, 0)));

            var first = Range(0, 0);
            var apart = Range(20, 20);
            Assert.Equal(new[] { first, apart }, new[] { first, Range(3, 3), apart }.Distinct(new RecordingsComparerForRendering(10)));
        }
    }
}
