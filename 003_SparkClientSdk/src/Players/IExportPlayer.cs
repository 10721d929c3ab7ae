using System;
using System.Collections.Generic;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    
    /// <summary>
    ///     Interface for export player.
    /// </summary>
    public interface IExportPlayer : IPlayer
    {
        /// <summary>
        ///     Gets the source stream from which data are recorded.
        /// </summary>
        IRecordedStream SourceStream { get; }

#pragma warning disable 108

        /// <summary>
        ///     Gets the list of the streams from which additional video data are recorded.
        /// </summary>
        IEnumerable<IRecordedStream> AdditionalVideoStreams { get; }

        /// <summary>
        ///     Gets the list of the streams from which additional analytics data are recorded.
        /// </summary>
        IEnumerable<IRecordedStream> AdditionalAnalyticsStreams { get; }

#pragma warning restore

        /// <summary>
        ///     Gets the list of the streams from which additional audio data are recorded.
        /// </summary>
        IEnumerable<IRecordedStream> AdditionalAudioStreams { get; }

        /// <summary>
        ///     Gets the download parameters.
        /// </summary>
        DownloadParameters DownloadParameters { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can start exporting data (i.e. if <see cref="Start" /> method can be
        ///     called).
        /// </summary>
        bool CanStart { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can pause exported data (i.e. if <see cref="Pause" /> method can be
        ///     called).
        /// </summary>
        bool CanPause { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can resume paused exported data (i.e. if <see cref="Resume" /> method
        ///     can be called).
        /// </summary>
        bool CanResume { get; }

        /// <summary>
        ///     Occurs when download of first media buffer occured.
        /// </summary>
        event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;

        /// <summary>
        ///     Occurs when download statistics were updated.
        /// </summary>
        event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;

        /// <summary>
        ///     Occurs when download error occured.
        /// </summary>
        event OnErrorEventHandler OnDownloadError;

        /// <summary>
        ///     Occurs when download critical performances indicator has been updated.
        /// </summary>
        event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;

        /// <summary>
        ///     Occurs when download has been paused because of critical performances.
        /// </summary>
        event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;

        /// <summary>
        ///     Occurs when download has been resumed after it has been paused because of critical performances.
        /// </summary>
        event EventHandler OnDownloadResumedForCriticalPerformances;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStartChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPauseChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanResumeChanged;

        /// <summary>
        ///     Starts extracting recording and computing of the synchronization points for playing
        ///     (asynchronous).
        /// </summary>
        /// <param name="parameters">
        ///     Export settings.
        /// </param>
        /// <param name="startTime">
        ///     The start time.
        /// </param>
        /// <param name="stopTime">
        ///     The stop time.
        /// </param>
        void Start(DownloadParameters parameters, DateTime? startTime, DateTime? stopTime);

        /// <summary>
        ///     Pauses exporting of the data (non blocking).
        /// </summary>
        void Pause();

        /// <summary>
        ///     Resumes exporting of the data (non blocking).
        /// </summary>
        void Resume();

        /// <summary>
        ///     Stops exporting data (non blocking).
        /// </summary>
        void StopExport();

        /// <summary>
        ///     Blocks until all background threads of export player have stopped.
        /// </summary>
        void WaitForStopExport();

        /// <summary>
        ///     Resets download critical performances indicator.
        /// </summary>
        void ResetDownloadCriticalPerformances();
    }
}
