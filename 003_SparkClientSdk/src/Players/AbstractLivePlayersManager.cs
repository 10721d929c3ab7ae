/*
 * Keeps one shared playback run manager per live stream, keyed by the stream's Uid, and routes
 * each player's play, pause, stop and additional-stream requests to it. Play, Pause and
 * EnableAdditionalStream create the run manager on demand through the resolver. Stop, WaitForStop
 * and the disable calls only look one up and never create one. A separate table of auto-play
 * subscribers is replayed through Play when the server reports a stream connected, when a media
 * source reports it is playing, or when it fails with one of a few listed error codes while its
 * stream is still connected. The run-manager table is guarded by one recursive reader-writer lock,
 * and run managers are released when the last auto-play subscriber leaves, when the server expires
 * the stream, or on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents an abstract live media source players manager.
    /// </summary>
    public abstract class AbstractLivePlayersManager : ILivePlayersManager, IDisposable
    {
        /// <summary>
        /// The sleep interval after an automatic live player stream reconnect throw (in milliseconds).
        /// </summary>
        protected static readonly int AUTO_RECONNECT_CHECK_INTERVAL = 1000;

        /// <summary>
        /// The base media resolver reference.
        /// </summary>
        protected readonly IBaseMediaSourceResolver resolver;

        /// <summary>
        /// The managed ClientSdk instance.
        /// </summary>
        protected readonly IClientSdk clientSdk;

        /// <summary>
        /// Active live player managers.
        /// </summary>
        protected readonly Dictionary<Guid, List<LivePlayerRunManager>> livePlayers;

        /// <summary>
        /// The <see cref="livePlayers"/> lock object.
        /// </summary>
        protected readonly ReaderWriterLockSlim livePlayersLock;

        /// <summary>
        /// Play subscribers.
        /// </summary>
        protected readonly Dictionary<Guid, List<ILivePlayer>> livePlayerPlaySubscribers;

        /// <summary>
        /// A value indicating whether resources of this instance have already been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractLivePlayersManager"/> class.
        /// </summary>
        /// <param name="resolver">
        /// The <see cref="IBaseMediaSourceResolver"/> instance that provides access 
        /// to media source instances required to control media playback.
        /// </param>
        /// <param name="clientSdkFactory">
        /// The <see cref="IClientSdkFactory"/> instance that will be used to create
        /// client SDK that manages server connection.
        /// </param>
        protected AbstractLivePlayersManager(IBaseMediaSourceResolver resolver,
                                             IClientSdkFactory clientSdkFactory)
        {
            // The resolver is kept for the whole lifetime because it both creates media sources in
            // CreateLivePlayerRunManager and takes them back in ReleaseLivePlayerRunManager.
            this.resolver = resolver;

            // The client SDK is created by this manager from the factory, and its two events drive
            // the reconnect replay and the expiry cleanup below.
            clientSdk = clientSdkFactory.Create();
            // The handlers are attached before the tables below are assigned, and they only act on
            // Uids they find in those tables.
            clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;
            clientSdk.OnResourceIsConnectedChanged += ClientSdk_OnResourceIsConnectedChanged;

            livePlayers = new Dictionary<Guid, List<LivePlayerRunManager>>();
            // Recursion support is required: Play holds an upgradeable read lock and then takes
            // the write lock in GetOrCreateLivePlayerRunManager, Stop holds a read lock and
            // re-enters it in GetLivePlayerRunManager, and the event handlers call Play while
            // already holding an upgradeable lock.
            livePlayersLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            // Auto-play subscribers are keyed by stream Uid, and each list holds a given player at
            // most once because SubscribeForAutoPlay checks Contains before adding.
            livePlayerPlaySubscribers = new Dictionary<Guid, List<ILivePlayer>>();

            disposed = false;
        }

        /// <summary>
        /// Play the associated live media source.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void Play(ILivePlayer subscriber)
        {
            // Only one thread at a time can hold the upgradeable mode. This makes the lookup and
            // any creation in GetOrCreateLivePlayerRunManager one step, so two concurrent Play
            // calls for a new stream cannot both create a run manager.
            livePlayersLock.EnterUpgradeableReadLock();
            try
            {
                var livePlayer = GetOrCreateLivePlayerRunManager(subscriber);
                // Null means the resolver returned no media source for this Uid and these
                // acquisition parameters, so the call fails with an ArgumentException naming the
                // stream's Uid and display name.
                if (livePlayer == null)
                {
                    throw new ArgumentException(
                        String.Format(Localization.Strings.MediaSourceIdNotExists,
                                        subscriber.SourceStream.Uid,
                                        subscriber.SourceStream.DisplayName),
                        "subscriber");
                }

                // Every player of the same stream Uid reaches this same run manager, the first one
                // in its list, and passes itself along as the subscriber.
                livePlayer.TryPlay(subscriber);
            }
            finally
            {
                livePlayersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Pause playback of the associated media source.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void Pause(ILivePlayer subscriber)
        {
            // Pause uses the same get-or-create path as Play. Pausing a stream that has no run
            // manager yet therefore creates one through the resolver instead of failing.
            livePlayersLock.EnterUpgradeableReadLock();
            try
            {
                var livePlayer = GetOrCreateLivePlayerRunManager(subscriber);
                if (livePlayer == null)
                {
                    throw new ArgumentException(
                        String.Format(Localization.Strings.MediaSourceIdNotExists,
                                      subscriber.SourceStream.Uid,
                                      subscriber.SourceStream.DisplayName),
                        "subscriber");
                }

                livePlayer.TryPause(subscriber);
            }
            finally
            {
                livePlayersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Stop the play of the associated media source.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void Stop(ILivePlayer subscriber)
        {
            // A read lock is enough because Stop never creates anything: a stream with no run
            // manager gives an ArgumentException instead of a new engine.
            livePlayersLock.EnterReadLock();
            try
            {
                var livePlayer = GetLivePlayerRunManager(subscriber);
                if (livePlayer == null)
                {
                    throw new ArgumentException(
                        String.Format(Localization.Strings.MediaSourceIdNotExists,
                                      subscriber.SourceStream.Uid,
                                      subscriber.SourceStream.DisplayName),
                        "subscriber");
                }

                // The run manager itself is not released here. That happens only in
                // UnsubscribeForAutoPlay when the last subscriber leaves, on server expiry, or in
                // Release.
                livePlayer.TryStop(subscriber);
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Wait for current outstanding command completion. This method is used to wait for media engine command completion 
        /// when the subscriber are closing.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void WaitForStop(ILivePlayer subscriber)
        {
            // Like Stop, this only looks up the run manager and throws when the stream has none,
            // for example after expiry has removed it.
            livePlayersLock.EnterReadLock();
            try
            {
                var livePlayer = GetLivePlayerRunManager(subscriber);
                if (livePlayer == null)
                {
                    throw new ArgumentException(
                        String.Format(Localization.Strings.MediaSourceIdNotExists,
                                      subscriber.SourceStream.Uid,
                                      subscriber.SourceStream.DisplayName),
                        "subscriber");
                }

                livePlayer.TryWaitForStop(subscriber);
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Subscribe for automatic start play when media source is connected.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void SubscribeForAutoPlay(ILivePlayer subscriber)
        {
            // A second subscription of the same player is ignored, so each replay calls Play once
            // per player.
            livePlayersLock.EnterWriteLock();
            try
            {
                if (livePlayerPlaySubscribers.ContainsKey(subscriber.SourceStream.Uid))
                {
                    var subscribers = livePlayerPlaySubscribers[subscriber.SourceStream.Uid];
                    if (!subscribers.Contains(subscriber))
                        subscribers.Add(subscriber);
                }
                else
                {
                    // The first subscriber for a Uid creates the list. The list is removed again when
                    // it empties in UnsubscribeForAutoPlay, or when the stream expires.
                    livePlayerPlaySubscribers.Add(subscriber.SourceStream.Uid, new List<ILivePlayer>{subscriber});
                }
            }
            finally
            {
                livePlayersLock.ExitWriteLock();
            }

            // A player that already reports IsPlaying is started at once. Any other player starts
            // only when one of the event handlers later replays Play.
            if (subscriber.IsPlaying)
                Play(subscriber);
        }

        /// <summary>
        /// Unsubscribe from automatic start play when media source is connected and stop player.
        /// </summary>
        /// <param name="subscriber">The <see cref="ILivePlayer"/> instance that represent media source player.</param>
        public virtual void UnsubscribeForAutoPlay(ILivePlayer subscriber)
        {
            // A Uid with no subscriber list throws below. A Uid whose list lacks this player is
            // ignored silently, because Remove returns false and nothing else runs.
            var resourceId = subscriber.SourceStream.Uid;
            livePlayersLock.EnterUpgradeableReadLock();
            try
            {
            if (livePlayerPlaySubscribers.ContainsKey(resourceId))
            {
                var subscribers = livePlayerPlaySubscribers[resourceId];
                bool removed;
                livePlayersLock.EnterWriteLock();
                try
                {
                    removed = subscribers.Remove(subscriber);
                }
                finally
                {
                    livePlayersLock.ExitWriteLock();
                }
                if (removed)
                {
                    // The player is stopped only when it was actually in the list and its stream
                    // has a run manager.
                    if (GetLivePlayerRunManager(subscriber) != null)
                        Stop(subscriber);
                    // When the last subscriber leaves, every run manager for the Uid is torn down
                    // and its media source is returned to the resolver, so a later Play starts
                    // from a fresh resolve.
                    if (subscribers.Count == 0)
                    {
                        livePlayersLock.EnterWriteLock();
                        try
                        {
                            livePlayerPlaySubscribers.Remove(resourceId);
                        }
                        finally
                        {
                            livePlayersLock.ExitWriteLock();
                        }

                        // The upgradeable lock lets the ContainsKey check and the removal happen
                        // in one hold. It is upgraded to the write lock only when the key exists.
                        livePlayersLock.EnterUpgradeableReadLock();
                        try
                        {
                            if (livePlayers.ContainsKey(resourceId))
                            {
                                livePlayersLock.EnterWriteLock();
                                try
                                {
                                    // This local list shadows the field: this.livePlayers is the
                                    // whole table, and livePlayers here is the list for one Uid.
                                    var livePlayers = this.livePlayers[resourceId];
                                    // Each run manager is released, which detaches its status
                                    // handler and returns its source, before the list is cleared
                                    // and the key is dropped.
                                    livePlayers.ForEach(lpm => ReleaseLivePlayerRunManager(lpm));
                                    livePlayers.Clear();
                                    this.livePlayers.Remove(resourceId);

                                }
                                finally
                                {
                                    livePlayersLock.ExitWriteLock();
                                }
                            }
                        }
                        finally
                        {
                            livePlayersLock.ExitUpgradeableReadLock();
                        }
                    }
                }
            }
            else
            {
                // This is reached when no subscriber list exists for the Uid at all, including
                // after expiry has removed it.
                throw new ArgumentException(
                    String.Format(Localization.Strings.MediaSourceIdNotExists, subscriber.SourceStream.Uid),
                    "id");
            }
            }
            finally
            {
                livePlayersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Checks if subscriber is subscribed for automatic play.
        /// </summary>
        /// <param name="subscriber">The live player subscriber.</param>
        /// <returns>
        ///   <c>true</c> if subscriber is subscribed for automatic play, <c>false</c> otherwise.
        /// </returns>
        public bool IsSubscribedForAutoPlay(ILivePlayer subscriber)
        {
            // Both conditions are needed, because a list may exist under the Uid without this
            // particular player in it.
            var resourceId = subscriber.SourceStream.Uid;
            return livePlayerPlaySubscribers.ContainsKey(resourceId) &&
                   livePlayerPlaySubscribers[resourceId].Contains(subscriber);
        }

        /// <summary>
        /// Enables the additional stream.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="streamUid">The stream unique identifier.</param>
        public virtual void EnableAdditionalStream(ILivePlayer subscriber, Guid streamUid)
        {
            // Like Play, this can create the run manager. Unlike Play, a stream the resolver
            // cannot resolve is skipped here instead of throwing.
            livePlayersLock.EnterUpgradeableReadLock();
            try
            {
                var livePlayer = GetOrCreateLivePlayerRunManager(subscriber);
                if (livePlayer != null)
                    livePlayer.TryEnableAdditionalStream(subscriber, streamUid);
            }
            finally
            {
                livePlayersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Disables the additional stream.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="streamUid">The stream unique identifier.</param>
        public virtual void DisableAdditionalStream(ILivePlayer subscriber, Guid streamUid)
        {
            // This only looks up the run manager, so for a stream without one the call does
            // nothing.
            livePlayersLock.EnterReadLock();
            try
            {
                var livePlayer = GetLivePlayerRunManager(subscriber);
                if (livePlayer != null)
                    livePlayer.TryDisableAdditionalStream(subscriber, streamUid);
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Disables the additional streams.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public virtual void DisableAdditionalStreams(ILivePlayer subscriber)
        {
            // The lookup works as in DisableAdditionalStream, but every extra stream of this
            // subscriber is dropped in one call.
            livePlayersLock.EnterReadLock();
            try
            {
                var livePlayer = GetLivePlayerRunManager(subscriber);
                if (livePlayer != null)
                    livePlayer.DisableAdditionalStreams(subscriber);
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Creates the <see cref="LivePlayerRunManager"/> live player for a specified media source.
        /// </summary>
        /// <param name="player">The live player.</param>
        /// <returns>Run manager for the specified media source.</returns>
        protected virtual LivePlayerRunManager CreateLivePlayerRunManager(ILivePlayer player)
        {
            // The source is resolved by stream Uid together with the acquisition parameters of the
            // player that triggered creation. Later players of the same Uid share this source
            // whatever their own parameters are.
            var mediaSource = resolver.Resolve(player.SourceStream.Uid, player.AcquisitionParameters);
            if (mediaSource != null)
            {
                // The status handler is attached once per created source, and
                // ReleaseLivePlayerRunManager detaches it. These two steps must stay paired, or
                // the handler keeps firing for released sources.
                mediaSource.OnStatusChanged += mediaSource_OnStatusChanged;

                return new LivePlayerRunManager(mediaSource);
            }

            // Null tells callers the Uid could not be resolved, and nothing is stored in the table
            // in that case.
            return null;
        }

        /// <summary>
        /// Releases the <see cref="LivePlayerRunManager" /> live player for a specified media source.
        /// </summary>
        /// <param name="livePlayerRunManager">The live player run manager.</param>
        protected virtual void ReleaseLivePlayerRunManager(LivePlayerRunManager livePlayerRunManager)
        {
            // Null run managers are ignored, so lists can be released without filtering them
            // first.
            if (livePlayerRunManager == null)
                return;

            var mediaSource = livePlayerRunManager.MediaSource;
            // The handler is detached before the source goes back to the resolver, so status
            // changes raised during release do not reach this manager.
            if (mediaSource != null)
                mediaSource.OnStatusChanged -= mediaSource_OnStatusChanged;

            resolver.Release(livePlayerRunManager.MediaSource);
        }

        /// <summary>
        /// Gets the <see cref="LivePlayerRunManager"/> live player for a specified media source or creates a new if none are available.
        /// </summary>
        /// <param name="player">The live player.</param>
        /// <returns>Run manager for the specified media source.</returns>
        protected virtual LivePlayerRunManager GetOrCreateLivePlayerRunManager(ILivePlayer player)
        {
            // Callers must already hold at least the upgradeable read lock. ReaderWriterLockSlim
            // allows entering write mode from upgradeable mode, but throws when a thread holding
            // only a plain read lock tries it.
            LivePlayerRunManager livePlayer = null;
            if (livePlayers.ContainsKey(player.SourceStream.Uid))
            {
                var livePlayers = this.livePlayers[player.SourceStream.Uid];
                // Only the first run manager of a list is ever used, and one is added only when
                // the list is empty, so a list holds at most one.
                livePlayer = livePlayers.FirstOrDefault();
                // An existing but empty list is refilled in place rather than replaced.
                if (livePlayer == null)
                {
                    livePlayersLock.EnterWriteLock();
                    try
                    {
                        // If resolving fails, the list is left unchanged and null is returned.
                        livePlayer = CreateLivePlayerRunManager(player);
                        if (livePlayer != null)
                            livePlayers.Add(livePlayer);
                    }
                    finally
                    {
                        livePlayersLock.ExitWriteLock();
                    }
                }
            }
            else
            {
                // For an unknown Uid, nothing is added when resolving fails, so a failed stream
                // leaves no entry and the next call resolves again.
                livePlayersLock.EnterWriteLock();
                try
                {
                    livePlayer = CreateLivePlayerRunManager(player);
                    if (livePlayer != null)
                    {
                        var livePlayers = new List<LivePlayerRunManager> { livePlayer };
                        this.livePlayers.Add(player.SourceStream.Uid, livePlayers);
                    }
                }
                finally
                {
                    livePlayersLock.ExitWriteLock();
                }
            }

            // Example: players P1 and P2 on stream A both call Play. P1 creates run manager R and
            // stores [R] under A. P2 finds [R] and gets the same R back.
            return livePlayer;
        }

        /// <summary>
        /// Searches for <see cref="LivePlayerRunManager"/> associated with the specified media source.
        /// </summary>
        /// <param name="mediaSource">The live media source to find.</param>
        /// <returns>Live player run manager for the specified media, if it is found; <c>null</c> otherwise.</returns>
        protected virtual LivePlayerRunManager GetLivePlayerRunManager(IBaseMediaSource mediaSource)
        {
            // Matching is by the source's Uid, so the failure handler finds the run manager for
            // any source with that Uid. The read lock re-enters recursively under the caller's
            // upgradeable lock.
            livePlayersLock.EnterReadLock();
            try
            {
                return (livePlayers.ContainsKey(mediaSource.Uid)) ? livePlayers[mediaSource.Uid].FirstOrDefault() : null;
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Searches for <see cref="LivePlayerRunManager"/> run manager associated with the specified player.
        /// </summary>
        /// <param name="player">The live player.</param>
        /// <returns>
        /// Live player run manager that manages playback of the media source associated with the specified live player;
        /// <c>null</c> if live player run manager is not found.
        /// </returns>
        protected virtual LivePlayerRunManager GetLivePlayerRunManager(ILivePlayer player)
        {
            // A null player or a null SourceStream returns null without taking the lock, so the
            // disable methods then simply do nothing.
            if (player == null)
                return null;

            var ms = player.SourceStream;
            if (ms == null)
                return null;

            livePlayersLock.EnterReadLock();
            try
            {
                return (livePlayers.ContainsKey(ms.Uid)) ? livePlayers[ms.Uid].FirstOrDefault() : null;
            }
            finally
            {
                livePlayersLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Receives notifications when media source status changes.
        /// </summary>
        /// <param name="sender">Media source that has changed its status.</param>
        /// <param name="e">Status change event arguments.</param>
        protected virtual void mediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            // Senders that are not media sources are ignored.
            var mediaSource = sender as IBaseMediaSource;
            if (mediaSource == null)
                return;

            switch (e.NewStatus)
            {
                // When a source reports that it is playing, Play is called for every auto-play
                // subscriber of its Uid, so those players join the running stream.
                case MediaSourceStatus.MSSTAT_PLAYING:
                    livePlayersLock.EnterUpgradeableReadLock();
                    try
                    {
                        if (livePlayerPlaySubscribers.ContainsKey(mediaSource.Uid))
                        {
                            // ReSharper disable once ImplicitlyCapturedClosure
                            livePlayerPlaySubscribers[mediaSource.Uid].ForEach(subscriber =>
                                                                                    {
                                                                                        // Exceptions from one subscriber are swallowed. The
                                                                                        // rest of the list still gets its Play call, and
                                                                                        // nothing escapes into the source's event raiser.
                                                                                        try
                                                                                        {
                                                                                            Play(subscriber);
                                                                                        }
                                                                                        catch (Exception)
                                                                                        {
                                                                                        }
                                                                                    });
                        }
                    }
                    finally
                    {
                        livePlayersLock.ExitUpgradeableReadLock();
                    }
                    break;
                // A failure stop is retried only when three things hold: this manager still has a
                // run manager for the source, the server still has the live stream and reports it
                // connected, and the error is one of the codes listed below.
                case MediaSourceStatus.MSSTAT_FAILSTOP:
                    livePlayersLock.EnterUpgradeableReadLock();
                    try
                    {
                        if (GetLivePlayerRunManager(mediaSource) != null)
                        {
                            // The stream's connection state is read from the client SDK's resource
                            // for the same Uid, not from the media source.
                            var ls = clientSdk.GetResource<ILiveStream>(mediaSource.Uid);
                            if ((ls != null) && (ls.IsConnected))
                            {
                                // The source's LastError picks the case. Codes not listed fall out
                                // of this switch, and playback stays stopped.
                                switch (mediaSource.LastError)
                                {
                                    case ReturnCodes.ERROR_BAD_ALLOC:
                                    case ReturnCodes.ERROR_OUT_OF_MEMORY:
                                    case ReturnCodes.ERROR_NO_AVAILABLE_BUFFERS_ON_THE_POOL:
                                    case ReturnCodes.ERROR_CODEC_FAILED_TO_CREATE_MANAGED_BUFFER:
                                    case ReturnCodes.ERROR_SPARK_PROTOCOL_CLIENT_PLAYER_GENERIC_ERROR:
                                    case ReturnCodes.ERROR_SPARK_PROTOCOL_CLIENT_PLAYER_CREATION_TIMED_OUT:
                                        // The replay runs on a thread-pool task, so Play is not
                                        // called from inside the source's own status notification,
                                        // and this handler returns and releases its lock first.
                                        Task.Factory.StartNew(() =>
                                            {
                                                // The task takes its own upgradeable lock because
                                                // the handler's lock was held on another thread and
                                                // is gone by then. Expiry may have removed the
                                                // subscribers in between, which the ContainsKey
                                                // check covers.
                                                livePlayersLock.EnterUpgradeableReadLock();
                                                try
                                                {
                                                    // ReSharper disable once ImplicitlyCapturedClosure
                                                    if (livePlayerPlaySubscribers.ContainsKey(mediaSource.Uid))
                                                    {
                                                        // Play re-enters the upgradeable lock recursively on
                                                        // this thread, and each failure is swallowed so the
                                                        // remaining subscribers are still tried.
                                                        livePlayerPlaySubscribers[mediaSource.Uid].ForEach(
                                                            subscriber =>
                                                                {
                                                                    try
                                                                    {
                                                                        Play(subscriber);
                                                                    }
                                                                    catch (Exception)
                                                                    {
                                                                    }
                                                                });
                                                    }
                                                }
                                                finally
                                                {
                                                    livePlayersLock.ExitUpgradeableReadLock();
                                                }
                                            });
                                        break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        livePlayersLock.ExitUpgradeableReadLock();
                    }
                    break;

            }
        }

        /// <summary>
        /// Receives event when a media source gets connected or disconnected.
        /// </summary>
        /// <param name="sender">Object that has invoked this event.</param>
        /// <param name="e">Resource event arguments.</param>
        protected virtual void ClientSdk_OnResourceIsConnectedChanged(object sender, ResourceEventArgs e)
        {
            // Only a live stream becoming connected triggers a replay. Disconnects and other
            // resource types are ignored, and the run manager stays for the next connect.
            if ((e.Resource is ILiveStream) && (e.Resource.IsConnected))
            {
                livePlayersLock.EnterUpgradeableReadLock();
                try
                {
                    if (livePlayerPlaySubscribers.ContainsKey(e.Resource.Uid))
                    {
                        // Play here may create a run manager through the resolver if none exists
                        // yet. Each call is wrapped so that one failure does not stop the others.
                        livePlayerPlaySubscribers[e.Resource.Uid].ForEach(subscriber =>
                                                                                     {
                                                                                         try
                                                                                         {
                                                                                             Play(subscriber);
                                                                                         }
                                                                                         catch(Exception)
                                                                                         {
                                                                                         }
                                                                                     });
                    }
                }
                finally
                {
                    livePlayersLock.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Receives the <see cref="ClientSdk.OnResourceExpire"/> event when media source resource expires on server.
        /// </summary>
        /// <param name="sender"><see cref="ClientSdk"/> instance that has invoked this event.</param>
        /// <param name="e">Resource event arguments.</param>
        protected virtual void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // Expiry of other resource types is not handled here.
            if (!(e.Resource is ILiveStream))
            {
                return;
            }

            // Resources whose IsLocallyRemoved is true are returned from without any cleanup.
            if (e.Resource.IsLocallyRemoved == true)
            {
                return;
            }

            livePlayersLock.EnterUpgradeableReadLock();
            try
            {
                // Cleanup runs only when a run-manager list exists. Subscribers of a Uid that
                // never created a run manager stay subscribed.
                if (livePlayers.ContainsKey(e.Resource.Uid))
                {
                    livePlayersLock.EnterWriteLock();
                    try
                    {
                        var livePlayers = this.livePlayers[e.Resource.Uid];
                        // As in UnsubscribeForAutoPlay, every run manager is released back to the
                        // resolver before its list and key are dropped.
                        livePlayers.ForEach(lpm => ReleaseLivePlayerRunManager(lpm));
                        livePlayers.Clear();
                        this.livePlayers.Remove(e.Resource.Uid);

                        // Subscribers are dropped together with the run managers, so a later
                        // connect event for this Uid replays nothing until players subscribe
                        // again.
                        if (livePlayerPlaySubscribers.ContainsKey(e.Resource.Uid))
                        {
                            livePlayerPlaySubscribers[e.Resource.Uid].Clear();
                            livePlayerPlaySubscribers.Remove(e.Resource.Uid);
                        }
                    }
                    finally
                    {
                        livePlayersLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                livePlayersLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Releases resources used to manage live media players and releases media source instances they use.
        /// </summary>
        protected virtual void Release()
        {
            // The whole teardown holds the write lock, so no Play, Stop or handler can read the
            // tables halfway through it.
            livePlayersLock.EnterWriteLock();
            try
            {
                // Every run manager in every list is released back to the resolver before the
                // table is emptied.
                foreach (var livePlayers in livePlayers.Values)
                {
                    livePlayers.ForEach(lpm => ReleaseLivePlayerRunManager(lpm));
                    livePlayers.Clear();
                }

                this.livePlayers.Clear();

                // The subscriber lists are cleared and their table emptied, leaving nothing for
                // the event handlers to replay.
                foreach (var livePlayerSubscribers in livePlayerPlaySubscribers.Values)
                {
                    livePlayerSubscribers.Clear();
                }
                livePlayerPlaySubscribers.Clear();
            }
            finally
            {
                livePlayersLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) does the managed teardown, and SuppressFinalize follows the standard
            // dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="AbstractLivePlayersManager"/> instance.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. This matters because the lock
            // disposed below cannot be entered again.
            if (!disposed)
            {
                if (disposing)
                {
                    // The SDK handlers are detached before Release, so no expiry or connect event
                    // starts new work on tables being torn down.
                    clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
                    clientSdk.OnResourceIsConnectedChanged -= ClientSdk_OnResourceIsConnectedChanged;

                    Release();

                    // The lock is disposed last, after Release has used it. Later calls into Play,
                    // Stop or the other lock users then get an ObjectDisposedException from the
                    // lock.
                    livePlayersLock.Dispose();
                }

                disposed = true;
            }
        }
    }
}
