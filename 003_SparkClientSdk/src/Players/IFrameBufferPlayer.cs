using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// 	Interface for frame buffer player.
    /// </summary>
    public interface IFrameBufferPlayer : IPlayer
    {
        /// <summary>
        /// Occurs when software buffer frame is ready to be presented.
        /// </summary>
        event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;

        /// <summary>
        /// Occurs when texture frame is ready to be presented
        /// </summary>
        event OnNewHwVideoFrameEventHandler OnNewHwVideoFrame;

        /// <summary>
        /// Occurs when video frame has been corrupted or not found in a data base.
        /// </summary>
        event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;
    }
}
