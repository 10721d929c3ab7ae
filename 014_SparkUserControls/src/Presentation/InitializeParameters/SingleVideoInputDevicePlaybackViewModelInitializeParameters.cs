using System;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class SingleVideoInputDevicePlaybackViewModelInitializeParameters :
		SingleVideoInputDeviceViewModelInitializeParameters
	{
		public SingleVideoInputDevicePlaybackViewModelInitializeParameters(IAppConfiguration appConfiguration)
		{
			PlaybackOnly = false;
			UseTheStartTimeOfTheLastRecordingAsStartTime = false;
			StartTimeUTC = DateTime.UtcNow;
			IsBufferingEnabled = false;
			BufferingPath = appConfiguration.BufferingDownloadPath;
			BufferingMinFreeBytesToLeaveOnDisk = appConfiguration.BufferingMinFreeBytesToLeaveOnDisk;
			AreAlarmsSupported = true;
			IsShowStreamTypeInfoWithRecordingButton = true;
			IsManualRecordingSupported = true;
			ShouldAutoplay = false;
		}

		public bool PlaybackOnly
		{
			get; set;
		}

		// Use this when you want to tell the camera to play from recording if there is any 
		public bool UseTheStartTimeOfTheLastRecordingAsStartTime
		{
			get; set;
		}

		// if you want a specific timefrom
		// the recordings this is the way
		public DateTime StartTimeUTC
		{
			get; set;
		}

		public bool IsBufferingEnabled
		{
			get; set;
		}

		public string BufferingPath
		{
			get; set;
		}

		public ulong BufferingMinFreeBytesToLeaveOnDisk
		{
			get;
			set;
		}

		public bool AreAlarmsSupported
		{
			get; set;
		}

		public bool IsShowStreamTypeInfoWithRecordingButton
		{
			get; set;
		}

		public bool IsManualRecordingSupported
		{
			get; set;
		}

		public bool ShouldAutoplay
		{
			get;
			set;
		}
	}
}
