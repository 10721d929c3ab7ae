/*
 * Extends the single-device playback parameters for instant replay with a zoom level starting at
 * 1.0 and a top-left corner at the origin. All other defaults come from the base constructor.
 */
using System.Windows;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class SingleVideoInputDeviceInstantReplayViewModelInitializeParameters :
		SingleVideoInputDevicePlaybackViewModelInitializeParameters
	{
		public SingleVideoInputDeviceInstantReplayViewModelInitializeParameters(IAppConfiguration appConfiguration) : base(appConfiguration)
		{
			ZoomLevel = 1.0;
			TopLeftZoomed = new Point(0.0, 0.0);
		}

		public Point TopLeftZoomed
		{
			get; set;
		}

		public double ZoomLevel
		{
			get; set;
		}
	}
}
