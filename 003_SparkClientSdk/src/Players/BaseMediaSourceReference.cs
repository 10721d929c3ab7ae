/*
 * Wraps one shared media source with a count of how many users hold it, so a resolver can hand the
 * same instance to several callers and dispose it only when the last one lets go. The count starts
 * at 1 on construction, is raised and lowered by the owner, never drops below 0, and disposal
 * disposes the wrapped source. Matching by id and hardware-rendering flag decides reuse, while the
 * equality operators compare id plus instance or parameters.
 */
using System;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils;

namespace Spark.Client.Sdk.Players
{
    [CLSCompliant(false)]
    internal class BaseMediaSourceReference : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// The count starts at 1 because the caller that creates the reference is its first holder;
        /// a null source is rejected so later reads of Uid and Parameters always have an object.
        /// </summary>
        public BaseMediaSourceReference(Guid mediaSourceId, IBaseMediaSource mediaSource)
        {
            if (mediaSource == null)
            {
                throw new ArgumentNullException(
                    "mediaSource",
                    string.Format(
                        "Cannot create a {0} with a null media source.", typeof(BaseMediaSourceReference).FullName));
            }

            this.MediaSource = mediaSource;
            this.ReferenceCount = 1;
        }

        #region Properties

        public IBaseMediaSource MediaSource { get; private set; }

        public int ReferenceCount { get; private set; }

        #endregion Properties

        #region Members

        /// <summary>
        /// Reuse test: matches on the source's Uid and on HardwareRenderingEnabled only, so
        /// requests that differ in any other parameter still resolve to this same source. Throws
        /// once disposed.
        /// </summary>
        public bool IsTheSameMediaSource(Guid id, AcquisitionParameters parameters)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceReference).FullName);
            }

            return this.MediaSource.Uid == id && this.MediaSource.Parameters.HardwareRenderingEnabled == parameters.HardwareRenderingEnabled;
        }

        /// <summary>
        /// Instance test: true only for the very same object; a null argument gives false instead
        /// of throwing.
        /// </summary>
        public bool IsTheSameMediaSource(IBaseMediaSource mediaSource)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceReference).FullName);
            }

            if (mediaSource == null)
            {
                return false;
            }

            return this.MediaSource == mediaSource;
        }

        public void IncrementReferenceCount()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceReference).FullName);
            }

            this.ReferenceCount++;
        }

        /// <summary>
        /// Clamps at 0, so an extra release leaves the count at 0 rather than going negative; e.g.
        /// count 1 followed by two decrements gives 0, then 0 again.
        /// </summary>
        public void DecrementReferenceCount()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(BaseMediaSourceReference).FullName);
            }

            this.ReferenceCount--;
            if (this.ReferenceCount < 0)
            {
                this.ReferenceCount = 0;
            }
        }

        /// <summary>
        /// Equal when both are the same reference or both null; otherwise the Uids must match and
        /// either the sources are the same instance or their Parameters compare equal with ==.
        /// </summary>
        public static bool operator ==(BaseMediaSourceReference a, BaseMediaSourceReference b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if ((object)a == null || (object)b == null || a.MediaSource == null || b.MediaSource == null)
            {
                return false;
            }

            return a.MediaSource.Uid == b.MediaSource.Uid && (ReferenceEquals(a.MediaSource, b.MediaSource) || a.MediaSource.Parameters == b.MediaSource.Parameters);
        }

        public static bool operator !=(BaseMediaSourceReference a, BaseMediaSourceReference b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            BaseMediaSourceReference source = (BaseMediaSourceReference)obj;

            return this == source;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(this.MediaSource);
        }

        #endregion Members

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the wrapped source only on the explicit path and zeroes the count; the disposed
        /// flag makes repeat calls no-ops, and every other checked member throws
        /// ObjectDisposedException afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.MediaSource != null)
                    {
                        this.MediaSource.Dispose();
                        this.MediaSource = null;
                    }

                    this.ReferenceCount = 0;
                }

                this.MediaSource = null;
                this.disposed = true;
            }
        }
        #endregion
    }
}
