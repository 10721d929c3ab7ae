using Spark.DAL.Types;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public static class QuadModeExtensions
	{
		public static QuadMode ToQuadMode(this AlarmQuadMode tileMode)
		{
			if (tileMode == AlarmQuadMode.LiveMode)
			{
				return QuadMode.Live;
			}

			if(tileMode == AlarmQuadMode.PlaybackMode)
			{
				return QuadMode.Playback;
			}

			return QuadMode.LiveAndPlayback;
		}

		public static QuadMode ToQuadMode(this TileMode tileMode)
		{
			if (tileMode == TileMode.Live)
			{
				return QuadMode.Live;
			}

			return QuadMode.Playback;
		}
	}
}
