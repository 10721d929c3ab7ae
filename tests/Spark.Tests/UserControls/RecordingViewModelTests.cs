using System;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.UserControls.Presentation.ComponentModel;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class RecordingViewModelTests
    {
        private static readonly TimeZoneInfo PlusTwo = TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2");

        [Fact]
        public void A_recording_without_stop_stays_open_and_the_camera_zone_times_are_taken_to_utc()
        {
            var start = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
            var recording = new RecordingViewModel(new Recording { Id = "r1", StartTime = start }, null, PlusTwo);

            Assert.Equal(new DateTime(2026, 12, 1, 12, 0, 0), recording.StartTime);
            Assert.True(recording.IsDateTimeInRange(start.AddDays(30)));
            Assert.False(recording.IsDateTimeInRange(start.AddSeconds(-1)));

            recording.UpdateStopTime(new DateTime(2026, 12, 1, 13, 0, 0));

            Assert.Equal(start.AddHours(1), recording.StopTimeUTC);
            Assert.True(recording.IsDateTimeInRange(new DateTime(2026, 12, 1, 12, 30, 0)));
            Assert.False(recording.IsDateTimeInRange(start.AddHours(1).AddSeconds(1)));
        }
    }
}
