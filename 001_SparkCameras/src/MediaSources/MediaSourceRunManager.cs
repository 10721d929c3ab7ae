/*
 * Tracks, for one media source, which viewers want it playing and which want it paused, and
 * decides from those two sets when the source itself must play, pause or stop. A viewer sits in at
 * most one set, because each play or pause request moves it out of the other and stop requests
 * remove it from both. Play wins over pause: the source pauses or stops only when no play
 * subscriber remains. After each state change it raises a request to leave the auto-reconnect
 * checker, and it counts the restarts that TryAutoReconnect makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spark.Interop.MediaSources;
using Spark.Media;

namespace Spark.Cameras.MediaSources
{
    public class MediaSourceRunManager
    {
        /// <summary>
        /// The sets use IMediaSource's equality, so a repeated request from the same viewer is
        /// counted once.
        /// </summary>
        private HashSet<IMediaSource> playSubscribers;
        private HashSet<IMediaSource> pauseSubscribers;

        //used for tracking which elements are reconnecting, and cancel the MediaSourcesAutoReconnectChecker, 
        //or where neccessary to trigger adding the elemnts into the checker
        public event EventHandler OnSubscribeToAutoReconnectRequested;
        public event EventHandler OnUnsubscribeFromAutoReconnectRequested;
        
        public MediaSourceRunManager(IBaseMediaSource mediaSource)
        {
            MediaSource = mediaSource;
            // Set to the creation time; this class never updates it afterwards.
            LastFaultUtcDateTime = DateTime.UtcNow;
            AutoReconnectAttempts = 0;
            playSubscribers = new HashSet<IMediaSource>();
            pauseSubscribers = new HashSet<IMediaSource>();
        }

        public IBaseMediaSource MediaSource { get; private set; }
        public DateTime LastFaultUtcDateTime { get; set; }
        public Int32 AutoReconnectAttempts { get; set; }        

        public Boolean HasPlaySubscibers
        {
            get
            {
                return playSubscribers.Count > 0;
            }
        }

        public Boolean HasPauseSubscibers
        {
            get
            {
                return pauseSubscribers.Count > 0;
            }
        }

        public void TryPlay(IMediaSource subscriber)
        {
            // Moving the viewer out of the pause set keeps it in at most one of the two sets.
            if (!playSubscribers.Contains(subscriber))
            {
                playSubscribers.Add(subscriber);
                pauseSubscribers.Remove(subscriber); 
            }
            
            // A source that is still stopping cannot be played yet, so a pool thread waits for the
            // stop to finish and then plays it, and the caller returns without blocking. A source
            // that is already playing or starting is left alone.
            if (MediaSource.IsStopping)
            {
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    //cannot use Task.Factory because of permission issues in the plugin
                    try
                    {
                        MediaSource.WaitForStop();
                    }
                    catch (Exception) { }

                    try
                    {
                        MediaSource.Play();

                        //to unsubscribe from reconnect
                        FireOnUnsubscribeFromAutoReconnectRequested();
                    }
                    catch (Exception e)
                    {
                        log.Error(e.Message, e);
                        //play failed, so hand the source to the reconnect checker to retry
                        FireOnSubscribeToAutoReconnectRequested();
                    }
                }
                );
            }
            else if (!MediaSource.IsPlaying && !MediaSource.IsStarting)
            {
                MediaSource.Play();
                //to unsubscribe from reconnect
                FireOnUnsubscribeFromAutoReconnectRequested();
            }
        }

        public void TryPause(IMediaSource subscriber)
        {
            if (!pauseSubscribers.Contains(subscriber))
            {
                pauseSubscribers.Add(subscriber);
                playSubscribers.Remove(subscriber);
            }

            //we pause only if there are no play subscribers
            if (playSubscribers.Count == 0)
            {
                // A source that cannot pause is stopped instead. For example, with A playing and B
                // pausing the source keeps playing; when A then pauses too, the play set is empty
                // and the source pauses or stops.
                if (MediaSource.IsPauseSupported)
                {
                    if (!MediaSource.IsPaused && !MediaSource.IsPausing)
                    {
                        MediaSource.Pause();
                        //to unsubscribe from reconnect
                        FireOnUnsubscribeFromAutoReconnectRequested();
                    }
                }
                else 
                { 
                    if (!MediaSource.IsStopped)
                    {
                        MediaSource.Stop();
                        //to unsubscribe from reconnect
                        FireOnUnsubscribeFromAutoReconnectRequested();
                    }
                }
            }
        }

        public void TryStop(IMediaSource subscriber)
        {
            // Removing from both sets accepts a viewer in either state or in neither. With A
            // playing and B paused, stopping A leaves B, so the source keeps running until B also
            // stops.
            playSubscribers.Remove(subscriber);
            pauseSubscribers.Remove(subscriber);

            //we stop it if there are no more subscribers
            if (playSubscribers.Count == 0 && pauseSubscribers.Count == 0 
                && !MediaSource.IsStopped)
            {
                MediaSource.Stop();
                //to unsubscribe from reconnect
                FireOnUnsubscribeFromAutoReconnectRequested();
            }
        }

        public void TryWaitForStop(IMediaSource subscriber)
        {
            // Same bookkeeping as TryStop, but instead of calling Stop it blocks the calling
            // thread until the source's WaitForStop returns.
            playSubscribers.Remove(subscriber);
            pauseSubscribers.Remove(subscriber);

            //we stop it if there are no more subscribers
            if (playSubscribers.Count == 0 && pauseSubscribers.Count == 0
                && !MediaSource.IsStopped)
            {
                MediaSource.WaitForStop();
                //to unsubscribe from reconnect
                FireOnUnsubscribeFromAutoReconnectRequested();
            }
        }

        public void TryAutoReconnect()
        {
            //we posibbly want to reconnect only if there are play subscribers
            if (playSubscribers.Count > 0)
            {
                //we reconnect if the run status is different than Playing or Starting
                if (!MediaSource.IsPlaying && !MediaSource.IsStarting)
                {
                    // Each restart counts as one attempt, and this class never resets the counter.
                    MediaSource.Play();

                    AutoReconnectAttempts++;
                    FireOnUnsubscribeFromAutoReconnectRequested();
                }
            }
            else
            {
                // With no play subscriber there is nothing to restart, so the checker is only
                // asked to drop this manager.
                FireOnUnsubscribeFromAutoReconnectRequested();
            }
        }
        
        private void FireOnSubscribeToAutoReconnectRequested()
        {
            if (OnSubscribeToAutoReconnectRequested != null)
                OnSubscribeToAutoReconnectRequested(this, EventArgs.Empty);
        }

        private void FireOnUnsubscribeFromAutoReconnectRequested()
        {
            if (OnUnsubscribeFromAutoReconnectRequested != null)
                OnUnsubscribeFromAutoReconnectRequested(this, EventArgs.Empty);
        }

        //custom comparers
        public static Boolean operator ==(MediaSourceRunManager a, MediaSourceRunManager b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.MediaSource == b.MediaSource;
        }

        public static Boolean operator !=(MediaSourceRunManager a, MediaSourceRunManager b)
        {
            return !(a == b);
        }

        public override Boolean Equals(object obj)
        {
            // Equals requires the exact same runtime type and then defers to ==, which compares
            // the MediaSource references, so two managers wrapping one source are equal.
            if (obj == null || GetType() != obj.GetType())
                return false;

            MediaSourceRunManager mediaSourceRunManager = (MediaSourceRunManager)obj;
            return (this == mediaSourceRunManager);
        }

        public override int GetHashCode()
        {
            // Hashes only MediaSource, which matches the equality defined above.
            return Spark.Utils.HashCodeHelper.GetHashCode(MediaSource);
        }        

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MediaSourceRunManager));
    }
}
