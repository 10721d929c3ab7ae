/*
 * Gives a protocol-based camera an archive view by rebuilding the playback media source only when
 * a different encoder is picked, and otherwise just swapping the current recording. The archive,
 * thumbnail and archive-state queries all return newly created empty objects. The first/last
 * variants call down through the overload chain to the two GetArchive methods with ranges and then
 * trim what those return. Recording-control queries throw, and the recording command is accepted
 * and ignored. RecordingsQuery pairs a result array with a wait handle that starts unsignaled, and
 * it releases that handle when disposed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.ComponentActivator;

using Spark.Sdk;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Streams;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Media;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Protocol;
using System.Collections.Concurrent;

using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;
using Recording = Spark.Sdk.Cameras.Streams.Archive.Recording;

using System.Threading;

namespace Spark.Cameras
{
    internal class InternalSparkProtocolArchiveCamera : InternalArchiveCamera, IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Everything goes to the base class, and disposed starts false so that the first Dispose
        /// call is the one that acts.
        /// </summary>
        public InternalSparkProtocolArchiveCamera(AbstractArchiveCamera abstractCamera, IBaseMediaSourceResolver resolver, IDevice camera)
            : base(abstractCamera, resolver, camera)
        {
            disposed = false;
        }

        #region Methods

        /// <summary>
        /// Rebuilds only when there is no current encoder or its Uid differs from encoderUid. The
        /// old source's events are detached and the source is released before the new one is
        /// resolved, so the camera never holds handlers on the old source while the new one is
        /// attached.
        /// </summary>
        protected override void BuildBaseMediaSource(Guid encoderUid, Recording recording, double fps = -1)
        {
            if ((abstractCamera.CurrentEncoder == null) || (abstractCamera.CurrentEncoder.Uid != encoderUid) || (abstractCamera.CurrentEncoder == null))
            {
                if (abstractCamera.baseMediaSource != null)
                {
                    abstractCamera.DetachBaseMediaSourceEvents();
                    abstractCamera.ReleaseBaseMediaSource();
                }

                // The fps is stored before resolving. The default of -1 is stored and passed on
                // unchanged.
                lastFpsValue = fps;

                ResolveBaseMediaSource(encoderUid, recording, fps, 0u);

                // Attaching after the resolve binds the camera's handlers to the newly resolved
                // source rather than the released one.
                abstractCamera.AttachBaseMediaSourceEvents();
            }
            else
            {
                // For the same encoder, the existing source is kept and only the recording
                // changes. The fps argument is not stored on this path, so lastFpsValue keeps its
                // earlier value.
                abstractCamera.CurrentRecording = recording;
            }
        }
        #endregion

        #region Archive
        /// <summary>
        /// Yields null for a null encoder, and also null when the encoder has no recorded streams.
        /// </summary>
        private IRecordedStream GetRecordedStreamForEncoder(IVideoStream encoder)
        {
            if (encoder == null)
                return null;

            return encoder.RecordedStreams.FirstOrDefault();
        }

        public override Stream[] GetArchive()
        {
            return GetArchive(default(DateTime?), default(DateTime?));
        }

        public override Stream GetArchive(Guid encoderUid)
        {
            return GetArchive(encoderUid, default(DateTime?), default(DateTime?));
        }

        /// <summary>
        /// Always returns an empty array whatever the range is, so the array overloads of
        /// GetArchiveFirst and GetArchiveLast loop zero times.
        /// </summary>
        public override Stream[] GetArchive(DateTime? startTime, DateTime? stopTime)
        {
            return new Sdk.Cameras.Streams.Archive.Stream[0];
        }

        /// <summary>
        /// Returns a new Stream that ignores the encoder and the range. The single-stream
        /// first/last variants trim this object.
        /// </summary>
        public override Stream GetArchive(Guid encoderUid, DateTime? startTime, DateTime? stopTime)
        {
            return new Sdk.Cameras.Streams.Archive.Stream();
        }

        /// <summary>
        /// Thumbnails likewise come back as a new Stream, with or without a range.
        /// </summary>
        public override Stream GetThumbnails()
        {
            return new Stream();
        }

        public override Stream GetThumbnails(DateTime? startTime, DateTime? stopTime)
        {
            return new Stream();
        }

        public override Stream[] GetArchiveFirst(uint fn)
        {
            return GetArchiveFirst(default(DateTime?), default(DateTime?), fn);
        }

        public override Stream GetArchiveFirst(Guid encoderUid, uint fn)
        {
            return GetArchiveFirst(encoderUid, default(DateTime?), default(DateTime?), fn);
        }

        /// <summary>
        /// Each stream's Recordings is replaced in place with the TakeFirst result for fn, and the
        /// same array is returned.
        /// </summary>
        public override Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn)
        {
            var archive = GetArchive(startTime, stopTime);
            
            for (var i = 0; i < archive.Length; ++i)
            {
                archive[i].Recordings = archive[i].Recordings.TakeFirst(fn);
            }
            
            return archive;
        }

        /// <summary>
        /// Applies TakeFirst to the Stream built by GetArchive(encoderUid, ...), so fn is the only
        /// input that reaches the result.
        /// </summary>
        public override Stream GetArchiveFirst(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint fn)
        {
            var archive = GetArchive(encoderUid, startTime, stopTime);
            archive.Recordings = archive.Recordings.TakeFirst(fn);

            return archive;
        }

        public override Stream[] GetArchiveLast(uint ln)
        {
            return GetArchiveLast(default(DateTime?), default(DateTime?), ln);
        }

        public override Stream GetArchiveLast(Guid encoderUid, uint ln)
        {
            return GetArchiveLast(encoderUid, default(DateTime?), default(DateTime?), ln);
        }

        /// <summary>
        /// Mirrors the first-n loop but passes ln to TakeLast for each stream.
        /// </summary>
        public override Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln)
        {
            var archive = GetArchive(startTime, stopTime);

            for (var i = 0; i < archive.Length; ++i)
            {
                archive[i].Recordings = archive[i].Recordings.TakeLast(ln);
            }

            return archive;
        }

        public override Stream GetArchiveLast(Guid encoderUid, DateTime? startTime, DateTime? stopTime, uint ln)
        {
            var archive = GetArchive(encoderUid, startTime, stopTime);
            archive.Recordings = archive.Recordings.TakeLast(ln);

            return archive;
        }

        private void RecordedStream_OnRecordingTimestamps(object sender, Guid request_uid, DateTime begin, DateTime end, TimeSpan filter, List<Tuple<DateTime, DateTime>> result)
        {

        }

        /// <summary>
        /// Builds one Recording per (start, stop) tuple, in list order. The Id is the start's UTC
        /// file time written as a decimal string. For example, a start one second past the
        /// file-time epoch gives "10000000", because file time counts 100-nanosecond ticks. Two
        /// tuples with the same start get the same Id. Every recording carries the same begin and
        /// end values.
        /// </summary>
        static private Recording[] ToRecordings(List<Tuple<DateTime, DateTime>> timestamps, DateTime begin, DateTime end)
        {
            var recordings = new List<Recording>();
            timestamps.ForEach(t => { recordings.Add(new Recording() { Id = t.Item1.ToFileTimeUtc().ToString(), StartTime = t.Item1, StopTime = t.Item2, BeginTime = begin, EndTime = end }); });

            return recordings.ToArray();
        }
        #endregion

        #region ArchiveState
        /// <summary>
        /// Always an empty array. The encoder overload returns a new empty Stream.
        /// </summary>
        public override Sdk.Cameras.Streams.ArchiveState.Stream[] GetArchiveState()
        {
            return new Sdk.Cameras.Streams.ArchiveState.Stream[0];
        }

        public override Sdk.Cameras.Streams.ArchiveState.Stream GetArchiveState(Guid encoderUid)
        {
            return new Sdk.Cameras.Streams.ArchiveState.Stream();
        }
        #endregion

        #region RecordingControl
        /// <summary>
        /// Both recording-control queries throw NotSupportedException, so callers must handle that
        /// exception rather than expect an empty result.
        /// </summary>
        public override Sdk.Cameras.Streams.RecordingControl.Stream[] GetRecordingControl()
        {
            throw new NotSupportedException();
        }

        public override Sdk.Cameras.Streams.RecordingControl.Stream GetRecordingControl(Guid encoderUid)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns at once without acting on the command, the context or the delay.
        /// </summary>
        public override void DoRecordingControl(Guid encoderUid, RecordingCommand recordingCommand, RecordingContext recordingContext, TimeSpan delay)
        {
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }
        #endregion
    }

    class RecordingsQuery : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// The event starts unsignaled, so anyone waiting on it blocks until it is set. Recordings
        /// starts as an empty array rather than null, so it can be enumerated before any results
        /// are assigned.
        /// </summary>
        public RecordingsQuery()
        {
            QueryEvent = new System.Threading.ManualResetEvent(false);
            Recordings = new Recording[0];

            disposed = false;
        }

        /// <summary>
        /// The private setter means only Dispose replaces the handle, and it sets it to null.
        /// </summary>
        public System.Threading.ManualResetEvent QueryEvent { get; private set; }
        public Recording[] Recordings { get; set; }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle is closed only when disposing is true, meaning an explicit Dispose call. Both
        /// properties are nulled either way, so code that reads them after disposal gets null.
        /// Repeated calls are ignored because of the disposed flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && QueryEvent!=null)
                {
                    QueryEvent.Close();
                    QueryEvent.Dispose();
                }

                QueryEvent = null;
                Recordings = null;

                disposed = true;
            }
        }
        #endregion
    }
}
