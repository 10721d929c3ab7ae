using System;
using Spark.Utils;
using Spark.Utils.Extensions;
using Xunit;

namespace Spark.Tests.Utils
{
    public class Iso8601Tests
    {
        [Fact]
        public void Format_and_parse_round_trip_in_utc()
        {
            var utc = new DateTime(2024, 2, 29, 23, 59, 58, DateTimeKind.Utc).AddTicks(1234560);

            var text = utc.ToISO8601InvariantString();

            Assert.Equal("20240229T235958.123456Z", text);
            var parsed = text.FromISO8601InvariantString();
            Assert.Equal(utc, parsed);
            Assert.Equal(DateTimeKind.Utc, parsed.Kind);
            Assert.Equal("20240101T000000Z", ((DateTime?)new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)).ToISO8601InvariantString());
        }

        [Theory]
        [InlineData("2024-01-01T00:00:00Z")]
        [InlineData("20240101T000000")]
        [InlineData("20230229T000000Z")]
        [InlineData("20240101T246000Z")]
        [InlineData("")]
        public void Bad_input_is_rejected(string text)
        {
            Assert.ThrowsAny<ArgumentException>(() => text.FromISO8601InvariantString());
            Assert.ThrowsAny<ArgumentException>(() => Iso8601DateTimeConverter.FromISO8601InvariantString(text));
        }
    }
}
