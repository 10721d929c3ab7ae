/*
 * Keeps a bindable snapshot of one stream and, when a frame buffer player is attached, of that
 * stream's playback and sync state inside the player. Initialize assigns Stream and Player; the
 * change hooks registered in the constructor then move event subscriptions from the old instances
 * to the new ones and re-read the player state. Stream and player events never write properties
 * directly: each queues an update on the dispatcher, with a condition that the instance is not yet
 * disposed. Dispose removes the subscriptions and sets the flag that those queued updates check.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// The abstract base class for all view-models that provide a system stream representation.
    /// </summary>
    public abstract class StreamViewModel : AbstractViewModel, IEquatable<StreamViewModel>
    {
        /// <summary>
        /// Set once, in Dispose, and read by the condition of every dispatcher update, so updates
        /// still queued after disposal are not applied.
        /// </summary>
        private bool disposed;

        protected StreamViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;

            // Register properties that we internally need
            SetInitialPropertyValue<IStream>(() => Stream, () => default(IStream));

            // These defaults are the same values Initialize writes when it is given a null stream.
            SetInitialPropertyValue(() => Uid, Guid.Empty);
            SetInitialPropertyValue(() => Name, String.Empty);
            SetInitialPropertyValue(() => Enabled, false);
            SetInitialPropertyValue(() => NodeAddress, String.Empty);
            SetInitialPropertyValue(() => IsConnected, false);

            SetInitialPropertyValue(() => IsStreamConnected, false);
            SetInitialPropertyValue(() => IsStreamReceiving, false);

            // Register property value used for media source player status (and sync state) tracking
            SetInitialPropertyValue(() => Player, () => default(IFrameBufferPlayer));
            // This status combination is also what EvaluatePlayerProperties writes when no player
            // applies, so a view-model without a player always shows this value.
            SetInitialPropertyValue(() => PlayerStatus, MediaSourceStatus.Opened | MediaSourceStatus.FileNotFound);
            SetInitialPropertyValue(() => PlayerIsOutOfSync, false);
            SetInitialPropertyValue(() => PlayerSyncTolerance, TimeSpan.Zero);
            SetInitialPropertyValue(() => PlayerOutOfSyncAvg, TimeSpan.Zero);

            // Register derived properties that should be notified as well, whenever a depended property changes
            GetPropertyMetadata(() => Stream).OnChanged(pvc => CascadeNotificationStream(pvc.OldValue));
            // The Stream and Player hooks are registered here, before any call to Initialize, so
            // the assignments in Initialize already move event handlers and re-evaluate the player
            // state.
            GetPropertyMetadata(() => Player).OnChanged(pvc => CascadeNotificationPlayer(pvc.OldValue));
            // PlayerOutOfSyncAvgSeconds has no stored value of its own, so its change is raised
            // whenever the TimeSpan changes; for example, 1.5 seconds of average drift shows as
            // 1.5.
            GetPropertyMetadata(() => PlayerOutOfSyncAvg).OnChanged(pvc => OnPropertyChanged(() => PlayerOutOfSyncAvgSeconds));
        }

        /// <summary>
        /// A method to initialize the abstract stream view-model with all necessary information.
        /// This method will also subscribe for changes on the resources, and their properties
        /// to keep track of comments, modifications, and so on. It will also take care about
        /// connection changes, since the view-model should somehow indicate whether the
        /// underlying resource is connected to the core or not.
        /// </summary>
        /// <param name="stream">The associated system stream that serves as data source.</param>
        /// <param name="player">The system player instance to track player status.</param>
        public virtual void Initialize(IStream stream, IFrameBufferPlayer player)
        {
            // Initialize stream properties from the associated stream (which should never ever be null)
            Stream = stream;
            // Stream has already been assigned at this point, and its change hook has moved the
            // event handlers, even when the new stream is null.
            if (stream != null)
            {
                // Uid is set before Player is assigned at the end of the method; the Player hook
                // reads Uid to decide whether to subscribe and which additional stream to query,
                // so this order matters.
                Uid = stream.Uid;
                // The display name joins the stream name and the node name, e.g. stream "Entrance"
                // on node "N1" gives "Entrance [N1]"; Equals compares this combined text.
                Name = String.Format("{0} [{1}]", stream.Name, stream.Node.Name);
                Enabled = stream.Enabled;
                NodeAddress = stream.Node.Address;
                IsConnected = stream.IsConnected;
                IsStreamConnected = stream.IsStreamConnected;
                IsStreamReceiving = stream.IsStreamReceiving;
            }
            else
            {
                // Resets to the same values the constructor registers, so a view-model given a
                // null stream looks like a fresh one.
                Uid = Guid.Empty;
                Name = String.Empty;
                Enabled = false;
                NodeAddress = String.Empty;
                IsConnected = false;
                IsStreamConnected = false;
                IsStreamReceiving = false;
            }

            // Initialize player related properties for player status and sync state tracking
            Player = player;
        }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Flagged as a false positive (see FxCop rule in correspondence with getter being generated by PostSharp).")]
        public IStream Stream
        {
            // Stream has a protected setter, so outside code changes it only by calling
            // Initialize.
            get { return GetPropertyValue(() => Stream); }
            protected set { SetPropertyValue(() => Stream, value); }
        }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Flagged as a false positive (see FxCop rule in correspondence with getter being generated by PostSharp).")]
        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            protected set { SetPropertyValue(() => Uid, value); }
        }

        public String Name
        {
            get { return GetPropertyValue(() => Name); }
            // Name can be set from outside, but the next Initialize, including the one run after a
            // server-side change, overwrites it.
            set { SetPropertyValue(() => Name, value); }
        }

        public Boolean Enabled
        {
            get { return GetPropertyValue(() => Enabled); }
            set { SetPropertyValue(() => Enabled, value); }
        }

        public String NodeAddress
        {
            get { return GetPropertyValue(() => NodeAddress); }
            protected set { SetPropertyValue(() => NodeAddress, value); }
        }

        public Boolean IsConnected
        {
            get { return GetPropertyValue(() => IsConnected); }
            protected set { SetPropertyValue(() => IsConnected, value); }
        }

        public Boolean IsStreamConnected
        {
            get { return GetPropertyValue(() => IsStreamConnected); }
            protected set { SetPropertyValue(() => IsStreamConnected, value); }
        }

        public Boolean IsStreamReceiving
        {
            get { return GetPropertyValue(() => IsStreamReceiving); }
            protected set { SetPropertyValue(() => IsStreamReceiving, value); }
        }

        /// <summary>
        /// Assigning Player directly also runs the Player hook: handlers move from the old player
        /// to the new one, and the player properties are re-read.
        /// </summary>
        public IFrameBufferPlayer Player
        {
            get { return GetPropertyValue(() => Player); }
            set { SetPropertyValue(() => Player, value); }
        }

        /// <summary>
        /// Written from player status events and from EvaluatePlayerProperties, and only for the
        /// additional stream whose id equals Uid.
        /// </summary>
        public MediaSourceStatus PlayerStatus
        {
            get { return GetPropertyValue(() => PlayerStatus); }
            set { SetPropertyValue(() => PlayerStatus, value); }
        }

        public Boolean PlayerIsOutOfSync
        {
            get { return GetPropertyValue(() => PlayerIsOutOfSync); }
            set { SetPropertyValue(() => PlayerIsOutOfSync, value); }
        }

        /// <summary>
        /// Only an out-of-sync event sets a non-zero value here; EvaluatePlayerProperties always
        /// resets it to zero.
        /// </summary>
        public TimeSpan PlayerSyncTolerance
        {
            get { return GetPropertyValue(() => PlayerSyncTolerance); }
            set { SetPropertyValue(() => PlayerSyncTolerance, value); }
        }

        public TimeSpan PlayerOutOfSyncAvg
        {
            get { return GetPropertyValue(() => PlayerOutOfSyncAvg); }
            set { SetPropertyValue(() => PlayerOutOfSyncAvg, value); }
        }

        public Double PlayerOutOfSyncAvgSeconds
        {
            // Read-only and derived from PlayerOutOfSyncAvg; its change notification comes from
            // the hook in the constructor.
            get { return PlayerOutOfSyncAvg.TotalSeconds; }
        }

        /// <summary>
        /// Called from the <see cref="Initialize"/> method in order to attach event handlers
        /// to the given stream. This is done to receive updates when any property or connection
        /// status changes.
        /// </summary>
        /// <param name="stream">The resource (or implicitly the view-model) that has been initialized.</param>
        protected virtual void AttachStreamEventHandlers(IStream stream)
        {
            // Stream is null before Initialize and after Initialize with null, so both callers of
            // this method can pass it unchecked.
            if (stream == null)
                return;

            // Attach notification event handler when something changes in the resource.
            stream.OnResourceChanged += Stream_OnResourceChanged;

            // Attach notification event handler when the connection status changes.
            stream.OnIsConnectedChanged += Stream_OnIsConnectedChanged;
            stream.OnStreamConnectedStatusChanged += Stream_OnStreamConnectedStatusChanged;
            stream.OnStreamReceivingStatusChanged += Stream_OnStreamReceivingStatusChanged;
        }

        /// <summary>
        /// Called from the <see cref="Initialize"/> method in order to detach event handlers
        /// from the given resource. This is done in order to prevent any further notifications
        /// from the underlying resource.
        /// </summary>
        /// <param name="stream">The resource (or implicitly the view-model) that has been initialized.</param>
        protected virtual void DetachStreamEventHandlers(IStream stream)
        {
            // Called with the previous Stream value, which is null the first time a stream is
            // assigned.
            if (stream == null)
                return;

            // Detach notification event handler when something changes in the resource.
            stream.OnResourceChanged -= Stream_OnResourceChanged;

            // Detach notification event handler when the connection status changes.
            stream.OnIsConnectedChanged -= Stream_OnIsConnectedChanged;
            stream.OnStreamConnectedStatusChanged -= Stream_OnStreamConnectedStatusChanged;
            stream.OnStreamReceivingStatusChanged -= Stream_OnStreamReceivingStatusChanged;
        }

        /// <summary>
        /// Gets called whenever the associated resource has been changed. Note that this
        /// callback is only invoked for changes made on the server side, and not locally.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        protected virtual void Stream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // A resource that is not an IStream gives null here, and the condition below then
            // skips the update.
            var stream = e.Resource as IStream;

            // Refresh the user interface (but only in case the stream has been re-fetched from the server)
            dispatcher.SafeAccessAsync(() => Initialize(stream, Player), () => !disposed && stream != null && !stream.IsLocallyChanged);
        }

        /// <summary>
        /// Gets called whenever the connection status of the underlying resource changed.
        /// This way the view-model can indicate whether the resource is still present.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        private void Stream_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // The lambda captures the event arguments and reads IsConnected when the queued action
            // runs, not when the event is raised.
            dispatcher.SafeAccessAsync(() => IsConnected = e.Entity.IsConnected, () => !disposed);
        }

        /// <summary>
        /// Gets called whenever the stream connection status of the underlying resource changes.
        /// This way the view-model can indicate whether the stream is still present.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        private void Stream_OnStreamConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            // Only the new value from the event is used; the stream is not queried again.
            dispatcher.SafeAccessAsync(() => IsStreamConnected = e.NewValue, () => !disposed);
        }

        /// <summary>
        /// Gets called whenever the stream receiving status of the underlying resource changes.
        /// This way the view-model can indicate whether the stream is still present.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        private void Stream_OnStreamReceivingStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() => IsStreamReceiving = e.NewValue, () => !disposed);
        }

        /// <summary>
        /// Called from the <see cref="Initialize"/> method in order to attach event handlers
        /// to the given player. This is done to receive updates when the player state changes.
        /// </summary>
        /// <param name="player">The frame buffer player implementation associated with the stream.</param>
        protected virtual void AttachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            // A player whose source stream is this stream gets no subscription, because these
            // events only report additional streams; a view-model for the main stream keeps the
            // default status.
            if (player != null && player.SourceStreamUid != Uid)
            {
                // Attach notification event handler when status of an additional stream has been changed.
                player.OnAdditionalStreamStatusChanged += Player_OnAdditionalStreamStatusChanged;
                // Both handlers are removed together in DetachPlayerEventHandlers, so any change
                // to this pair must also be made there.
                player.OnAdditionalStreamOutOfSync += Player_OnAdditionalStreamOutOfSync;
            }
        }

        /// <summary>
        /// Called from the <see cref="Initialize"/> method in order to detach event handlers
        /// from the given player. This is done in order to prevent any further notifications
        /// from the underlying frame buffer player.
        /// </summary>
        /// <param name="player">The frame buffer player implementation associated with the stream.</param>
        protected virtual void DetachPlayerEventHandlers(IFrameBufferPlayer player)
        {
            // Unlike attaching, detaching does not compare SourceStreamUid with Uid, so the
            // handlers are removed even if Uid has changed since they were attached.
            if (player != null)
            {
                // Detach notification event handler when status of an additional stream has been changed.
                player.OnAdditionalStreamStatusChanged -= Player_OnAdditionalStreamStatusChanged;
                player.OnAdditionalStreamOutOfSync -= Player_OnAdditionalStreamOutOfSync;
            }
        }

        /// <summary>
        /// Gets called whenever the status of an additional media source (e.g. a stream) has been changed. This
        /// way the stream view-model can show whether the associated player is currently playing back or not.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        protected virtual void Player_OnAdditionalStreamStatusChanged(object sender, AdditionalMediaSourceStatusArgs e)
        {
            // One player reports every additional stream, so each view-model keeps only events
            // whose MediaSourceUid equals its own Uid, compared when the queued action runs.
            dispatcher.SafeAccessAsync(
                () => { if (Uid == e.MediaSourceUid) PlayerStatus = e.NewStatus; },
                () => !disposed
            );
        }

        /// <summary>
        /// Gets called whenever the out-of-sync status of an additional media source (e.g. a stream) has
        /// been changed. This way the stream view-model can show whether the associated player is still in
        /// sync or if its out-of-sync in respect to the main player.
        /// </summary>
        /// <param name="sender">The sender of the notification to invoke the callback.</param>
        /// <param name="e">The event arguments containing additional information.</param>
        protected virtual void Player_OnAdditionalStreamOutOfSync(object sender, AdditionalMediaSourceOutOfSyncArgs e)
        {
            // Same Uid filter as the status handler, so every view-model subscribed to the player
            // sees each event but only the matching one updates.
            dispatcher.SafeAccessAsync(
                () => { 
                    if (Uid == e.MediaSourceUid) 
                    { 
                        // All three sync values come from the same event, so the flag, the
                        // tolerance and the average always belong to one report.
                        PlayerIsOutOfSync = e.IsOutOfSync; 
                        PlayerSyncTolerance = e.SyncTolerance;
                        // Setting the average also raises the change for PlayerOutOfSyncAvgSeconds
                        // through the constructor hook.
                        PlayerOutOfSyncAvg = e.OutOfSyncAvg;
                    } 
                },
                () => !disposed
            );
        }

        /// <summary>
        /// Runs on every Stream change: it detaches from the old stream first and then attaches to
        /// the new one, so one instance is never subscribed twice.
        /// </summary>
        protected virtual void CascadeNotificationStream(IStream oldValue)
        {
            DetachStreamEventHandlers(oldValue); // Detach from previous (old) stream
            AttachStreamEventHandlers(Stream);   // Attach to new stream
        }

        /// <summary>
        /// Runs on every Player change; the player properties are re-read after the handlers are
        /// attached.
        /// </summary>
        protected virtual void CascadeNotificationPlayer(IFrameBufferPlayer oldValue)
        {
            DetachPlayerEventHandlers(oldValue); // Detach from previous (old) player
            AttachPlayerEventHandlers(Player);   // Attach to new player

            // Finally evaluate status of new player
            EvaluatePlayerProperties();
        }

        protected virtual void EvaluatePlayerProperties()
        {
            // Reads Player once, so both the check and the queries below use the same instance.
            var player = Player;
            // Same test as AttachPlayerEventHandlers, so values are queried only when events for
            // this stream will also arrive.
            if (player != null && player.SourceStreamUid != Uid)
            {
                // Initial values come from querying the player by Uid; later updates come from
                // events.
                PlayerStatus = player.GetAdditionalStreamStatus(Uid);
                PlayerIsOutOfSync = player.IsAdditionalStreamOutOfSync(Uid);
                // The tolerance is reset to zero here and only filled in by a later out-of-sync
                // event.
                PlayerSyncTolerance = TimeSpan.Zero;
                PlayerOutOfSyncAvg = player.GetAdditionalStreamOutOfSyncAvg(Uid);
            }
            else
            {
                // With no player, or when this stream is the player's source, all four values go
                // back to the constructor defaults.
                PlayerStatus = MediaSourceStatus.Opened | MediaSourceStatus.FileNotFound;
                PlayerIsOutOfSync = false;
                PlayerSyncTolerance = TimeSpan.Zero;
                PlayerOutOfSyncAvg = TimeSpan.Zero;
            }
        }

        #region IEquatable<StreamViewModel> Members

        /// <summary>
        /// Equality uses only Uid and the combined Name, so two view-models of the same stream are
        /// equal whatever their Player or connection state; null is never equal.
        /// </summary>
        public Boolean Equals(StreamViewModel other)
        {
            return other != null && 
                   this.Uid == other.Uid && 
                   this.Name == other.Name;
        }

        #endregion

        #region Override Object
        
        public override Boolean Equals(Object obj)
        {
            // The as cast gives null for objects of other types, so they compare as not equal.
            return this.Equals(obj as StreamViewModel);
        }

        public override Int32 GetHashCode()
        {
            // Built from the same two values that Equals compares, so equal instances get equal
            // hash codes.
            return HashCodeHelper.GetHashCode(Uid, Name);
        }

        #endregion

        #region IDisposable
        
        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing">A value indicating whether managed objects should be disposed.</param>
        protected override void Dispose(Boolean disposing)
        {
            // A second call to Dispose skips detaching and goes straight to the base
            // implementation.
            if (!this.disposed)
            {
                // Handlers are detached only on the managed path; they are detached from the
                // current Stream and Player.
                if (disposing)
                {
                    // Detach event handlers
                    DetachStreamEventHandlers(Stream);
                    DetachPlayerEventHandlers(Player);
                }

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }

            // Call base class implementation of Dispose.
            base.Dispose(disposing);
        }

        #endregion
    }
}
