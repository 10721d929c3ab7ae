using System;
using Spark.Client.Sdk;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Utils.Extensions;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class BufferedRecordingViewModel : RecordingViewModel
    {
        public BufferedRecordingViewModel(Recording recording, IRecordedStream encoder, TimeZoneInfo timeZoneInfo)
            : base(recording, encoder, timeZoneInfo)
        {
            this.SetBufferingRequestedStartTime(this.StartTimeUTC);
        }

        public BufferedRecordingViewModel(Recording recording, IRecordedStream encoder, TimeZoneInfo timeZoneInfo, DateTime bufferingRequestedStartTime)
            : base(recording, encoder, timeZoneInfo)
        {
            this.SetBufferingRequestedStartTime(bufferingRequestedStartTime);
        }

        public override void Initialize(Recording recording, IRecordedStream encoder, TimeZoneInfo timeZoneInfo)
        {
            base.Initialize(recording, encoder, timeZoneInfo);
            this.SetBufferingRequestedStartTime(this.StartTimeUTC);
        }

        public void Initialize(Recording recording, IRecordedStream encoder, TimeZoneInfo timeZoneInfo, DateTime bufferingRequestedStartTime)
        {
            base.Initialize(recording, encoder, timeZoneInfo);
            this.SetBufferingRequestedStartTime(bufferingRequestedStartTime);
        }

        /// <summary>
        /// Represents the timestamp that it was requested the start time of buffering. 
        /// This could be changed into the closest valid timestamp when the case StartTimeUTC is bigger than so when StartTimeUTC is here it has to be treated as the appoximate start time.
        /// </summary>
        public DateTime BufferingRequestedStartTime {get;protected set;}

        /// <summary>
        /// Represents the timestamp that it was requested the start time of buffering in UTC. 
        /// This could be changed into the closest valid timestamp when the case StartTimeUTC is bigger than so when StartTimeUTC is here it has to be treated as the appoximate start time.
        /// </summary>
        public DateTime BufferingRequestedStartTimeUTC { get; protected set; }

        public bool IsBufferedEnoughToAutoStartPlayback(float playScale, out TimeSpan remainingTime)
        {
            return this.IsBufferedEnoughToAutoStartPlayback(playScale, this.StartTimeUTC, out remainingTime);
        }

        public bool IsBufferedEnoughToAutoStartPlayback(float playScale, DateTime currentTime, out TimeSpan remainingTime)
        {
            remainingTime = TimeSpan.Zero;
            if (this.StopTimeUTC.HasValue)
            {
                double seconds = 0;
                double playScaleFactor = (playScale > 0) ? playScale : 1;
                seconds = DAL.Properties.Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnLowResStream * playScaleFactor;
                if (currentTime.Kind != DateTimeKind.Utc)
                {
                    currentTime = currentTime.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
                }
                remainingTime = this.StopTimeUTC.Value - currentTime;
                return seconds > 0 && remainingTime.TotalSeconds > seconds;
            }
            return false;
        }

        public void SetBufferingRequestedStartTime(DateTime bufferingRequestedStartTime)
        {
            if (bufferingRequestedStartTime.Kind != DateTimeKind.Utc)
            {
                this.BufferingRequestedStartTime = bufferingRequestedStartTime;
                this.BufferingRequestedStartTimeUTC = bufferingRequestedStartTime.ToUtcFromSpecifiedTimeZone(this.TimeZoneInfo);
            }
            else
            {
                this.BufferingRequestedStartTimeUTC = bufferingRequestedStartTime;
                this.BufferingRequestedStartTime = bufferingRequestedStartTime.SpecifyTimeZone(this.TimeZoneInfo);
            }
        }

        public override bool IsTheSameRecording(RecordingViewModel recVm)
        {
            if (this == recVm)
                return true;
            if (recVm == null)
                return false;
            if (recVm is BufferedRecordingViewModel)
                return base.IsTheSameRecording(recVm);

            return false;
        }

        public override string ToString()
        {
            return string.Format("BufferedRecVm - Id {0}; {1} - {2}", Id, StartTimeUTC.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat), StopTimeUTC.HasValue ? StopTimeUTC.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : "-");
        }
    }
}
