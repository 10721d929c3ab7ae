/*
 * Keeps a map from media source id to a MediaSourceRunManager and forwards each viewer's play,
 * pause, stop and wait-for-stop request to the run manager for that id, under a shared
 * reader/writer lock. The forwarding methods only read the map, so they take the read lock.
 * Subclasses that add or remove entries take the write lock, and Release empties the map under it
 * when the manager is disposed. A second map records which viewers want auto-play for each id, and
 * subscribing a viewer that is already playing also starts its source through Play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Media;

namespace Spark.Cameras.MediaSources
{
    public abstract class AbstractMediaSourcesManager : IMediaSourcesManager, IDisposable
    {
        protected readonly IBaseMediaSourceResolver resolver;
        /// <summary>
        /// Keyed by media source id; every read or write of this map goes through mediaSourcesLock,
        /// and derived classes add and remove entries as they create and release sources.
        /// </summary>
        protected readonly Dictionary<Guid, MediaSourceRunManager> mediaSources;
        /// <summary>
        /// Recursion is allowed because overrides in derived classes take the read lock and then
        /// call these base methods, which enter it again on the same thread.
        /// </summary>
        protected readonly ReaderWriterLockSlim mediaSourcesLock;
        protected readonly ICommonSettings commonSettings;
        /// <summary>
        /// Per-id lists of viewers subscribed for auto-play, kept apart from the play and pause
        /// sets that each run manager holds.
        /// </summary>
        protected readonly Dictionary<Guid, List<IMediaSource>> mediaSourcesPlaySubscribers;

        protected AbstractMediaSourcesManager(IBaseMediaSourceResolver resolver, ICommonSettingsFactory commonSettingsFactory)
        {
            this.resolver = resolver;
            commonSettings = commonSettingsFactory.Create();
            mediaSources = new Dictionary<Guid, MediaSourceRunManager>();
            mediaSourcesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            mediaSourcesPlaySubscribers = new Dictionary<Guid, List<IMediaSource>>();

            disposed = false;
        }

        #region IMediaSourcesManager Members

        public virtual void Play(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
                // An empty map returns before the id is checked, so an unknown id only raises
                // ArgumentException when at least one source is registered: with no entries any id
                // returns, while a map holding one other id throws.
                if (mediaSources.Count == 0)
                    return;

                if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                {
                    try
                    {
                        // The run manager records the viewer as a play subscriber and starts the
                        // source only if it is not already playing or starting.
                        mediaSources[subscriber.MediaSourceId].TryPlay(subscriber);                        
                        log.DebugFormat(Strings.MediaSourcePlaying, subscriber.Camera.Name, subscriber.CurrentEncoder.Name);
                    }
                    catch (Exception e)
                    {
                        log.Error(String.Format("Failed to play media source {0}", subscriber.MediaSourceId), e);
                        throw;
                    }
                }
                else
                {
                    throw new ArgumentException(String.Format(Strings.MediaSourceIdNotExists, subscriber.MediaSourceId, subscriber.CurrentEncoder.Name), "id");
                }
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public virtual void Pause(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
                if (mediaSources.Count == 0)
                    return;

                if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                {                    
                    try
                    {
                        // The run manager pauses the source only once no viewer is still playing
                        // it, and stops it instead when the source cannot pause.
                        mediaSources[subscriber.MediaSourceId].TryPause(subscriber);
                        
                        log.DebugFormat(Strings.MediaSourcePausing, subscriber.Camera.Name, subscriber.CurrentEncoder.Name);
                        if (!subscriber.IsPauseSupported)
                            log.DebugFormat(Strings.MediaSourePauseNotSupported, subscriber.Camera.Name);
                    }
                    catch (Exception ex)
                    {
                        log.Error(String.Format("Failed to pause media source {0}", subscriber.MediaSourceId), ex);
                        throw;
                    }                    
                }
                else
                {
                    throw new ArgumentException(String.Format(Strings.MediaSourceIdNotExists, subscriber.MediaSourceId), "id");
                }
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public virtual void Stop(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
                if (mediaSources.Count == 0)
                    return;

                if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                {
                    try
                    {
                        // The source is stopped only when this viewer was its last play or pause
                        // subscriber.
                        mediaSources[subscriber.MediaSourceId].TryStop(subscriber);
                    }
                    catch (Exception ex)
                    {
                        log.Error(String.Format("Failed to stop media source {0}", subscriber.MediaSourceId), ex);
                        throw;
                    }
                }
                else
                {
                    throw new ArgumentException(String.Format(Strings.MediaSourceIdNotExists, subscriber.MediaSourceId), "id");
                }
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public virtual void WaitForStop(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
                if (mediaSources.Count == 0)
                    return;

                if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                {
                    try
                    {
                        // Removes the viewer as Stop does, but when this was the last subscriber
                        // it blocks on the source's WaitForStop while this thread still holds the
                        // read lock.
                        mediaSources[subscriber.MediaSourceId].TryWaitForStop(subscriber);
                    }
                    catch (Exception ex)
                    {
                        log.Error(String.Format("Failed to wait for media source {0} to stop", subscriber.MediaSourceId), ex);
                        throw;
                    }
                }
                else
                {
                    throw new ArgumentException(String.Format(Strings.MediaSourceIdNotExists, subscriber.MediaSourceId), "id");
                }
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public virtual void SubscribeForAutoPlay(IMediaSource subscriber)
        {
            // A viewer already in the list is not added twice, so repeated subscriptions are
            // logged once.
            if (mediaSourcesPlaySubscribers.ContainsKey(subscriber.MediaSourceId))
            {
                var sources = mediaSourcesPlaySubscribers[subscriber.MediaSourceId];

                if (!sources.Contains(subscriber))
                {
                    sources.Add(subscriber);

                    log.DebugFormat(Strings.MediaSourceAutoPlaySubscribed, subscriber.Camera.Name, subscriber.CurrentEncoder.Name);
                }
            }
            else
            {
                mediaSourcesPlaySubscribers.Add(subscriber.MediaSourceId, new List<IMediaSource> { subscriber });

                log.DebugFormat(Strings.MediaSourceAutoPlaySubscribed, subscriber.Camera.Name, subscriber.CurrentEncoder.Name);
            }

            // Play is virtual, so in a subclass that creates sources on demand this also brings
            // the source into the map before the request is forwarded.
            if (subscriber.IsPlaying)
                Play(subscriber);
        }

        public virtual void UnsubscribeForAutoPlay(IMediaSource subscriber)
        {
            if (mediaSourcesPlaySubscribers.ContainsKey(subscriber.MediaSourceId))
            {
                // Stop is called only when the viewer was actually in the list. Removing an absent
                // viewer from a known id does nothing, while an id with no list at all throws.
                if(mediaSourcesPlaySubscribers[subscriber.MediaSourceId].Remove(subscriber))
                {
                    log.DebugFormat(Strings.MediaSourceAutoPlayUnsubscribed, subscriber.Camera.Name, subscriber.CurrentEncoder.Name);

                    Stop(subscriber);
                }
            }
            else
            {
                throw new ArgumentException(String.Format(Strings.MediaSourceIdNotExists, subscriber.MediaSourceId), "id");
            }
        }

        public Boolean IsSubscribedForAutoPlay(IMediaSource subscriber)
        {
            return mediaSourcesPlaySubscribers.ContainsKey(subscriber.MediaSourceId) && mediaSourcesPlaySubscribers[subscriber.MediaSourceId].Contains(subscriber);
        }

        #endregion

        /// <summary>
        /// The default puts the id's text in both names, so messages built from them still identify
        /// the source; subclasses can override it to supply other names.
        /// </summary>
        protected virtual void getCameraDetails(Guid encoderId, ref string cameraName, ref string encoderName)
        {
            cameraName = encoderId.ToString();
            encoderName = encoderId.ToString();
        }

        #region IDisposable Members

        protected virtual void Release()
        {
            mediaSourcesLock.EnterWriteLock();

            try
            {
                // Each source is handed back to the resolver before the map is cleared. Holding
                // the write lock means no request can be forwarded to a source while it is being
                // released.
                foreach (KeyValuePair<Guid, MediaSourceRunManager> kvp in mediaSources)
                {
                    resolver.Release(kvp.Value.MediaSource);
                }
                mediaSources.Clear();
            }
            finally
            {
                mediaSourcesLock.ExitWriteLock();
            }
        }

        private bool disposed;

        /// <summary>
        /// Releases all resources
        /// </summary>
        /// <seealso cref="IDisposable"/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns every Dispose call after the first into a no-op.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Release runs before the lock is disposed because it still needs the write
                    // lock.
                    Release();

                    mediaSourcesLock.Dispose();
                }

                disposed = true;
            }
        }

        #endregion

        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractMediaSourcesManager));
        protected static readonly int AUTO_RECONNECT_CHECK_INTERVAL = 1000;
    }
}
