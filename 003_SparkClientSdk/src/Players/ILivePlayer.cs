using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// 	Interface for live player.
    /// </summary>
    public interface ILivePlayer : IFrameBufferPlayer
    {
        /// <summary>
        /// 	Gets the source stream from which data are acquired.
        /// </summary>
        ILiveStream SourceStream { get; }

        /// <summary>
        /// 	Gets a value indicating whether the player can play data (i.e. if <see cref="Play"/> method can be called).
        /// </summary>
        bool CanPlay { get; }

        /// <summary>
        /// Occurs when playback critical performances indicator has been updated.
        /// </summary>
        event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPlayChanged;

        /// <summary>
        /// 	Starts acquiring and playing data (non blocking).
        /// </summary>
        void Play();

        /// <summary>
        /// Resets playback critical performances indicator.
        /// </summary>
        void ResetPlaybackCriticalPerformances();
    }
}
