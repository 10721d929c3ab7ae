/*
 * Maps alarm modes and tile modes onto QuadMode.
 */
using Spark.DAL.Types;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public static class QuadModeExtensions
	{
		public static QuadMode ToQuadMode(this AlarmQuadMode tileMode)
		{
			if (tileMode == AlarmQuadMode.Live)
			{
				return QuadMode.Live;
			}

			if(tileMode == AlarmQuadMode.Playback)
			{
				return QuadMode.Playback;
			}

			// Any AlarmQuadMode other than Live or Playback falls through to LiveAndPlayback.
			return QuadMode.LiveAndPlayback;
		}

		public static QuadMode ToQuadMode(this TileMode tileMode)
		{
			if (tileMode == TileMode.Live)
			{
				return QuadMode.Live;
			}

			// Every TileMode except Live maps to Playback.
			return QuadMode.Playback;
		}
	}
}
