/*
 * Holds a video frame with its UTC time and that time in a given zone. The image is frozen when
 * possible, which makes it read-only and usable from threads other than the one that created it.
 */
using System;

using Spark.Utils.Extensions;

namespace Spark.UserControls.Presentation.ComponentModel
{
	using System.Windows.Media;


	public class Thumbnail
	{
		public Thumbnail(DateTime utcFrameTime, ImageSource frame, TimeZoneInfo timeZoneInfo)
		{
			UtcFrameTime = utcFrameTime;
			FrameTime = UtcFrameTime.SpecifyTimeZone(timeZoneInfo);
			this.Frame = frame;

			if (this.Frame.CanFreeze && !this.Frame.IsFrozen)
			{
				this.Frame.Freeze();
			}
		}

		public DateTime UtcFrameTime { get; private set; }
		public DateTime FrameTime { get; private set; }

		public ImageSource Frame { get; private set; }
	}
}
