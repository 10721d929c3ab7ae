using System;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// 	Interface for playback player.
    /// </summary>
    public interface IPlaybackPlayer : IFrameBufferPlayer
    {
        /// <summary>
        /// 	Gets the source stream from which data are recorded.
        /// </summary>
        IRecordedStream SourceStream { get; }

        /// <summary>
        /// 	Gets a value indicating whether the player can play data (i.e. if <see cref="Play(float)"/> method can be called).
        /// </summary>
        bool CanPlay { get; }

        /// <summary>
        /// 	Gets a value indicating whether the player can pause played data (i.e. if <see cref="Pause"/> method can be called).
        /// </summary>
        bool CanPause { get; }

        /// <summary>
        /// 	Gets a value indicating whether the player can resume paused played data (i.e. if <see cref="Resume"/> method can be called).
        /// </summary>
        bool CanResume { get; }

        /// <summary>
        /// Occurs when playback critical performances indicator has been updated.
        /// </summary>
        event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPlayChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetPreviousFrameChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetNextFrameChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanGetFrameChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPauseChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanResumeChanged;

        /// <summary>
        ///     Plays data from current position forward with a given speed (non blocking).
        /// </summary>
        /// <param name="scale">Scale factor that determines how fast should data be played (0 is a still frame).</param>
        void Play(float scale = 1.0f);

        /// <summary>
        ///     Plays data from a given position with a given speed (non blocking).
        /// </summary>
        /// <param name="startTime">Position time stamp from which start to play.</param>
        /// <param name="scale">Scale factor that determines how fast should data be played (0 is a still frame).</param>
        void Play(DateTime? startTime = null, float scale = 1.0f);

        /// <summary>
        ///     Pauses playback of the data (non blocking).
        /// </summary>
        void Pause();

        /// <summary>
        ///     Resumes playback of the data (non blocking, scale of resumed playback remains the same as just prior the pausing).
        /// </summary>
        void Resume();

        /// <summary>
        ///     Gets a previous frame.
        /// </summary>
        void GetPreviousFrame();

        /// <summary>
        ///     Gets a next frame.
        /// </summary>
        void GetNextFrame();

        /// <summary>
        ///     Gets a most precisely available frame according to specified timestamp.
        /// </summary>
        /// <param name="timestamp">Timestamp (date time with millisecond precision).</param>
        void GetFrame(DateTime timestamp);

        /// <summary>
        ///     Resets playback critical performances indicator.
        /// </summary>
        void ResetPlaybackCriticalPerformances();
    }
}
