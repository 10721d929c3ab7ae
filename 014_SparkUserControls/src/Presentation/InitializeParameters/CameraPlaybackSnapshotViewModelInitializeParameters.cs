/*
 * Adds a snapshot timestamp to the camera playback parameters. The timestamp stays at
 * DateTime.MinValue until a caller sets it, and every other default comes from the base
 * constructor.
 */
using System;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class CameraPlaybackSnapshotViewModelInitializeParameters : CameraPlaybackViewModelInitializeParameters
	{
		public CameraPlaybackSnapshotViewModelInitializeParameters(
			IAppConfiguration appConfiguration)
			: base(appConfiguration)
		{
			Timestamp = DateTime.MinValue;
		}
		
		public DateTime Timestamp { get; set; }
	}
}
