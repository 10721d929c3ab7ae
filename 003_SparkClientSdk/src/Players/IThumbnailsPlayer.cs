using System;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    ///     Interface for thumbnails player.
    /// </summary>
    public interface IThumbnailsPlayer : IFrameBufferPlayer
    {
        /// <summary>
        ///     Gets the source stream from which data are recorded.
        /// </summary>
        IRecordedStream SourceStream { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can start data acquisition (i.e. if <see cref="Start" /> method
        ///     can be called).
        /// </summary>
        bool CanStart { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can pause data acquisition (i.e. if <see cref="Pause" /> method
        ///     can be called).
        /// </summary>
        bool CanPause { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can resume paused data acquisition (i.e. if <see cref="Resume" />
        ///     method can be called).
        /// </summary>
        bool CanResume { get; }

        /// <summary>
        ///     Occurs when playback critical performances indicator has been updated.
        /// </summary>
        event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;

        /// <summary>
        ///     Occurs when playback has been paused because of critical performances.
        /// </summary>
        event OnPlaybackPausedForCriticalPerformancesEventHandler OnPlaybackPausedForCriticalPerformances;

        /// <summary>
        ///     Occurs when playback has been resumed after it has been paused because of critical performances.
        /// </summary>
        event EventHandler OnPlaybackResumedForCriticalPerformances;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStartChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPauseChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanResumeChanged;

        /// <summary>
        ///     Starts acquiring of the certain thumbnails of the stream data and
        ///     computing of the synchronization points for playing (non blocking).
        /// </summary>
        /// <param name="startTime">Start time.</param>
        /// <param name="stopTime">Stop time.</param>
        /// <param name="interval">Time interval between the sampes in ms.</param>
        void Start(DateTime? startTime, DateTime? stopTime, uint interval);

        /// <summary>
        ///     Pauses acquiring and playing the data (non blocking).
        ///     This is differ from passive seeking when thumbnails are read from data base
        ///     and delivered once on request.
        /// </summary>
        void Pause();

        /// <summary>
        ///     Resumes acquiring and playing the data (non blocking).
        /// </summary>
        void Resume();

        /// <summary>
        ///     Resets playback critical performances indicator.
        /// </summary>
        void ResetPlaybackCriticalPerformances();
    }
}
