/*
 * Holds the settings a camera playback view model starts with, on top of the camera and encoder
 * identity from the base class. The constructor turns off buffering, playback-only and the
 * last-recording start, and sets an unzoomed view. It also copies the buffering path and minimum
 * free disk space from the app configuration, so appConfiguration must not be null. StartTimeUTC
 * keeps default(DateTime) until a caller sets it.
 */
using System;
using System.Windows;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class CameraPlaybackViewModelInitializeParameters : CameraViewModelInitializeParameters, ICanBeResolvedByInitializeParametersResolver
	{
		public CameraPlaybackViewModelInitializeParameters(IAppConfiguration appConfiguration)
		{
			IsBufferingEnabled = false;
			PlaybackOnly = false;
			UseTheStartTimeOfTheLastRecordingAsStartTime = false;
			BufferingPath = appConfiguration.BufferingDownloadPath;
			BufferingMinFreeBytesToLeaveOnDisk = appConfiguration.BufferingMinFreeBytesToLeaveOnDisk;

			// Zoom level 1.0 with the top-left at the origin are the starting view values.
			ZoomLevel = 1.0;
			TopLeftZoommed = new Point(0.0, 0.0);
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

		public bool PlaybackOnly
		{
			get; set;
		}

		public string BufferingPath
		{
			get;
			set;
		}

		public ulong BufferingMinFreeBytesToLeaveOnDisk
		{
			get;
			set;
		}

		public Point TopLeftZoommed
		{
			get;
			set;
		}

		public double ZoomLevel
		{
			get;
			set;
		}

		public override string ToString()
		{
			// Adds this class's values after the base text. The verbatim string puts each value on
			// its own line.
			return
				$@"{base.ToString()} UseTheStartTimeOfTheLastRecordingAsStartTime:{UseTheStartTimeOfTheLastRecordingAsStartTime}
 StartTimeUTC:{StartTimeUTC}
 IsBufferingEnabled:{IsBufferingEnabled}
 PlaybackOnly:{PlaybackOnly}
 BufferingPath: {BufferingPath}
 BufferingMinFreeBytesToLeaveOnDisk: {BufferingMinFreeBytesToLeaveOnDisk}
 TopLeftZoommed: {TopLeftZoommed}
 ZoomLevel: {ZoomLevel}";
		}
	}
}
