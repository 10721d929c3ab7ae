/*
 * Describes how a presenter stream matches metadata frames to its presentation time. It holds a
 * tolerance window, clamped by its setter to 0 to 10 seconds, and a signed drift that shifts the
 * window. The constructor starts at 5 seconds of tolerance, zero drift and an empty Uid. Equality,
 * hashing and Clone all use these same three values, so a clone always compares equal to its
 * source.
 */
namespace Spark.Interop.MediaData
{
    using System;
    using Spark.Utils;

    /// <summary>
    /// Defines the parameters of a media frames presenter stream referring to adding new timestamp sources to the stream
    /// </summary>
    public class MediaFramesPresenterStreamSyncParameters : ICloneable
    {
        #region Constants

        /// <summary>
        /// Default tolerance; it lies inside the 0 to 10 second range, so the constructor can write
        /// it straight to the field.
        /// </summary>
        public static readonly TimeSpan DEFAULT_SYNC_TOLERANCE = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan MIN_SYNC_TOLERANCE = TimeSpan.Zero;
        public static readonly TimeSpan MAX_SYNC_TOLERANCE = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Zero drift, used both as the constructor default and as the stored value when the setter
        /// receives TimeSpan.MinValue or TimeSpan.MaxValue.
        /// </summary>
        public static readonly TimeSpan DEFAULT_SYNC_DRIFT = TimeSpan.Zero;

        #endregion

        #region Constructors/Destructors

        public MediaFramesPresenterStreamSyncParameters()
        {
            Uid = Guid.Empty;
            metadataFramesSyncTolerance = DEFAULT_SYNC_TOLERANCE;
            metadataFramesSyncDrift = DEFAULT_SYNC_DRIFT;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A unique identifier of the stream object the sync parameters are assigned to
        /// </summary>
        public Guid Uid { get; set; }

        private TimeSpan metadataFramesSyncTolerance;
        /// <summary>
        /// Metadata frames sync tolerance for a stream media element, frames falling outside
        /// the synchronization tolerance interval are ignored
        /// </summary>
        public TimeSpan MetadataFramesSyncTolerance
        {
            get { return metadataFramesSyncTolerance; }
            set
            {
                // Clamps instead of rejecting. For example, 12 seconds is stored as 10 seconds,
                // minus 1 second is stored as zero, and 3 seconds is kept as given.
                if (value < MIN_SYNC_TOLERANCE)
                    metadataFramesSyncTolerance = MIN_SYNC_TOLERANCE;
                else if (value > MAX_SYNC_TOLERANCE)
                    metadataFramesSyncTolerance = MAX_SYNC_TOLERANCE;
                else metadataFramesSyncTolerance = value;
            }
        }

        private TimeSpan metadataFramesSyncDrift;
        /// <summary>
        /// Metadata frame synchronization time interval drift relative to stream presentation time
        /// </summary>
        public TimeSpan MetadataFramesSyncDrift
        {
            get { return metadataFramesSyncDrift; }
            set
            {
                // Only the two extreme TimeSpan values are replaced. Any other value is stored as
                // given, negative ones included, so a drift of minus 2 seconds is kept; unlike the
                // tolerance, the drift has no range limit.
                if (value == TimeSpan.MinValue || value == TimeSpan.MaxValue)
                    metadataFramesSyncDrift = DEFAULT_SYNC_DRIFT;
                else
                    metadataFramesSyncDrift = value;
            }
        }

        #endregion

        #region Overrided operators and methods

        public static bool operator ==(MediaFramesPresenterStreamSyncParameters a, MediaFramesPresenterStreamSyncParameters b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            // Casting to object keeps these null tests from calling this operator again.
            if ((object)a == null || (object)b == null) return false;

            return a.Uid == b.Uid &&
                   a.metadataFramesSyncTolerance == b.metadataFramesSyncTolerance && a.metadataFramesSyncDrift == b.metadataFramesSyncDrift;
        }

        public static bool operator !=(MediaFramesPresenterStreamSyncParameters a, MediaFramesPresenterStreamSyncParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a derived instance never equals a base
            // instance.
            if ((obj == null) || (GetType() != obj.GetType()))
                return false;

            MediaFramesPresenterStreamSyncParameters parameters = (MediaFramesPresenterStreamSyncParameters)obj;
            return (this == parameters);
        }

        public override int GetHashCode()
        {
            // Uses the same three values as the equality operator, keeping hashing consistent with
            // equality.
            return HashCodeHelper.GetHashCode(Uid, metadataFramesSyncTolerance, metadataFramesSyncDrift);
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Make a deep copy of the parameters object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // All three values are value types, so the copy shares nothing with the source. The
            // setters leave values taken from an existing object unchanged.
            return new MediaFramesPresenterStreamSyncParameters()
            {
                Uid = Uid,
                MetadataFramesSyncTolerance = metadataFramesSyncTolerance,
                MetadataFramesSyncDrift = metadataFramesSyncDrift
            };
        }

        #endregion
    }
}
