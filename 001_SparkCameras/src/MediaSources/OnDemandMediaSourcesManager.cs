/*
 * Creates media sources lazily. A Play for an id with no running source resolves the source for the
 * viewer's id through the resolver and registers a new run manager before the base class forwards
 * the request; a running source is shared by every viewer of its id. When a
 * source raises its stop event, a background task releases and removes it once it reports stopped,
 * so the map only holds sources in use. Pause, Stop and WaitForStop ignore ids that are no longer
 * in the map instead of letting the base class throw for them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Localization;
using Spark.Media;

namespace Spark.Cameras.MediaSources
{
    public class OnDemandMediaSourcesManager : AbstractMediaSourcesManager
    {
        public OnDemandMediaSourcesManager(IBaseMediaSourceResolver resolver, ICommonSettingsFactory commonSettingsFactory)
            :base(resolver, commonSettingsFactory)
        {
        }
        
        #region IMediaSourcesManager Members

        public override void Play(IMediaSource subscriber)
        {            
            // The write lock taken inside is released before base.Play enters the read lock, so
            // the two never overlap on this thread.
            CheckAndCreateBaseMediaSourceRunManager(subscriber);

            base.Play(subscriber);
        }

        public override void Pause(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
                // A source that has already stopped and been removed leaves nothing to pause, so
                // the request is dropped here instead of reaching the base class's
                // ArgumentException.
                if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                    base.Pause(subscriber);
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public override void Stop(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterReadLock();

            try
            {
               if (mediaSources.ContainsKey(subscriber.MediaSourceId))
                    base.Stop(subscriber);
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }
        }

        public override void WaitForStop(IMediaSource subscriber)
        {
            bool exists = false;

            mediaSourcesLock.EnterReadLock();
            try
            {
                // Only the lookup is done under the lock; base.WaitForStop takes the read lock
                // again itself and may block until the source stops.
                exists = mediaSources.ContainsKey(subscriber.MediaSourceId);
            }
            finally
            {
                mediaSourcesLock.ExitReadLock();
            }

            if(exists)
                base.WaitForStop(subscriber);
            //else nothing to wait for :)
        }

        #endregion

        private void CheckAndCreateBaseMediaSourceRunManager(IMediaSource subscriber)
        {
            mediaSourcesLock.EnterWriteLock();

            try
            {
                // An entry already present for this id is shared while its source runs; a stopped
                // one is released and replaced with a freshly resolved source. The stop handler is
                // detached first so the released source's stop events no longer reach Bms_OnStop.
                if (mediaSources.ContainsKey(subscriber.MediaSourceId) && mediaSources[subscriber.MediaSourceId].MediaSource.IsStopped)
                {
                    IBaseMediaSource bms = mediaSources[subscriber.MediaSourceId].MediaSource;
                    bms.OnStop -= Bms_OnStop;                    
                    resolver.Release(bms);
                    mediaSources.Remove(subscriber.MediaSourceId);
                }

                if (!mediaSources.ContainsKey(subscriber.MediaSourceId))
                {
                    // A null result means no source could be resolved for the id. The error
                    // message then draws on getCameraDetails to name the camera and encoder, and
                    // the exception leaves the map without an entry for the id.
                    IBaseMediaSource bms = resolver.Resolve(subscriber.MediaSourceId, new AcquisitionParameters());

                    if (bms != null)
                    {
                        bms.OnStop += Bms_OnStop;
                        MediaSourceRunManager newRunManager = new MediaSourceRunManager(bms);

                        
                        mediaSources.Add(subscriber.MediaSourceId, newRunManager); 
                    }
                    else
                    {
                        string cameraName = string.Empty;
                        string encoderName = string.Empty;                                               
                        getCameraDetails(subscriber.MediaSourceId, ref cameraName, ref encoderName);
                        
                        string message = String.Format(Strings.BaseMediaSourceResolverReturnedNull, subscriber.MediaSourceId, encoderName, cameraName);                        
                        log.Error(message);
                        throw new InvalidOperationException(message);
                    }
                }
            }
            finally
            {
                mediaSourcesLock.ExitWriteLock();
            }
        }        

        void Bms_OnStop(object sender, EventArgs e)
        {
            // The sender is passed as task state, and the work runs on a separate task. Play,
            // Pause and Stop reach the source while holding the read lock, and a thread holding a
            // read lock cannot enter the write lock that removal needs.
            Task.Factory.StartNew(m => 
            {
                IBaseMediaSource bms = m as IBaseMediaSource;

                if (bms != null)
                {
                    mediaSourcesLock.EnterUpgradeableReadLock();

                    try
                    {
                        // The upgradeable read lock lets this check run alongside readers, and
                        // only one upgradeable holder at a time can then move on to the write
                        // lock.
                        if (mediaSources.ContainsKey(bms.Uid))
                        {
                            mediaSourcesLock.EnterWriteLock();

                            try
                            {
                                MediaSourceRunManager runManager = mediaSources[bms.Uid];

                                // A source that restarted between the event and this task is kept.
                                // Only a source that is still stopped is released and removed, so
                                // the next Play resolves it again.
                                if (bms.IsStopped)
                                {
                                    resolver.Release(bms);
                                    mediaSources.Remove(bms.Uid);
                                }
                            }
                            finally
                            {
                                mediaSourcesLock.ExitWriteLock();
                            }
                        }
                    }
                    finally
                    {
                        mediaSourcesLock.ExitUpgradeableReadLock();
                    }
                }
            }, sender);
        }
                
        private static readonly ILog log = LogManager.GetLogger(typeof(OnDemandMediaSourcesManager));
    }
}
