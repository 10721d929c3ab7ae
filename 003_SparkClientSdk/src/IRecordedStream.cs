/*
 * Describes a recorded stream, which records one or more source streams into an archive. Its
 * behaviour is set by pre- and post-recording lengths, a retention limit and a scheduler. Its live
 * state is reported through recording, playback and manual-recording statuses, each with a change
 * event, and the user's rights through three privileges, each with a change event. The player
 * section works in pairs: every Create method has a matching ReleasePlayer overload for the same
 * player type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Spark.Client.Sdk.Players;

namespace Spark.Client.Sdk
{
    public interface IRecordedStream : IStream
    {
        // elements
               System.Guid      ArchiveUid { get; set; }
        /// <summary>
        /// ParentArchive is a read-only object view of the archive selected by the settable
        /// ArchiveUid above.
        /// </summary>
        IArchive         ParentArchive { get; }

        uint PreRecording { get; set; }

        uint PostRecording { get; set; }

        uint MaxRetention { get; set; }

        /// <summary>
        /// SchedulerType is settable, while Scheduler is read-only, so schedule contents are edited
        /// through the returned object.
        /// </summary>
        SchedulerType SchedulerType { get; set; }
        IRecordedStreamScheduler Scheduler { get; }

        /// <summary>
        /// The source streams are exposed both as raw Guid references and as typed views, which are
        /// filtered by entity kind or resolved to their devices.
        /// </summary>
        IEnumerable<ISourceStream> SourceStreams { get;  }
        IEnumerable<ILiveStream> SourceStreamEntities { get; }
        IEnumerable<IVideoStream> SourceVideoStreams { get; }
        IEnumerable<IAnalyticsStream> SourceAnalyticsStreams { get; }
        IEnumerable<IDevice> SourceStreamsDevices { get; }
        /// <summary>
        /// A source stream is added by Guid and removed by passing the ISourceStream entry returned
        /// here.
        /// </summary>
        ISourceStream CreateSourceStream(Guid uid);
        bool RemoveSourceStream(ISourceStream sourceStream);
    
        // statuses
        
        bool IsRecording { get; }
        bool IsPlayingback { get; }
        bool IsManualRecording { get; }

        // status events

        event BooleanStatusEventHandler OnRecordingStatusChanged;
        event BooleanStatusEventHandler OnPlayingbackStatusChanged;
        event BooleanStatusEventHandler OnManualRecordingStatusChanged;

        // privileges

        bool IsPlaybackPrivilegeAcquired { get; }
        bool IsExportPrivilegeAcquired { get; }
        bool IsManualRecordingPrivilegeAcquired { get; }

        // privilege change events
        event PrivilegeChangedEventHandler OnPlaybackPrivilegeChanged;
        event PrivilegeChangedEventHandler OnExportPrivilegeChanged;
        event PrivilegeChangedEventHandler OnManualRecordingPrivilegeChanged;

        // methods

        Task<CommandResult> SetManualRecordingAction(RecordingActions action);
        /// <summary>
        /// A query takes a begin/end window. The timestamp query also takes a TimeSpan filter
        /// argument.
        /// </summary>
        Task<RecordingTimeStampsResult> GetRecordingTimestamps(DateTime begin, DateTime end, TimeSpan filter);
        Task<RecordingSizeResult> GetRecordingSize(DateTime begin, DateTime end);

        #region Player Management
        /// <summary>
        /// Call the ReleasePlayer overload that matches the player type for each player you create;
        /// the overload is picked by the static type of the argument.
        /// </summary>
        IPlaybackPlayer CreatePlaybackPlayer(PlaybackPlayerParameters parameters);
        void ReleasePlayer(IPlaybackPlayer player);

        IExportPlayer CreateExportPlayer(ExportPlayerParameters parameters);
        void ReleasePlayer(IExportPlayer player);

        IThumbnailsPlayer CreateThumbnailsPlayer(ThumbnailsPlayerParameters parameters);
        void ReleasePlayer(IThumbnailsPlayer player);
        #endregion
    }
}
