/*
 * Coordinates one media source among several live players watching it, tracking which players want
 * it playing, paused, or receiving each additional stream. Play is issued on the first play
 * request, pause or stop only once no player still wants playback, and a full stop only once no
 * player is left in either set. Additional video, analytics and audio streams are enabled on their
 * first request and disabled when their last subscriber leaves. Two managers are equal when they
 * wrap the same source instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Spark.Client.Sdk.Extensions;
using Spark.Media;
using Spark.Utils;

namespace Spark.Client.Sdk.Players
{
    [CLSCompliant(false)]
    public class LivePlayerRunManager
    {
        /// <summary>
        /// A player sits in at most one of the play and pause sets; TryPlay and TryPause each add
        /// it to one and remove it from the other.
        /// </summary>
        private HashSet<ILivePlayer> playSubscribers;
        private HashSet<ILivePlayer> pauseSubscribers;
        /// <summary>
        /// Subscribers per additional stream Uid; a set emptied by disabling stays in the
        /// dictionary and is reused on the next enable.
        /// </summary>
        private Dictionary<Guid, HashSet<ILivePlayer>> enabledAdditionalStreamsSubscribers;

        public LivePlayerRunManager(IBaseMediaSource mediaSource)
        {
            this.MediaSource = mediaSource;
            this.playSubscribers = new HashSet<ILivePlayer>();
            this.pauseSubscribers = new HashSet<ILivePlayer>();
            this.enabledAdditionalStreamsSubscribers = new Dictionary<Guid, HashSet<ILivePlayer>>();
        }

        #region Properties

        public IBaseMediaSource MediaSource { get; private set; }

        public bool HasPlaySubscibers
        {
            get
            {
                return this.playSubscribers.Count > 0;
            }
        }

        public bool HasPauseSubscibers
        {
            get
            {
                return this.pauseSubscribers.Count > 0;
            }
        }

        #endregion Properties

        #region Members

        /// <summary>
        /// If the source is still stopping, a thread-pool work item waits for the stop and then
        /// plays if any player still wants playback, swallowing any exception from either step,
        /// so the caller returns at once;
        /// otherwise Play is called only when the source is neither playing nor starting, so repeat
        /// requests do nothing.
        /// </summary>
        public void TryPlay(ILivePlayer subscriber)
        {
            if (!this.playSubscribers.Contains(subscriber))
            {
                this.playSubscribers.Add(subscriber);
                this.pauseSubscribers.Remove(subscriber);
            }

            if (this.MediaSource.IsStopping)
            {
                ThreadPool.QueueUserWorkItem(
                    new WaitCallback(
                        (state) =>
                            {
                                try
                                {
                                    this.MediaSource.WaitForStop();
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    if (this.playSubscribers.Count > 0)
                                    {
                                        this.MediaSource.Play();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }));
            }
            else if (!this.MediaSource.IsPlaying && !this.MediaSource.IsStarting)
            {
                this.MediaSource.Play();
            }
        }

        /// <summary>
        /// Example: A and B are playing; A pauses, the play set is {B}, so nothing happens; B
        /// pauses, the play set is empty, so the source pauses if it supports pausing and otherwise
        /// stops.
        /// </summary>
        public void TryPause(ILivePlayer subscriber)
        {
            if (!this.pauseSubscribers.Contains(subscriber))
            {
                this.pauseSubscribers.Add(subscriber);
                this.playSubscribers.Remove(subscriber);
            }

            if (this.playSubscribers.Count == 0)
            {
                if (this.MediaSource.IsPauseSupported)
                {
                    if (!this.MediaSource.IsPaused && !this.MediaSource.IsPausing)
                    {
                        this.MediaSource.Pause();
                    }
                }
                else if (!this.MediaSource.IsStopped)
                {
                    this.MediaSource.Stop();
                }
            }
        }

        /// <summary>
        /// Removes the player from both sets; the source is stopped only when neither set has
        /// anyone left, so a paused player still keeps it from stopping.
        /// </summary>
        public void TryStop(ILivePlayer subscriber)
        {
            this.playSubscribers.Remove(subscriber);
            this.pauseSubscribers.Remove(subscriber);

            if (this.playSubscribers.Count == 0 && this.pauseSubscribers.Count == 0 && !this.MediaSource.IsStopped)
            {
                this.MediaSource.Stop();
            }
        }

        /// <summary>
        /// Same bookkeeping as TryStop, but when the last player leaves it blocks in WaitForStop
        /// instead of issuing Stop.
        /// </summary>
        public void TryWaitForStop(ILivePlayer subscriber)
        {
            this.playSubscribers.Remove(subscriber);
            this.pauseSubscribers.Remove(subscriber);

            if (this.playSubscribers.Count == 0 && this.pauseSubscribers.Count == 0 && !this.MediaSource.IsStopped)
            {
                this.MediaSource.WaitForStop();
            }
        }

        /// <summary>
        /// Registers the player for the stream and enables it on the source only if it is not
        /// already enabled; repeat calls by the same player add nothing.
        /// </summary>
        public void TryEnableAdditionalStream(ILivePlayer subscriber, Guid streamUid)
        {
            HashSet<ILivePlayer> subscribers;
            if (this.enabledAdditionalStreamsSubscribers.ContainsKey(streamUid))
            {
                subscribers = this.enabledAdditionalStreamsSubscribers[streamUid];
            }
            else
            {
                subscribers = new HashSet<ILivePlayer>();
                this.enabledAdditionalStreamsSubscribers.Add(streamUid, subscribers);
            }

            if (!subscribers.Contains(subscriber))
            {
                subscribers.Add(subscriber);
            }

            if (!this.MediaSource.IsMediaSourceEnabled(streamUid))
            {
                this.MediaSource.EnableMediaSource(streamUid);
            }
        }

        /// <summary>
        /// The stream is disabled only when the subscriber set for it is empty after the removal
        /// and the source still reports it enabled; a Uid never enabled here changes nothing.
        /// </summary>
        public void TryDisableAdditionalStream(ILivePlayer subscriber, Guid streamUid)
        {
            if (this.enabledAdditionalStreamsSubscribers.ContainsKey(streamUid))
            {
                var subscribers = this.enabledAdditionalStreamsSubscribers[streamUid];
                subscribers.Remove(subscriber);

                if (subscribers.Count == 0 && this.MediaSource.IsMediaSourceEnabled(streamUid))
                {
                    this.MediaSource.DisableMediaSource(streamUid);
                }
            }
        }

        /// <summary>
        /// Drops the player from every additional video, analytics and audio stream it lists,
        /// disabling each stream left with no subscribers; play and pause state is untouched.
        /// </summary>
        public void DisableAdditionalStreams(ILivePlayer subscriber)
        {
            subscriber.AdditionalVideoStreams.ForEach(
                delegate(Guid uid)
                    {
                        this.TryDisableAdditionalStream(subscriber, uid);
                    });

            subscriber.AdditionalAnalyticsStreams.ForEach(
                delegate(Guid uid)
                    {
                        this.TryDisableAdditionalStream(subscriber, uid);
                    });

            subscriber.AdditionalAudioStreams.ForEach(
                delegate(Guid uid)
                    {
                        this.TryDisableAdditionalStream(subscriber, uid);
                    });
        }

        /// <summary>
        /// Equality is identity of the wrapped source, so two managers over the same instance are
        /// equal whatever their subscriber sets hold.
        /// </summary>
        public static bool operator ==(LivePlayerRunManager a, LivePlayerRunManager b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            return ReferenceEquals(a.MediaSource, b.MediaSource);
        }

        public static bool operator !=(LivePlayerRunManager a, LivePlayerRunManager b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            LivePlayerRunManager manager = (LivePlayerRunManager)obj;

            return this == manager;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(this.MediaSource);
        }

        #endregion Members
    }
}
