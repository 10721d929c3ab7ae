#region Using Directives

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Players;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Spark.Client.Sdk.Protocol
{
	#region RecordedStream class

	[ResourceType("recordedstream")]
	internal class RecordedStream : Stream, IRecordedStream
	{
		#region Private fields

		private FakeRecordedStreamScheduler oldScheduler = null;
		private List<SourceStream> sourceStreams = new List<SourceStream> ();
		private ReaderWriterLockSlim sourceStreamsLock = new ReaderWriterLockSlim (LockRecursionPolicy.SupportsRecursion);
		private List<LiveStream> sourceStreamEntities = new List<LiveStream> ();
		private ReaderWriterLockSlim sourceStreamEntitiesLock = new ReaderWriterLockSlim (LockRecursionPolicy.SupportsRecursion);
		private bool disposed = false;

		#endregion

		#region Logging fields

		private static readonly log4net.ILog recordingTimestampsLog = log4net.LogManager.GetLogger ("Spark.Protocol.RecordedStream.Timestamps");

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the RecordedStream class. Internal access only.
		/// </summary>
		/// <param name="resourcesFactory">Incoming resources factory(enables communication from client to server).</param>
		/// <param name="playersFactory">Incoming clients factory (enables communication with MediaServer).</param>
		public RecordedStream (ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
			: base (resourcesFactory, playersFactory)
		{
		}

		#endregion

		#region IRecordedStream overrides

		#region Public properties

		/// <summary>
		/// Override display name being "device name - name" using the first source device, only if the recorded stream doesn't have the device name as the name already.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				var firstDevice = SourceStreamsDevices.FirstOrDefault ();
				if (firstDevice != null && !Name.StartsWith (string.Format ("{0} -", firstDevice.Name), StringComparison.InvariantCultureIgnoreCase))
				{
					return string.Format ("{0} - {1}", firstDevice.Name, Name);
				}
				return base.DisplayName;
			}
		}

		/// <summary>
		/// Gets the parent archive this recorded stream is attached to.
		/// </summary>
		internal Archive ParentArchive
		{ get { return client.GetInnerResource<Archive> (ArchiveUid); } }

		IArchive IRecordedStream.ParentArchive
		{ get { return ParentArchive; } }

		/// <summary>
		/// Gets or sets the uid of the parent archive this recorded stream is attached to.
		/// </summary>
		[ElementName ("archive")]
		public Guid ArchiveUid
		{
			get { return GetElementValue (() => ArchiveUid).ToSdkGuid (); }
			set { SetElementValue (() => ArchiveUid, value.ToSdkString ()); }
		}

		/// <summary>
		/// Gets or sets the amount of seconds of historical data to keep.
		/// </summary>
		[ElementName ("prerecording")]
		public uint PreRecording
		{
			get { return GetElementValue (() => PreRecording, "0").ToSdkUInt32 (); }
			set { SetElementValue (() => PreRecording, value.ToSdkString ()); }
		}

		/// <summary>
		/// Gets or sets the amount of seconds of data to keep after the triggering event expires.
		/// </summary>
		[ElementName ("postrecording")]
		public uint PostRecording
		{
			get { return GetElementValue (() => PostRecording, "0").ToSdkUInt32 (); }
			set { SetElementValue (() => PostRecording, value.ToSdkString ()); }
		}

		/// <summary>
		/// Gets or sets the amount of retention/days to keep data.
		/// </summary>
		[ElementName ("maxretention")]
		public uint MaxRetention
		{
			get { return GetElementValue (() => MaxRetention, "0").ToSdkUInt32 (); }
			set { SetElementValue (() => MaxRetention, value.ToSdkString ()); }
		}

		#endregion

		#region Public scheduler

		/// <summary>
		/// Gets or sets the type of scheduler active on the recorded stream.
		/// </summary>
		public SchedulerType SchedulerType
		{
			get { return GetSchedulerType (); }
			set
			{
				var scheduler = Scheduler;
				if (scheduler != null && GetSchedulerType () != value)
				{
					if (value == SchedulerType.Always)
					{
						oldScheduler = new FakeRecordedStreamScheduler ();
						oldScheduler.CopyFrom (scheduler);
						scheduler.ClearDays ();
						scheduler.CreateDay (DayNames.Everyday).CreateInterval (TimeSpan.FromHours (0), TimeSpan.FromHours (24)).RecordingTrigger.Trigger = TriggerType.Continuous;
					}
					else if (value == SchedulerType.Scheduled)
					{
						if (oldScheduler != null && oldScheduler.Days.Any ())
						{
							scheduler.CopyFrom (oldScheduler);
							oldScheduler = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the scheduler active on the recorded stream.
		/// </summary>
		[ElementName ("scheduler")]
		public RecordedStreamScheduler Scheduler
		{ get { return GetComplexElement (() => Scheduler); } }

		IRecordedStreamScheduler IRecordedStream.Scheduler
		{ get { return Scheduler; } }

		#endregion

		#region Public sources feed

		/// <summary>
		/// Gets the list of streams included in this recorded stream.
		/// </summary>
		[ElementName ("streams")]
		public IEnumerable<ISourceStream> SourceStreams
		{
			get
			{
				if (disposed) return new SourceStream [] { };

				sourceStreamsLock.EnterReadLock ();
				try
				{
					return (sourceStreams.ToArray ());
				}
				finally
				{
					sourceStreamsLock.ExitReadLock ();
				}
			}
		}

		/// <summary>
		/// Gets the list of source light streams.
		/// </summary>
		public IEnumerable<ILiveStream> SourceStreamEntities
		{
			get
			{
				if (disposed) return new LiveStream [] { };

				sourceStreamEntitiesLock.EnterReadLock ();
				try
				{
					return (sourceStreamEntities.ToArray ());
				}
				finally
				{
					sourceStreamEntitiesLock.ExitReadLock ();
				}
			}
		}

		/// <summary>
		/// Gets the list of source light video streams.
		/// </summary>
		public IEnumerable<IVideoStream> SourceVideoStreams
		{
			get
			{
				if (disposed) return new VideoStream [] { };

				sourceStreamEntitiesLock.EnterReadLock ();
				try
				{
					return (sourceStreamEntities.OfType<VideoStream> ().ToArray ());
				}
				finally
				{
					sourceStreamEntitiesLock.ExitReadLock ();
				}
			}
		}

		/// <summary>
		/// Gets the list of source light analytics streams.
		/// </summary>
		public IEnumerable<IAnalyticsStream> SourceAnalyticsStreams
		{
			get
			{
				if (disposed) return new AnalyticsStream [] { };

				sourceStreamEntitiesLock.EnterReadLock ();
				try
				{
					return (sourceStreamEntities.OfType<AnalyticsStream> ().ToArray ());
				}
				finally
				{
					sourceStreamEntitiesLock.ExitReadLock ();
				}
			}
		}

		/// <summary>
		/// Gets the devices that feed the source streams of this recorded stream.
		/// </summary>
		public IEnumerable<IDevice> SourceStreamsDevices
		{
			get
			{
				if (disposed) return new Device [] { };

				return SourceStreamEntities.Select (sse => sse.RelatedDevice).Distinct ().ToArray ();
			}
		}

		/// <summary>
		/// Create a new source stream member for this recorded stream (with a live stream uid pointer).
		/// </summary>
		/// <param name="uid">Uid of the live stream resource that will be element of this recorded stream.</param>
		/// <returns>Newly created source stream for this recorded stream.</returns>
		public ISourceStream CreateSourceStream (Guid uid)
		{
			if (uid == Guid.Empty)
				return null;

			sourceStreamsLock.EnterUpgradeableReadLock ();
			try
			{
				if (sourceStreams.None (ss => ss.StreamUid == uid))
				{
					var streamsElement = GetElement (() => SourceStreams);
					if (streamsElement != null)
					{
						var innerElement = streamsElement.Create ();
						if (innerElement != null)
						{
							var sourceStream = new SourceStream (this, innerElement) { StreamUid = uid };
							sourceStreamsLock.EnterWriteLock ();
							try
							{
								sourceStreams.Add (sourceStream);
							}
							finally
							{
								sourceStreamsLock.ExitWriteLock ();
							}

							sourceStreamEntitiesLock.EnterUpgradeableReadLock ();
							try
							{
								if (sourceStreamEntities.None (sse => sse.Uid == uid))
								{
									sourceStreamEntitiesLock.EnterWriteLock ();
									try
									{
										var liveStream = client.GetInnerResource<LiveStream> (uid);
										if (liveStream != null)
										{
											sourceStreamEntities.Add (liveStream);
										}
									}
									finally
									{
										sourceStreamEntitiesLock.ExitWriteLock ();
									}
								}
							}
							finally
							{
								sourceStreamEntitiesLock.ExitUpgradeableReadLock ();
							}

							UpdateModuleHasChanges ();
							return sourceStream;
						}
					}
				}

				return null;
			}
			finally
			{
				sourceStreamsLock.ExitUpgradeableReadLock ();
			}
		}

		/// <summary>
		/// Remove the specified source stream from this recorded stream.
		/// </summary>
		/// <param name="sourceStream">Source stream to remove.</param>
		/// <returns>True if the source stream was correctly removed. False if the source stream not found (or client disconnected).</returns>
		public bool RemoveSourceStream (ISourceStream sourceStream)
		{
			var ss = sourceStream as SourceStream;
			if (ss != null)
			{
				var streamsElement = GetElement (() => SourceStreams);
				if (streamsElement != null)
				{
					var returnValue = streamsElement.Remove (ss.ProtocolElement);

					if (returnValue)
					{
						sourceStreamsLock.EnterUpgradeableReadLock ();
						try
						{
							var sourceStreamToRemove = sourceStreams.FirstOrDefault (sse => sse.StreamUid == sourceStream.StreamUid);
							if (sourceStreamToRemove != null)
							{
								sourceStreamsLock.EnterWriteLock ();
								try
								{
									sourceStreams.Remove (sourceStreamToRemove);
								}
								finally
								{
									sourceStreamsLock.ExitWriteLock ();
								}
							}
						}
						finally
						{
							sourceStreamsLock.ExitUpgradeableReadLock ();
						}

						sourceStreamEntitiesLock.EnterUpgradeableReadLock ();
						try
						{
							var sourceStreamEntityToRemove = sourceStreamEntities.FirstOrDefault (sse => sse.Uid == sourceStream.StreamUid);
							if (sourceStreamEntityToRemove != null)
							{
								sourceStreamEntitiesLock.EnterWriteLock ();
								try
								{
									sourceStreamEntities.Remove (sourceStreamEntityToRemove);
								}
								finally
								{
									sourceStreamEntitiesLock.ExitWriteLock ();
								}
							}
						}
						finally
						{
							sourceStreamEntitiesLock.ExitUpgradeableReadLock ();
						}

						UpdateModuleHasChanges ();
					}

					return returnValue;
				}
			}

			return false;
		}

		#endregion

		#region Public channels basic functionality

		/// <summary>
		/// Gets boolean value saying if the recorded stream is being recorded right now by the MediaServer.
		/// </summary>
		[ElementName ("recording")]
		public bool IsRecording
		{ get { return GetBooleanStatusValue (() => IsRecording, false); } }

		/// <summary>
		/// Gets boolean value saying if the recorded stream is playing back a recording right now by the MediaServer.
		/// </summary>
		[ElementName ("playback")]
		public bool IsPlayingback
		{ get { return GetBooleanStatusValue (() => IsPlayingback, false); } }

		/// <summary>
		/// Gets boolean value saying if the rocorded stream is currently capturing sources due to manual recording.
		/// </summary>
		[ElementName ("manual_recording")]
		public bool IsManualRecording
		{ get { return GetBooleanStatusValue (() => IsManualRecording, false); } }

		/// <summary>
		/// Gets boolean value saying if the recorded stream is exporting a recording.
		/// </summary>
		[ElementName ("export")]
		public bool IsExporting
		{ get { return GetBooleanStatusValue (() => IsExporting, false); } }

		/// <summary>
		/// Event fired when the IsRecording status of the resource changes.
		/// </summary>
		public event BooleanStatusEventHandler OnRecordingStatusChanged;

		/// <summary>
		/// Event fired when the IsPlayingback status of the resource changes.
		/// </summary>
		public event BooleanStatusEventHandler OnPlayingbackStatusChanged;
		/// <summary>
		/// Event fired when the IsManualRecording status of the resource changes.
		/// </summary>
		public event BooleanStatusEventHandler OnManualRecordingStatusChanged;

		/// <summary>
		/// Event fired when the IsExporting status of the resource changes.
		/// </summary>
		public event BooleanStatusEventHandler OnExportingStatusChanged;

		internal override void FireOnStatusChanged (StatusEventArgs e)
		{
			if (e.Status.IsNamed (() => IsRecording))
			{
				if (OnRecordingStatusChanged != null)
				{
					OnRecordingStatusChanged (this, e.ToBooleanStatusEventArgs ());
				}
			}
			else if (e.Status.IsNamed (() => IsPlayingback))
			{
				if (OnPlayingbackStatusChanged != null)
				{
					OnPlayingbackStatusChanged (this, e.ToBooleanStatusEventArgs ());
				}
			}
			else if (e.Status.IsNamed (() => IsManualRecording))
			{
				if (OnManualRecordingStatusChanged != null)
				{
					OnManualRecordingStatusChanged (this, e.ToBooleanStatusEventArgs ());
				}
			}
			else if (e.Status.IsNamed (() => IsExporting))
			{
				if (OnExportingStatusChanged != null)
				{
					OnExportingStatusChanged (this, e.ToBooleanStatusEventArgs ());
				}
			}

			base.FireOnStatusChanged (e);
		}

		#endregion

		#region Public privilege related

		/// <summary>
		/// Gets value indicating if playback privilege has been acquired for this stream.
		/// </summary>
		[ElementName ("playback")]
		public bool IsPlaybackPrivilegeAcquired
		{ get { return IsPrivilegeAcquired (() => IsPlaybackPrivilegeAcquired); } }

		/// <summary>
		/// Gets value indicating if export privilege has been acquired for this stream.
		/// </summary>
		[ElementName ("export")]
		public bool IsExportPrivilegeAcquired
		{ get { return IsPrivilegeAcquired (() => IsExportPrivilegeAcquired); } }

		/// <summary>
		/// Gets value indicating if manual recording privilege has been acquired for this stream.
		/// </summary>
		[ElementName ("manual_recording")]
		public bool IsManualRecordingPrivilegeAcquired
		{ get { return IsPrivilegeAcquired (() => IsManualRecordingPrivilegeAcquired); } }

		/// <summary>
		/// Event triggered when the playback privilege acquired status changes.
		/// </summary>
		public event PrivilegeChangedEventHandler OnPlaybackPrivilegeChanged;

		/// <summary>
		/// Event triggered when the export privilege acquired status changes.
		/// </summary>
		public event PrivilegeChangedEventHandler OnExportPrivilegeChanged;

		/// <summary>
		/// Event triggered when the manual recording privilege acquired status changes.
		/// </summary>
		public event PrivilegeChangedEventHandler OnManualRecordingPrivilegeChanged;

		internal override void FireOnPrivilegeChanged (PrivilegeChangedEventArgs e)
		{
			if (e.Privilege.IsNamed (() => IsPlaybackPrivilegeAcquired))
			{
				if (OnPlaybackPrivilegeChanged != null)
				{
					OnPlaybackPrivilegeChanged (this, e);
				}
			}
			else if (e.Privilege.IsNamed (() => IsExportPrivilegeAcquired))
			{
				if (OnExportPrivilegeChanged != null)
				{
					OnExportPrivilegeChanged (this, e);
				}
			}
			else if (e.Privilege.IsNamed (() => IsManualRecordingPrivilegeAcquired))
			{
				if (OnManualRecordingPrivilegeChanged != null)
				{
					OnManualRecordingPrivilegeChanged (this, e);
				}
			}

			base.FireOnPrivilegeChanged (e);
		}

		#endregion

		#region Recording and playback actions

		/// <summary>
		/// Sets the current manual recording status as active or not on this recorded stream.
		/// </summary>
		/// <param name="action">Action to apply to the recorded stream (start or stop manual recording).</param>
		/// <returns>CommandResult instance indicating the outcome of the recording action.</returns>
		public Task<CommandResult> SetManualRecordingAction (RecordingActions action)
		{
			return PacketsManager.SendPacket<CommandResult, Spark.Protocol.Interop.Packets.Recording.RecordingActionAnswer> (client,
				() => new Spark.Protocol.Interop.Packets.Recording.RecordingAction (Uid, (Spark.Protocol.Interop.Packets.Recording.RecordingAction.ActionType)action),
				(result) => result.PacketAnswer == null ? CommandResult.NoAnswer (result.CommandSent) :
																CommandResult.FromAnswer (result.PacketAnswer.Result));
		}

		/// <summary>
		/// Gets the recording timestamps (first and last timestamps available in the recorded stream) according to the specified filter.
		/// </summary>
		/// <param name="begin">Start time to filter timestamps.</param>
		/// <param name="end">Stop time to filter timestamps.</param>
		/// <param name="filter">Timestamps filtering interval.</param>
		/// <returns>RecordingTimeStampsResult indicating the outcome of the request and the list of timestamps if any.</returns>
		public Task<RecordingTimeStampsResult> GetRecordingTimestamps (DateTime begin, DateTime end, TimeSpan filter)
		{
			if (begin <= end)
			{
				recordingTimestampsLog.Info (string.Format ("RecordedStream: {0} (Uid: {1}) - Start: {2} - Stop: {3}", DisplayName, Uid, begin.ToString ("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture), end.ToString ("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture)));
			}
			else
			{
				recordingTimestampsLog.Warn (string.Format ("RecordedStream: {0} (Uid: {1}) - STOP TIME IS LESS THAN START TIME - Start: {2} - Stop: {3} - CallStack: {4}", DisplayName, Uid, begin.ToString ("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture), end.ToString ("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture), Environment.StackTrace));
			}

			return PacketsManager.SendPacket<RecordingTimeStampsResult, Spark.Protocol.Interop.Packets.Recording.RecordingTimestampsAnswer> (client,
				() => new Spark.Protocol.Interop.Packets.Recording.RecordingTimestamps (Uid, begin, end)
				{
					Filter = filter,
				},
				(result) => result.PacketAnswer == null ? RecordingTimeStampsResult.NoAnswer (result.CommandSent) :
				RecordingTimeStampsResult.FromAnswer (((Spark.Protocol.Interop.Packets.Recording.RecordingTimestamps)result.PacketAnswer).Filter, result.PacketAnswer.Begin, result.PacketAnswer.End, result.PacketAnswer.Result));
		}

		/// <summary>
		/// Get the approximate amount of bytes of information recorded in a specific timestamp interval.
		/// </summary>
		/// <param name="begin">Timestamp of the begin of the interval.</param>
		/// <param name="end">Timestamp of the end of the interval.</param>
		/// <returns>Amount of bytes of information recorded in the RTP stream in the specified timestamp interval.</returns>
		public Task<RecordingSizeResult> GetRecordingSize (DateTime begin, DateTime end)
		{
			return PacketsManager.SendPacket<RecordingSizeResult, Spark.Protocol.Interop.Packets.Recording.RecordingSizeAnswer> (client,
				() => new Spark.Protocol.Interop.Packets.Recording.RecordingSize (Uid, begin, end),
				(result) => result.PacketAnswer == null ? RecordingSizeResult.NoAnswer (result.CommandSent) :
															RecordingSizeResult.FromAnswer (result.PacketAnswer.Result));
		}

		#endregion

		#region Players functionality

		/// <summary>
		/// Create a playback player object to use as embedded video player and playback.
		/// </summary>
		/// <param name="parameters">Initialization parameters for the playback player. Incorrectly set parameters will result in a null player.</param>
		public IPlaybackPlayer CreatePlaybackPlayer (PlaybackPlayerParameters parameters)
		{ return playersFactory.CreatePlaybackPlayer (parameters, this); }

		/// <summary>
		/// Disposes the player by telling the factory to eliminate any direct references to it from its collection.
		/// </summary>
		public void ReleasePlayer (IPlaybackPlayer player)
		{ playersFactory.Release (player); }
		/// <summary>
		/// Create a export player object to use as export the video and audio recording content.
		/// </summary>
		/// <param name="parameters">Initialization parameters for the export player. Incorrectly set parameters will result in a null player.</param>
		public IExportPlayer CreateExportPlayer (ExportPlayerParameters parameters)
		{ return playersFactory.CreateExportPlayer (parameters, this); }

		/// <summary>
		/// Disposes the player by telling the factory to eliminate any direct references to it from its collection.
		/// </summary>
		public void ReleasePlayer (IExportPlayer player)
		{ playersFactory.Release (player); }

		/// <summary>
		/// Create a thumbnails player object to use as embedded video player and playback.
		/// </summary>
		/// <param name="parameters">Initialization parameters for the thumbnails player. Incorrectly set parameters will result in a null player.</param>
		public IThumbnailsPlayer CreateThumbnailsPlayer (ThumbnailsPlayerParameters parameters)
		{ return playersFactory.CreateThumbnailsPlayer (parameters, this); }

		/// <summary>
		/// Disposes the player by telling the factory to eliminate any direct references to it from its collection.
		/// </summary>
		public void ReleasePlayer (IThumbnailsPlayer player)
		{ playersFactory.Release (player); }

		/// <summary>
		/// Initializes properties of a media source parameters class instance to create a source for recording playback.
		/// </summary>
		/// <returns>Newly created and initialized media source parameters object for the recorded stream specific case.</returns>
		internal Spark.Interop.MediaData.MediaSourceParameters CreatePlaybackMediaSourceParameters ()
		{
			var result = new Spark.Interop.MediaData.MediaSourceParameters ();
			result.Uid = Uid;
			result.MediaSourceType = Spark.Interop.MediaData.MediaSourceType.Archive;
			result.Protocol = Spark.Interop.MediaData.StreamProtocol.Local;
			result.Url = ClientUid.ToString ();
			return result;
		}

		/// <summary>
		/// Initializes properties of a media source parameters class instance to create a source for exporting a recording.
		/// </summary>
		/// <returns>Newly created and initialized media source parameters object for the recorded stream specific case.</returns>
		internal Spark.Interop.MediaData.MediaSourceParameters CreateExportMediaSourceParameters ()
		{
			var result = new Spark.Interop.MediaData.MediaSourceParameters ();
			result.Uid = Uid;
			result.MediaSourceType = Spark.Interop.MediaData.MediaSourceType.Export;
			result.Protocol = Spark.Interop.MediaData.StreamProtocol.Local;
			result.Url = ClientUid.ToString ();
			return result;
		}

		#endregion

		#endregion

		#region Private methods

		private SchedulerType GetSchedulerType ()
		{
			var scheduler = Scheduler;
			if (scheduler == null) return SchedulerType.Always;

			if (scheduler.Days.Count () == 1)
			{
				var day = scheduler.Days.FirstOrDefault (d => d.Name == DayNames.Everyday);
				if (day != null && day.Intervals.Count () == 1)
				{
					var interval = day.Intervals.First ();
					if (interval != null && interval.RecordingTrigger.Trigger == TriggerType.Continuous
						&& interval.Begin == TimeSpan.Zero
						&& interval.End == TimeSpan.FromHours (24))
					{
						return SchedulerType.Always;
					}
				}
			}

			return SchedulerType.Scheduled;
		}

		private void UpdateSourceStreams ()
		{
			if (disposed)
				return;

			sourceStreamsLock.EnterWriteLock ();
			try
			{
				sourceStreams.Clear ();
				var streamsElement = GetElement (() => SourceStreams);
				if (streamsElement != null)
				{
					streamsElement.Elements.ForEach (elem => sourceStreams.Add (new SourceStream (this, elem)));
				}
			}
			finally
			{
				sourceStreamsLock.ExitWriteLock ();
			}
		}

		internal void UpdateSourceStreamEntities ()
		{
			if (disposed)
				return;

			sourceStreamEntitiesLock.EnterWriteLock ();
			try
			{
				sourceStreamEntities.Clear ();
				sourceStreamEntities.AddRange (client.GetResources<LiveStream> (
					SourceStreams.Select (ss => ss.StreamUid)
				));
			}
			finally
			{
				sourceStreamEntitiesLock.ExitWriteLock ();
			}
		}

		internal bool RemoveSourceStreamEntity (LiveStream sourceStreamEntity)
		{
			sourceStreamEntitiesLock.EnterWriteLock ();
			try
			{
				return sourceStreamEntities.Remove (sourceStreamEntity);
			}
			finally
			{
				sourceStreamEntitiesLock.ExitWriteLock ();
			}
		}

		internal void UpdateSourceStreamEntitiesRecordedStreams ()
		{
			sourceStreamEntitiesLock.EnterReadLock ();
			try
			{
				sourceStreamEntities.ForEach (ls => ls.UpdateRecordedStreams ());
			}
			finally
			{
				sourceStreamEntitiesLock.ExitReadLock ();
			}
		}

		#endregion

		#region Inner entity synchronization - OnInnerResourceChanged

		internal override void RefreshInnerResourceReferences ()
		{
			UpdateSourceStreams ();
			UpdateSourceStreamEntities ();
			UpdateSourceStreamEntitiesRecordedStreams ();
		}

		/// <summary>
		/// Removes the stream from the sdk.
		/// </summary>
		/// <returns>True if the stream was removed from the sdk, false otherwise.</returns>
		public override bool Remove ()
		{
			var removed = base.Remove ();
			if (removed)
			{
				sourceStreamEntitiesLock.EnterReadLock ();
				try
				{
					sourceStreamEntities.ForEach (ls => ls.RemoveRecordedStream (this));
				}
				finally
				{
					sourceStreamEntitiesLock.ExitReadLock ();
				}
			}
			return removed;
		}

		internal override void FireOnResourceChanged ()
		{
			UpdateSourceStreams ();
			UpdateSourceStreamEntities ();

			base.FireOnResourceChanged ();
		}

		#endregion

		#region IDisposable implentation - dispose pattern

		protected override void Dispose (bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					sourceStreams.Clear ();
					sourceStreamsLock.Dispose ();
					sourceStreamEntities.Clear ();
					sourceStreamEntitiesLock.Dispose ();
				}
				sourceStreams = null;
				sourceStreamsLock = null;
				sourceStreamEntities = null;
				sourceStreamEntitiesLock = null;

				disposed = true;
			}
			base.Dispose (disposing);
		}

		#endregion
	}

	#endregion
}
