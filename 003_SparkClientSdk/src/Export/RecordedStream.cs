using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Spark.Archive;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// Contains references to one or more <see cref="LiveStream"/> resources.
    /// It provides info about the sources and defines if and how the streams
    /// should be recorded.
    /// </summary>
    [ResourceType("recordedstream")]
    internal class RecordedStream : Stream, IRecordedStream
    {
        private FakeRecordedStreamScheduler oldScheduler;

        private List<LiveStream> sourceStreamEntities;
        private ReaderWriterLockSlim sourceStreamEntitiesLock;
        private bool disposed;

        public RecordedStream(Factories.ResourcesFactory resourcesFactory, Factories.PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory)
        {
            oldScheduler = null;

            sourceStreamEntities = new List<LiveStream>();
            sourceStreamEntitiesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            disposed = false;
        }

        protected override void InternalInitialize(ExportClientSdk client, XmlElement xmlElement, Module module, Resource parent = null)
        {
            base.InternalInitialize(client, xmlElement, module, parent);
            UpdateSourceStreamEntities();
        }

        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            IRecordedStream recordedStream = (originalEntity as IRecordedStream);

            if (recordedStream == null)
            {
                throw new ArgumentException("Cannot initialize recordedstream from entity if the entity is not an IRecordedStream.");
            }

            base.CopyPropertiesFrom(originalEntity);

            this.ArchiveUid = recordedStream.ArchiveUid;
            this.MaxRetention = recordedStream.MaxRetention;
            this.PreRecording = recordedStream.PreRecording;
            this.PostRecording = recordedStream.PostRecording;
            
            this.Scheduler.CopyFrom(recordedStream.Scheduler);

            SourceStreams.ForEach(s => this.RemoveSourceStream(s));
            recordedStream.SourceStreams.ForEach(s => this.CreateSourceStream(s.StreamUid));
            UpdateSourceStreamEntities();
        }

        public override string DisplayName
        {
            get
            {
                var currentDevice = SourceStreamsDevices.FirstOrDefault();

                if (currentDevice != null && !Name.StartsWith(string.Format("{0} -", currentDevice.Name), StringComparison.InvariantCultureIgnoreCase))
                {
                    return string.Format("{0} - {1}", currentDevice.Name, Name);
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }

        internal Archive ParentArchive
        {
            get { return client.GetInnerResource<Archive>(ArchiveUid); }
        }

        IArchive IRecordedStream.ParentArchive
        {
            get { return ParentArchive; }
        }

        /// <summary>
        /// Gets or sets the UID of the <see cref="Archive"/> where the recorded resource should be stored.
        /// </summary>
        /// <value>
        /// The GUID representing the Uid of the <see cref="Archive"/>.
        /// </value>
        [ElementName("archive")]
        public Guid ArchiveUid
        {
            get { return GetElementValue(() => ArchiveUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => ArchiveUid, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the pre-recording duration.
        /// </summary>
        /// <value>
        /// The pre-recording duration representing the time in seconds the <see cref="RecordedStream"/> should buffer before recording starts.
        /// </value>
        [ElementName("prerecording")]
        public UInt32 PreRecording
        {
            get { return GetElementValue(() => PreRecording, "0").ToSdkUInt32(); }
            set { SetElementValue(() => PreRecording, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the post recording duration.
        /// </summary>
        /// <value>
        /// The post recording duration representing the time in seconds the <see cref="RecordedStream"/> should continue buffering after recording
        /// has ended.
        /// </value>
        [ElementName("postrecording")]
        public UInt32 PostRecording
        {
            get { return GetElementValue(() => PostRecording, "0").ToSdkUInt32(); }
            set { SetElementValue(() => PostRecording, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the retention period on the system the <see cref="RecordedStream"/> is configured for.
        /// </summary>
        /// <value>
        /// The retention period.
        /// </value>
        [ElementName("maxretention")]
        public UInt32 MaxRetention
        {
            get { return GetElementValue(() => MaxRetention, "0").ToSdkUInt32(); }
            set { SetElementValue(() => MaxRetention, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the scheduler type.
        /// </summary>
        /// <value>
        /// The scheduler type.
        /// </value>
        public SchedulerType SchedulerType
        {
            get { return GetSchedulerType(); }
            set
            {
                var recordedStreamScheduler = Scheduler;

                // If there is a scheduler then set the scheduler type.
                if (recordedStreamScheduler != null && GetSchedulerType() != value)
                {
                    switch (value)
                    {
                        case SchedulerType.Scheduled:
                            if (oldScheduler != null)
                            {
                                recordedStreamScheduler.CopyFrom(oldScheduler);
                                oldScheduler = null;
                            }
                            break;
                        case SchedulerType.Always:
                            // Create a copy of the scheduler before deleting all days.
                            oldScheduler = new FakeRecordedStreamScheduler();
                            oldScheduler.CopyFrom(recordedStreamScheduler);

                            // Remove all days, they are not needed
                            recordedStreamScheduler.Days.ForEach(d => recordedStreamScheduler.RemoveDay(d));

                            recordedStreamScheduler.CreateDay(DayNames.Everyday).CreateInterval(TimeSpan.FromHours(0D), TimeSpan.FromHours(24D)).RecordingTrigger.Trigger = TriggerType.Continuous;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the scheduler.
        /// </summary>
        /// <value>
        /// The scheduler.
        /// </value>
        [ElementName("scheduler")]
        public RecordedStreamScheduler Scheduler
        {
            get { return GetComplexElement(() => Scheduler); }
        }

        IRecordedStreamScheduler IRecordedStream.Scheduler
        {
            get { return Scheduler; }
        }

        /// <summary>
        /// Gets a list of the source streams.
        /// </summary>
        /// <value>
        /// The list of source streams.
        /// </value>
        [ElementName("streams")]
        public IEnumerable<ISourceStream> SourceStreams
        {
            get { return GetComplexElementCollection<SourceStream, ISourceStream>(() => SourceStreams); }
        }

        /// <summary>
        /// Gets the source stream entities.
        /// </summary>
        /// <value>
        /// The source stream entities.
        /// </value>
        public IEnumerable<ILiveStream> SourceStreamEntities
        {
            get
            {
                if (disposed)
                {
                    return new LiveStream[0];
                }

                sourceStreamEntitiesLock.EnterWriteLock();

                try
                {
                    return sourceStreamEntities.ToArray();
                }
                finally
                {
                    sourceStreamEntitiesLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Gets the source stream entities of type video.
        /// </summary>
        /// <value>
        /// The source stream entities of type video.
        /// </value>
        public IEnumerable<IVideoStream> SourceVideoStreams
        {
            get
            {
                if (disposed)
                {
                    return new VideoStream[0];
                }

                sourceStreamEntitiesLock.EnterWriteLock();

                try
                {
                    return sourceStreamEntities.OfType<VideoStream>().ToArray();
                }
                finally
                {
                    sourceStreamEntitiesLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Gets the source stream entities of type analytics.
        /// </summary>
        /// <value>
        /// The source stream entities of type analytics.
        /// </value>
        public IEnumerable<IAnalyticsStream> SourceAnalyticsStreams
        {
            get
            {
                if (disposed)
                {
                    return new AnalyticsStream[0];
                }

                sourceStreamEntitiesLock.EnterWriteLock();

                try
                {
                    return sourceStreamEntities.OfType<AnalyticsStream>().ToArray();
                }
                finally
                {
                    sourceStreamEntitiesLock.ExitWriteLock();
                }
            }
        }

        public IEnumerable<IDevice> SourceStreamsDevices
        {
            get
            {
                if (disposed)
                {
                    return new Device[0];
                }

                return SourceStreamEntities.Select(sse => sse.RelatedDevice).Distinct().ToArray();
            }
        }

        /// <summary>
        /// Creates a new stream.
        /// </summary>
        /// <param name="uid">The uid for the new stream.</param>
        public ISourceStream CreateSourceStream(Guid uid)
        {
            if (SourceStreams.None((ss) => ss.StreamUid == uid))
            {
                var parent = GetXmlChildNode(() => this.SourceStreams);

                if (parent != null)
                {
                    XmlElement xmlElement = parent.OwnerDocument.CreateElement("stream");

                    if (xmlElement != null)
                    {
                        parent.AppendChild(xmlElement);

                        sourceStreamEntitiesLock.EnterUpgradeableReadLock();

                        try
                        {
                            if (sourceStreamEntities.None(sse => sse.Uid == uid))
                            {
                                sourceStreamEntitiesLock.EnterWriteLock();

                                try
                                {
                                    LiveStream liveStream = client.GetInnerResource<LiveStream>(uid);

                                    if (liveStream != null)
                                    {
                                        sourceStreamEntities.Add(liveStream);
                                    }
                                }
                                finally
                                {
                                    sourceStreamEntitiesLock.ExitWriteLock();
                                }
                            }
                        }
                        finally
                        {
                            sourceStreamEntitiesLock.ExitUpgradeableReadLock();
                        }

                        var result = new SourceStream(xmlElement, this);
                        result.StreamUid = uid;

                        UpdateModuleHasChanges();

                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Removes an existing source stream.
        /// </summary>
        /// <param name="sourceStream">The source stream to remove.</param>
        public bool RemoveSourceStream(ISourceStream sourceStream)
        {
            var stream = sourceStream as SourceStream;

            if (stream != null)
            {
                var parent = GetXmlChildNode(() => this.SourceStreams);

                if (parent != null)
                {
                    var result = parent.RemoveChild(stream.xmlElement);

                    if (result != null)
                    {
                        sourceStreamEntitiesLock.EnterUpgradeableReadLock();

                        try
                        {
                            var sse = sourceStreamEntities.FirstOrDefault(se => se.Uid == sourceStream.StreamUid);

                            if (sse != null)
                            {
                                sourceStreamEntitiesLock.EnterWriteLock();

                                try
                                {
                                    sourceStreamEntities.Remove(sse);
                                }
                                finally
                                {
                                    sourceStreamEntitiesLock.ExitWriteLock();
                                }
                            }
                        }
                        finally
                        {
                            sourceStreamEntitiesLock.ExitUpgradeableReadLock();
                        }
                        UpdateModuleHasChanges();
                    }
                    return (result != null);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the recording status of the resource.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the recording status of the resource is true; otherwise, <c>false</c>.
        /// </value>
        [ElementName("recording")]
        public bool IsRecording
        {
            get { return GetBooleanStatusValue(() => IsRecording); }
            set { SetBooleanStatusValue(() => IsRecording, value); }
        }

        /// <summary>
        /// Gets or sets the playbackstatus of the resource.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the playback status of the resource is true; otherwise, <c>false</c>.
        /// </value>
        [ElementName("playback")]
        public bool IsPlayingback
        {
            get { return GetBooleanStatusValue(() => IsPlayingback); }
            set { SetBooleanStatusValue(() => IsPlayingback, value); }
        }

        /// <summary>
        /// Gets or sets the manual recording status of the resource.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the manual recording status of the resource is true; otherwise, <c>false</c>.
        /// </value>
        [ElementName("manual_recording")]
        public bool IsManualRecording
        {
            get { return GetBooleanStatusValue(() => IsManualRecording); }
            set { SetBooleanStatusValue(() => IsManualRecording, value); }
        }

        /// <summary>
        /// Gets or sets the exporting status of the resource.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the exporting status of the resource is true; otherwise, <c>false</c>.
        /// </value>
        [ElementName("export")]
        public bool IsExporting
        {
            get { return GetBooleanStatusValue(() => IsExporting); }
            set { SetBooleanStatusValue(() => IsExporting, value); }
        }

        /// <summary>
        /// Occurs when the recording changes.
        /// </summary>
        public event BooleanStatusEventHandler OnRecordingStatusChanged;

        /// <summary>
        /// Occurs when the playbacking changes.
        /// </summary>
        public event BooleanStatusEventHandler OnPlayingbackStatusChanged;

        /// <summary>
        /// Occurs when the manual recording status changes.
        /// </summary>
        public event BooleanStatusEventHandler OnManualRecordingStatusChanged;

        /// <summary>
        /// Occurs when the exporting changes.
        /// </summary>
        public event BooleanStatusEventHandler OnExportingStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => this.IsRecording))
            {
              if (OnRecordingStatusChanged != null)
                OnRecordingStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => this.IsPlayingback))
            {
              if (OnPlayingbackStatusChanged != null)
                OnPlayingbackStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => this.IsManualRecording))
            {
              if (OnManualRecordingStatusChanged != null)
                OnManualRecordingStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => this.IsExporting))
            {
              if (OnExportingStatusChanged != null)
                OnExportingStatusChanged(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Sets the initial statuses values.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            base.SetInitialStatusesValues();

            // Change all initial bool values to false
            IsRecording = false;
            IsPlayingback = false;
            IsExporting = false;
            IsManualRecording = false;
        }


        /// <summary>
        /// Gets a value indicating whether the client has playback privilege for the <see cref="RecordedStream"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this client has playback privilege for this <see cref="RecordedStream"/>; otherwise, <c>false</c>.
        /// </value>
        [ElementName("playback")]
        public bool IsPlaybackPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsPlaybackPrivilegeAcquired); }
        }

        /// <summary>
        /// Gets a value indicating whether the client has export privilege for the <see cref="RecordedStream"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this client has export privilege for this <see cref="RecordedStream"/>; otherwise, <c>false</c>.
        /// </value>
        [ElementName("export")]
        public bool IsExportPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsExportPrivilegeAcquired); }
        }

        /// <summary>
        /// Gets a value indicating whether the client has manual recording privilege for the <see cref="RecordedStream"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this client has manual recording privilege for this <see cref="RecordedStream"/>; otherwise, <c>false</c>.
        /// </value>
        [ElementName("manual_recording")]
        public bool IsManualRecordingPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsManualRecordingPrivilegeAcquired); }
        }

        /// <summary>
        /// Occurs when the playback privilege status is changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnPlaybackPrivilegeChanged;

        /// <summary>
        /// Occurs when the export privilege status is changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnExportPrivilegeChanged;

        /// <summary>
        /// Occurs when the manual recording privilege status is changed.
        /// </summary>
        public event PrivilegeChangedEventHandler OnManualRecordingPrivilegeChanged;

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => this.IsPlaybackPrivilegeAcquired))
            {
                if (OnPlaybackPrivilegeChanged != null)
                    OnPlaybackPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed(() => this.IsExportPrivilegeAcquired))
            {
                if (OnExportPrivilegeChanged != null)
                    OnExportPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed(() => this.IsManualRecordingPrivilegeAcquired))
            {
                if(OnManualRecordingPrivilegeChanged != null)
                    OnManualRecordingPrivilegeChanged(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        /// <summary>
        /// Starts or stops manual recording on stream
        /// </summary>
        /// <param name="action">Action to be done</param>
        /// <returns>Tasked Command Result</returns>
        public Task<CommandResult> SetManualRecordingAction(RecordingActions action)
        {
            throw new InvalidOperationException("On Export Client Sdk you cannot start manual recording.");
        }

        /// <summary>
        /// Gets the recording timestamps for the specified period.
        /// </summary>
        /// <param name="begin">The begin time.</param>
        /// <param name="end">The end time.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>Tasked Recording Timestamps Result</returns>
        public Task<RecordingTimeStampsResult> GetRecordingTimestamps(DateTime begin, DateTime end, TimeSpan filter)
        {
            return Task.Factory.StartNew(() =>
            {
                string path = GetSparkArchivePath();

                if (string.IsNullOrWhiteSpace(path))
                {
                    return RecordingTimeStampsResult.NoAnswer(false);
                }

                using (var archive = new SparkArchive(path))
                {
                    TimestampsResult tsResult = archive.FindTimestamps(Uid, begin, end, filter);
                    var timestamps = new List<Tuple<DateTime, DateTime>>();
                    tsResult.Timestamps.ForEach(tr => timestamps.Add(new Tuple<DateTime, DateTime>(tr.Begin, tr.End)));
                    return RecordingTimeStampsResult.FromAnswer(filter, tsResult.Begin, tsResult.End, timestamps);
                }
            });
        }

        /// <summary>
        /// Gets the size of the recorded data for the specified period.
        /// </summary>
        /// <param name="begin">The begin time.</param>
        /// <param name="end">The end time.</param>
        /// <returns>Tasked Recording Size Result</returns>
        public Task<RecordingSizeResult> GetRecordingSize(DateTime begin, DateTime end)
        {
            return Task.Factory.StartNew(() =>
            {
                string path = GetSparkArchivePath();

                if (string.IsNullOrWhiteSpace(path))
                {
                    return RecordingSizeResult.NoAnswer(false);
                }

                using (var archive = new SparkArchive(path))
                {
                    ulong size = archive.GetRangeSize(Uid, begin, end);

                    return RecordingSizeResult.FromAnswer((long)size);
                }
            });
        }

        public IPlaybackPlayer CreatePlaybackPlayer(PlaybackPlayerParameters parameters)
        {
            var archivePath = GetSparkArchivePath();

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                return null;
            }

            return playersFactory.CreateSparkArchivePlaybackPlayer(parameters, this, archivePath);
        }

        public void ReleasePlayer(IPlaybackPlayer player)
        {
            playersFactory.Release(player);
        }

        /// <summary>
        /// Gets an export player to go with this stream.
        /// </summary>
        public IExportPlayer CreateExportPlayer(ExportPlayerParameters parameters)
        {
            var archivePath = GetSparkArchivePath();

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                return null;
            }

            return playersFactory.CreateSparkArchiveExportPlayer(parameters, this, archivePath);
        }

        public void ReleasePlayer(IExportPlayer player)
        {
            playersFactory.Release(player);
        }

        /// <summary>
        /// Gets a thumbnails player to go with this stream.
        /// </summary>
        public IThumbnailsPlayer CreateThumbnailsPlayer(ThumbnailsPlayerParameters parameters)
        {
            var archivePath = GetSparkArchivePath();

            if (string.IsNullOrWhiteSpace(archivePath))
            {
                return null;
            }

            return playersFactory.CreateSparkArchiveThumbnailsPlayer(parameters, this, archivePath);
        }

        public void ReleasePlayer(IThumbnailsPlayer player)
        {
            playersFactory.Release(player);
        }

        private string GetSparkArchivePath()
        {
                Archive archive = ParentArchive;
                if (archive != null)
                {
                    return archive.GetArchivePath();
                }
                return string.Empty;
        }

        internal Interop.MediaData.MediaSourceParameters CreatePlaybackMediaSourceParameters(string archivePath)
        {
            return new MediaSourceParameters
            {
                Uid = this.Uid,
                MediaSourceType = MediaSourceType.PRERECORDED,
                Protocol = StreamProtocol.SPARK_ARCHIVE,
                Url = archivePath
            };
        }

        internal Interop.MediaData.MediaSourceParameters CreateExportMediaSourceParameters(string archivePath)
        {
            return new MediaSourceParameters
            {
                Uid = this.Uid,
                MediaSourceType = MediaSourceType.PRERECORDED,
                Protocol = StreamProtocol.SPARK_ARCHIVE,
                Url = string.Format("{0}?fps=0.0", archivePath)
            };
        }

        private SchedulerType GetSchedulerType()
        {
            var schedule = Scheduler;

            if (schedule == null)
            {
                return SchedulerType.Always;
            }
            else
            {
                if (schedule.Days.Count() == 1)
                {
                    var firstDay = schedule.Days.FirstOrDefault(d => d.Name == DayNames.Everyday);

                    if (firstDay != null && firstDay.Intervals.Count() == 1)
                    {
                        var firstTimeslot = firstDay.Intervals.First();

                        if (firstTimeslot != null && firstTimeslot.RecordingTrigger.Trigger == TriggerType.Continuous &&
                            firstTimeslot.Begin == TimeSpan.Zero && firstTimeslot.End == TimeSpan.FromHours(24D))
                        {
                            return SchedulerType.Always;
                        }
                    }
                }
            }

            return SchedulerType.Scheduled;
        }

        internal void UpdateSourceStreamEntities()
        {
            if (disposed)
            {
                return;
            }

            sourceStreamEntitiesLock.EnterWriteLock();

            try
            {
                sourceStreamEntities.Clear();
                sourceStreamEntities.AddRange(client.GetResources<LiveStream>(SourceStreams.Select(ss => ss.StreamUid)));
            }
            finally
            {
                sourceStreamEntitiesLock.ExitWriteLock();
            }
        }

        internal bool RemoveSourceStreamEntity(LiveStream sourceStreamEntity)
        {
            sourceStreamEntitiesLock.EnterWriteLock();

            try
            {
                return sourceStreamEntities.Remove(sourceStreamEntity);
            }
            finally
            {
                sourceStreamEntitiesLock.ExitWriteLock();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    sourceStreamEntities.Clear();
                    sourceStreamEntitiesLock.Dispose();
                }

                sourceStreamEntities = null;
                sourceStreamEntitiesLock = null;
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
