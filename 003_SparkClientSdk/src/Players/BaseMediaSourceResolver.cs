/*
 * Hands out media sources by id and acquisition parameters, either shared through
 * reference-counted wrappers or as transient one-off instances, and disposes them when released.
 * Resolve reuses a matching shared source or builds one through the protocol switch in CreateCore,
 * while ResolveTransient always builds a new one and tracks it by instance. Release first looks
 * for the exact instance among transients and, failing that, decrements the matching shared
 * wrapper, disposing it at zero. Each list has its own ReaderWriterLockSlim, and Dispose releases
 * everything, regardless of counts, before disposing the locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Media;
using Spark.Utils.Exceptions;

namespace Spark.Client.Sdk.Players
{
    [CLSCompliant(false)]
    public class BaseMediaSourceResolver : IBaseMediaSourceResolver, IDisposable
    {
        /// <summary>
        /// Shared sources, at most one per pair of Uid and hardware-rendering flag as matched by
        /// IsTheSameMediaSource.
        /// </summary>
        private readonly List<BaseMediaSourceReference> references;
        /// <summary>
        /// Unshared sources created by ResolveTransient, matched on release by object identity
        /// rather than by id.
        /// </summary>
        private readonly List<IBaseMediaSource> transientReferences;
        private ReaderWriterLockSlim referencesLock;
        private ReaderWriterLockSlim transientReferencesLock;
        private bool disposed;

        public BaseMediaSourceResolver()
        {
            this.references = new List<BaseMediaSourceReference>();
            this.transientReferences = new List<IBaseMediaSource>();
            this.referencesLock = new ReaderWriterLockSlim();
            this.transientReferencesLock = new ReaderWriterLockSlim();
            this.disposed = false;
        }

        #region Members

        /// <summary>
        /// Example: two calls with the same id and hardware flag return one instance whose wrapper
        /// has count 2; a third call with the other flag value creates a second, separate source.
        /// </summary>
        public IBaseMediaSource Resolve(Guid id, AcquisitionParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceResolver).FullName);
            }

            this.referencesLock.EnterUpgradeableReadLock();
            try
            {
                // Fast path under the upgradeable read lock: an existing match just gains a holder
                // and no new source is built.
                var result = this.references.FirstOrDefault(reference => reference.IsTheSameMediaSource(id, parameters));
                if (result != null)
                {
                    result.IncrementReferenceCount();
                    return result.MediaSource;
                }

                this.referencesLock.EnterWriteLock();
                try
                {
                    // Searched again once the write lock is held, so a match is reused rather than
                    // the same source being added twice.
                    result = this.references.FirstOrDefault(reference => reference.IsTheSameMediaSource(id, parameters));
                    if (result != null)
                    {
                        result.IncrementReferenceCount();
                        return result.MediaSource;
                    }

                    // CreateCore throws for an unsupported protocol; nothing is added to the list
                    // then, and both locks are released by the finally blocks.
                    var mediaSource = this.CreateCore(id, parameters);
                    var reference = new BaseMediaSourceReference(id, mediaSource);
                    this.references.Add(reference);
                    return mediaSource;
                }
                finally
                {
                    this.referencesLock.ExitWriteLock();
                }
            }
            finally
            {
                this.referencesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Each call builds a fresh source that is never shared, even for an id already resolved;
        /// the caller must hand it back to Release to have it disposed.
        /// </summary>
        public IBaseMediaSource ResolveTransient(Guid id, AcquisitionParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceResolver).FullName);
            }

            IBaseMediaSource result = null;
            this.transientReferencesLock.EnterWriteLock();
            try
            {
                result = this.CreateCore(id, parameters);
                this.transientReferences.Add(result);
                return result;
            }
            catch (Exception)
            {
                // If creation succeeded but adding to the list threw, the new source is disposed
                // before rethrowing, so it is not left running untracked.
                if (result != null)
                {
                    result.Dispose();
                }

                throw;
            }
            finally
            {
                this.transientReferencesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Null arguments and calls after disposal are ignored. Transients are checked first
        /// because a transient instance may have the same Uid and flag as a shared one, and
        /// releasing it must not lower the shared count.
        /// </summary>
        public void Release(IBaseMediaSource mediaSource)
        {
            if (this.disposed || mediaSource == null)
            {
                return;
            }

            if (!this.ReleaseTransientCore(mediaSource))
            {
                this.ReleaseNotTransientCore(mediaSource.Uid, mediaSource.Parameters);
            }
        }

        /// <summary>
        /// Maps the main stream protocol to a pipeline type: DVR, Local, the HTTP JPEG variants,
        /// Amqp, Mqtt and Kafka share one pipeline, the two single-image protocols another, and the
        /// archive protocols (SparkArchive, also named SPARK_ARCHIVE, and SparkVideoTubeArchive) and Fake each their own; any other value throws
        /// UnsupportedProtocolException carrying the protocol name.
        /// </summary>
        private IBaseMediaSource CreateCore(Guid id, AcquisitionParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            var protocol = parameters.MainMediaSourceParameters.Protocol;
            switch (protocol)
            {
                case StreamProtocol.DVR:
                case StreamProtocol.Local:
                case StreamProtocol.HttpJpg:
                case StreamProtocol.Amqp:
                case StreamProtocol.Mqtt:
                case StreamProtocol.HttpJpegStream:
                case StreamProtocol.Kafka:
                    return new MediaSourcePipelineNet(id, parameters);

                case StreamProtocol.Single:
                case StreamProtocol.HttpSingleImageJpg:
                    return new SingeImageMediaSourcePipelineNet(id, parameters);

                case StreamProtocol.SparkArchive:
                case StreamProtocol.SparkVideoTubeArchive:
                    return new SparkArchiveMediaSourcePipelineNet(id, parameters);

                case StreamProtocol.Fake:
                    return new FakeVideoSource(id, parameters);

                default:
                    throw new UnsupportedProtocolException(protocol.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the exact object was tracked as transient, after removing and
        /// disposing it; false sends Release on to the shared path.
        /// </summary>
        private bool ReleaseTransientCore(IBaseMediaSource mediaSource)
        {
            if (this.disposed)
            {
                return false;
            }

            this.transientReferencesLock.EnterUpgradeableReadLock();
            try
            {
                var result = this.transientReferences.FirstOrDefault(m => ReferenceEquals(m, mediaSource));
                if (result != null)
                {
                    this.transientReferencesLock.EnterWriteLock();
                    try
                    {
                        this.transientReferences.Remove(result);
                        result.Dispose();
                        return true;
                    }
                    finally
                    {
                        this.transientReferencesLock.ExitWriteLock();
                    }
                }

                return false;
            }
            finally
            {
                this.transientReferencesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Finds the shared wrapper by Uid and hardware flag, not by instance, lowers its count,
        /// and at 0 removes it from the list and disposes it, which also disposes the source. No
        /// match is a no-op.
        /// </summary>
        private void ReleaseNotTransientCore(Guid id, AcquisitionParameters parameters)
        {
            if (this.disposed)
            {
                return;
            }

            this.referencesLock.EnterUpgradeableReadLock();
            try
            {
                var result = this.references.FirstOrDefault(reference => reference.IsTheSameMediaSource(id, parameters));
                if (result != null)
                {
                    this.referencesLock.EnterWriteLock();
                    try
                    {
                        result.DecrementReferenceCount();
                        if (result.ReferenceCount == 0)
                        {
                            this.references.Remove(result);
                            result.Dispose();
                        }
                    }
                    finally
                    {
                        this.referencesLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                this.referencesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Disposes every shared wrapper whatever its count and every transient source, then
        /// empties both lists. It must run before the disposed flag is set, because it returns
        /// early once that flag is true.
        /// </summary>
        private void ReleaseAll()
        {
            if (this.disposed)
            {
                return;
            }

            this.referencesLock.EnterWriteLock();
            try
            {
                this.references.ForEach(reference => { reference.Dispose(); });
                this.references.Clear();
            }
            finally
            {
                this.referencesLock.ExitWriteLock();
            }

            this.transientReferencesLock.EnterWriteLock();
            try
            {
                this.transientReferences.ForEach(mediaSource => { mediaSource.Dispose(); });
                this.transientReferences.Clear();
            }
            finally
            {
                this.transientReferencesLock.ExitWriteLock();
            }
        }

        #endregion Members

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.ReleaseAll();

                    // Exceptions from disposing either lock are swallowed so the second lock is
                    // still disposed and the fields and flag are still updated.
                    try
                    {
                        this.referencesLock.Dispose();
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        this.transientReferencesLock.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }

                this.referencesLock = null;
                this.transientReferencesLock = null;
                this.disposed = true;
            }
        }
        #endregion
    }
}
