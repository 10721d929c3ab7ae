using System;
using Spark.DAL.Properties;
using Spark.Utils.Extensions;

namespace Spark.UserControls.Presentation.ComponentModel
{
	/// <summary>
	/// Recording time range with buffer informations
	/// </summary>
	public class BufferedRecordingTimeRange : RecordingTimeRange
	{						  
		public BufferedRecordingTimeRange(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo)
			: base(startTimeUTC, stopTimeUTC, timeZoneInfo)
		{
			SetBufferingRequestedStartTime(StartTimeUTC);
		}

		public BufferedRecordingTimeRange(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo, DateTime bufferingRequestedStartTime)
			: base(startTimeUTC, stopTimeUTC, timeZoneInfo)
		{
			SetBufferingRequestedStartTime(bufferingRequestedStartTime);
		}

		public override void Initialize(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo)
		{
			base.Initialize(startTimeUTC, stopTimeUTC, timeZoneInfo);

			SetBufferingRequestedStartTime(StartTimeUTC);
		}

		public void Initialize(DateTime startTimeUTC, DateTime stopTimeUTC, TimeZoneInfo timeZoneInfo, DateTime bufferingRequestedStartTime)
		{
			base.Initialize(startTimeUTC, stopTimeUTC, timeZoneInfo);

			SetBufferingRequestedStartTime(bufferingRequestedStartTime);
		}

		/// <summary>
		/// Represents the time of requested initial buffer segment start time including the additional buffer time inserted at the beginning
		/// </summary>
		public DateTime BufferingRequestedStartTime { get; protected set; }

		/// <summary>
		/// Represents the utc time of requested initial buffer segment start time including the additional buffer time inserted at the beginning
		/// </summary>
		public DateTime BufferingRequestedStartTimeUTC { get; protected set; }

		/// <summary>
		/// Checks if the time range represents the end of the buffer and there is enough buffer to start playing with that play scale
		/// </summary>
		/// <param name="playScale">time interval of the current play</param>
		/// <param name="remainingTime">remaining time until the end of the buffer</param>
		/// <returns>true if there is enough buffer at the end of the buffered segment</returns>
		public bool IsBufferedEnoughToAutoStartPlayback(float playScale, out TimeSpan remainingTime)
		{
			return IsBufferedEnoughToAutoStartPlayback(playScale, StartTimeUTC, out remainingTime);
		}

		/// <summary>
		/// Checks if the time range represents the end of the buffer and there is enough buffer to start playing the streams with that play scale from the current time
		/// </summary>
		/// <param name="playScale">time interval of the play</param>
		/// <param name="currentTime">current time</param>
		/// <param name="remainingTime">remaining time until the end of the buffer</param>
		/// <returns>true if there is enough buffer at the end of the buffered segment</returns>
		public bool IsBufferedEnoughToAutoStartPlayback(float playScale, DateTime currentTime, out TimeSpan remainingTime)
		{
			remainingTime = TimeSpan.Zero;

			var bufferSecondsToAutoStartPlaybackAllowed = 0.0;

			// if play scale is 0 then the play scale is set to 1.0 - if empty, the default value is 1.0x
			var playScaleToCheck = playScale > 0 ? playScale : 1;

			bufferSecondsToAutoStartPlaybackAllowed = Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnLowResStream * playScaleToCheck;

			if (currentTime.Kind != DateTimeKind.Utc)
			{
				currentTime = currentTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
			}

			// retrieve current remaining amount of buffer in seconds at the buffered interval end
			remainingTime = StopTimeUTC - currentTime;

			return bufferSecondsToAutoStartPlaybackAllowed > 0 && remainingTime.TotalSeconds > bufferSecondsToAutoStartPlaybackAllowed;
		}

		/// <summary>
		/// Sets the buffering requested start time
		/// </summary>
		/// <param name="bufferingRequestedStartTime"></param>
		public void SetBufferingRequestedStartTime(DateTime bufferingRequestedStartTime)
		{
			if (bufferingRequestedStartTime.Kind != DateTimeKind.Utc)
			{
				BufferingRequestedStartTime = bufferingRequestedStartTime;
				BufferingRequestedStartTimeUTC = bufferingRequestedStartTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
			}
			else
			{
				BufferingRequestedStartTimeUTC = bufferingRequestedStartTime;
				BufferingRequestedStartTime = bufferingRequestedStartTime.SpecifyTimeZone(TimeZoneInfo);
			}
		}

		/// <summary>
		/// Checks if the recording time range is the same recording as the current selected range (but not necessarily identical)
		/// </summary>
		/// <param name="recVm">recording range to check with</param>
		/// <returns>true only if equals to this range or this range is contains</returns>
		public override bool IsTheSameRecording(RecordingTimeRange recVm)
		{
			if (this == recVm)
			{
				return true;
			}

			if (recVm == null)
			{
				return false;
			}

			if (!(recVm is BufferedRecordingTimeRange))
			{
				return false;
			}

			return base.IsTheSameRecording(recVm);
		}
	}
}
