using System;
using System.Collections.Generic;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    public delegate void OnCanExecutePlayerOperationsChangedEventHanlder(object sender,
        CanExecutePlayerOperationsChangedEventArgs e);

    public interface IPlayer : IDisposable
    {
        /// <summary>
        ///     Gets unique identifier of this player.
        /// </summary>
        Guid Uid { get; }

        /// <summary>
        ///     Gets unique identifier of this client.
        /// </summary>
        Guid ClientUid { get; }

        /// <summary>
        ///     Gets client SDK instance for which player has been created.
        ///     This client SDK instance has been passed to CreatePlayer operation of client SDK.
        /// </summary>
        IClientSdk Client { get; }

        /// <summary>
        ///     Gets unique identifier of the player's source stream.
        /// </summary>
        Guid SourceStreamUid { get; }

        /// <summary>
        ///     Gets the player's source stream.
        /// </summary>
        IStream SourceStream { get; }

        /// <summary>
        ///     Gets the collection of unique identifiers of the player's additional video streams.
        /// </summary>
        IEnumerable<Guid> AdditionalVideoStreams { get; }

        /// <summary>
        ///     Gets the collection of unique identifiers of the player's additional analytics streams.
        /// </summary>
        IEnumerable<Guid> AdditionalAnalyticsStreams { get; }

        /// <summary>
        ///     Gets the collection of unique identifiers of the player's additional audio streams.
        /// </summary>
        IEnumerable<Guid> AdditionalAudioStreams { get; }

        /// <summary>
        ///     Gets a value indicating whether the player has multiple source streams (i.e. if one or more additional streams
        ///     have been added to player).
        /// </summary>
        bool HasMultipleSourceStreams { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is connected with program's writer.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        ///     Gets the player's acquisition (streaming) parameters.
        /// </summary>
        AcquisitionParameters AcquisitionParameters { get; }

        /// <summary>
        ///     Gets the player's status.
        /// </summary>
        MediaSourceStatus Status { get; }

        /// <summary>
        ///     Gets the media stream info.
        /// </summary>
        MediaStreamInfo StreamInfo { get; }

        /// <summary>
        ///     Gets a value indicating whether player is in error.
        /// </summary>
        bool IsInError { get; }

        /// <summary>
        ///     Gets the code of the last error.
        /// </summary>
        uint LastError { get; }

        /// <summary>
        ///     Gets the last error unlocalized message.
        /// </summary>
        string LastErrorUnlocalizedMessage { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is playing.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is paused.
        /// </summary>
        bool IsPaused { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is pausing.
        /// </summary>
        bool IsPausing { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is stopped.
        /// </summary>
        bool IsStopped { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is stopped at the end of the stream.
        /// </summary>
        bool IsStoppedEndStream { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is starting.
        /// </summary>
        bool IsStarting { get; }

        /// <summary>
        ///     Gets a value indicating whether the player is stopping.
        /// </summary>
        bool IsStopping { get; }

        /// <summary>
        ///     Gets a value indicating whether the player has faulted.
        /// </summary>
        bool IsFaulted { get; }

        /// <summary>
        ///     Gets a value indicating whether the player has reached end of stream.
        /// </summary>
        bool IsEndOfStream { get; }

        /// <summary>
        ///     Gets a value indicating whether the player can be stopped (i.e. if <see cref="Stop" /> method can be called).
        /// </summary>
        bool CanStop { get; }

        /// <summary>
        ///     Occurs when playing starts.
        /// </summary>
        event EventHandler OnStart;

        /// <summary>
        ///     Occurs when playing has paused.
        /// </summary>
        event EventHandler OnPause;

        /// <summary>
        ///     Occurs when playing has stopped.
        /// </summary>
        event EventHandler OnStop;

        /// <summary>
        ///     Occurs when an error occurs.
        /// </summary>
        event OnErrorEventHandler OnError;

        /// <summary>
        ///     Occurs when statistics have been updated.
        /// </summary>
        event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;

        /// <summary>
        ///     Occurs when status has changed.
        /// </summary>
        event OnStatusChangedEventHandler OnStatusChanged;

        /// <summary>
        ///     Occurs when additional stream (source) status has changed.
        /// </summary>
        event OnAdditionalMediaSourceStatusChangedEventHandler OnAdditionalStreamStatusChanged;

        /// <summary>
        ///     Occurs when additional stream gets out of synchronization with video stream.
        /// </summary>
        event OnAdditionalMediaSourceOutOfSyncEventHandler OnAdditionalStreamOutOfSync;

        /// <summary>
        ///     Occurs when media stream info has changed.
        /// </summary>
        event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;

        event OnCanExecutePlayerOperationsChangedEventHanlder OnCanStopChanged;

        /// <summary>
        ///     Stops player.
        /// </summary>
        void Stop();

        /// <summary>
        ///     Blocks until the player has stopped.
        /// </summary>
        void WaitForStop();

        /// <summary>
        ///     Determines if source (additional) stream is enabled.
        /// </summary>
        /// <param name="streamUid">Stream to test.</param>
        /// <returns></returns>
        bool IsSourceStreamEnabled(Guid streamUid);

        /// <summary>
        ///     Enables source (additional) stream.
        /// </summary>
        /// <param name="streamUid">Stream to enable.</param>
        void EnableSourceStream(Guid streamUid);

        /// <summary>
        ///     Disables source (additional) stream.
        /// </summary>
        /// <param name="streamUid">Stream to disable.</param>
        void DisableSourceStream(Guid streamUid);

        /// <summary>
        ///     Adds a video stream.
        /// </summary>
        /// <param name="stream">Stream to add.</param>
        /// <param name="presenterParameters">Media frames presenter's stream synchronization parameters.</param>
        void AddVideoStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters);

        /// <summary>
        ///     Adds an analytics stream.
        /// </summary>
        /// <param name="stream">Stream to add.</param>
        /// <param name="presenterParameters">Media frames presenter's stream synchronization parameters.</param>
        void AddAnalyticsStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters);

        /// <summary>
        ///     Adds an audio stream.
        /// </summary>
        /// <param name="stream">Stream to add.</param>
        /// <param name="presenterParameters">Media frames presenter's stream synchronization parameters.</param>
        void AddAudioStream(IStream stream, MediaFramesPresenterStreamSyncParameters presenterParameters);

        /// <summary>
        ///     Removes previously added stream.
        /// </summary>
        /// <param name="streamUid">Stream to remove.</param>
        void RemoveStream(Guid streamUid);

        /// <summary>
        ///     Gets the status of the pointed stream.
        /// </summary>
        /// <param name="streamUid">Stream.</param>
        /// <returns></returns>
        MediaSourceStatus GetAdditionalStreamStatus(Guid streamUid);

        /// <summary>
        ///     Determines if additional stream is out of synchronization with video stream.
        /// </summary>
        /// <param name="streamUid">Stream to test.</param>
        /// <returns></returns>
        bool IsAdditionalStreamOutOfSync(Guid streamUid);

        /// <summary>
        ///     Gets an average time duration of an additional stream out of synchronization.
        /// </summary>
        /// <param name="streamUid">Stream.</param>
        /// <returns></returns>
        TimeSpan GetAdditionalStreamOutOfSyncAvg(Guid streamUid);
    }
}
