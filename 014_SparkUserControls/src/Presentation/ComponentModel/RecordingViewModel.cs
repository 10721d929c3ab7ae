/*
 * Wraps a recording DTO for display, pairing its UTC start and stop times with the same times in a
 * given time zone. Initialize sets both forms of each time and clears the previous and next links,
 * which callers set afterwards to chain recordings together. When there is no DTO, the
 * pass-through getters return empty or default values. IsDateTimeInRange and UpdateStopTime treat
 * any time whose Kind is not UTC as local to TimeZoneInfo and convert it to UTC before use.
 */
using System;
using Spark.Localization;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Client.Sdk;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Utils.Extensions;


namespace Spark.UserControls.Presentation.ComponentModel
{
	public class RecordingViewModel
	{
		public RecordingViewModel(Recording recordingDTO, IRecordedStream encoder, TimeZoneInfo timeZoneInfo)
		{
			Initialize(recordingDTO, encoder, timeZoneInfo);
		}

		/// <summary>
		/// Virtual and called from the constructor, so an override runs before any subclass
		/// constructor body.
		/// </summary>
		public virtual void Initialize(Recording recording, IRecordedStream encoder, TimeZoneInfo timeZoneInfo)
		{
			RecordingDto = recording;
			TimeZoneInfo = timeZoneInfo;
			Encoder = encoder;
			PreviousRecordingViewModel = null;
			NextRecordingViewModel = null;

			if (RecordingDto != null)
			{
				StartTimeUTC = RecordingDto.StartTime;
				StartTime = StartTimeUTC.SpecifyTimeZone(TimeZoneInfo);
				UpdateStopTime(RecordingDto.StopTime);
			}
			else
			{
				// With no DTO the start is the earliest possible UTC time and the stop is null. As
				// a result, IsDateTimeInRange returns true for every timestamp.
				StartTimeUTC = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
				StartTime = StartTimeUTC.SpecifyTimeZone(TimeZoneInfo);
				UpdateStopTime(null);
			}
		}

		#region Public Properties
		public Recording RecordingDto { get; protected set; }
		public TimeZoneInfo TimeZoneInfo { get; protected set; }

		/// <summary>
		/// This getter and the ones after it return the DTO's value, or an empty string, zero, or a
		/// fixed default value when there is no DTO.
		/// </summary>
		public string Id
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Id;

				return String.Empty;
			}
		}

		public string Name
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Name;

				return String.Empty;
			}
		}

		public int Quality
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Quality;

				return 0;
			}
		}

		public double Fps
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Fps;

				return 0;
			}
		}

		public VideoEncoder Video
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Video;

				return VideoEncoder.Mpeg4;
			}
		}

		public AudioEncoder Audio
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Audio;

				return AudioEncoder.PCMU;
			}
		}

		public Render Render
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Render;

				return Render.Normal;
			}
		}

		public Resolution Resolution
		{
			get
			{
				if (RecordingDto != null)
					return RecordingDto.Resolution;

				return new Resolution();
			}
		}

		public DateTime StartTime { get; protected set; }

		public DateTime? StopTime { get; protected set; }

		public DateTime StartTimeUTC { get; protected set; }

		public DateTime? StopTimeUTC { get; protected set; }

		public IRecordedStream Encoder { get; protected set; }

		public RecordingViewModel PreviousRecordingViewModel { get; set; }

		public RecordingViewModel NextRecordingViewModel { get; set; }
		#endregion

		/// <summary>
		/// Both bounds are inclusive, and a null stop means the range has no end. For example, with
		/// start 10:00Z and stop 11:00Z, a timestamp of 11:00Z returns true and 11:00:01Z returns
		/// false.
		/// </summary>
		public virtual bool IsDateTimeInRange(DateTime timestamp)
		{
			if (timestamp.Kind != DateTimeKind.Utc)
			{
				timestamp = timestamp.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
			}

			return StartTimeUTC <= timestamp && (!StopTimeUTC.HasValue || timestamp <= StopTimeUTC.Value);
		}

		/// <summary>
		/// Two different instances match only if they share the same Encoder reference and both
		/// have DTOs that compare as the same recording. Two instances that both lack a DTO never
		/// match.
		/// </summary>
		public virtual bool IsTheSameRecording(RecordingViewModel recVm)
		{
			if (this == recVm)
				return true;

			if (recVm == null)
				return false;

			if (Encoder != recVm.Encoder)
				return false;

			return RecordingDto != null && recVm.RecordingDto != null && RecordingDto.IsTheSameRecording(recVm.RecordingDto);
		}

		/// <summary>
		/// A null stopTime leaves both StopTimeUTC and StopTime null, which marks the recording as
		/// still open.
		/// </summary>
		public void UpdateStopTime(DateTime? stopTime)
		{
			if (stopTime != null)
			{
				if (stopTime.Value.Kind != DateTimeKind.Utc)
				{
					stopTime = stopTime.Value.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
				}
			}

			StopTimeUTC = stopTime;
			StopTime = StopTimeUTC?.SpecifyTimeZone(TimeZoneInfo);
		}

		public override string ToString()
		{
			// Times are printed in UTC, and "-" stands for an open stop time.
			return $"RecVm - Id {Id}; {StartTimeUTC.ToString(Strings.DateTimeAccurateDebugStringFormat)} - {(StopTimeUTC.HasValue ? StopTimeUTC.Value.ToString(Strings.DateTimeAccurateDebugStringFormat) : "-")}";
		}
	}
}
