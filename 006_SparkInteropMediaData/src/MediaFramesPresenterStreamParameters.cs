/*
 * Holds the buffering window for one presenter stream: a lower and an upper bound on how much
 * media time the frame queue holds, each checked against a 0 to 15 second range by its setter. The
 * constructor starts a new object at 150 ms and 400 ms with an empty Uid. The equality operator,
 * Equals and GetHashCode all work from the same three values. Clone copies them into a fresh
 * object, so the copy compares equal to its source.
 */
namespace Spark.Interop.MediaData
{
    using System;
    using Spark.Utils;

    /// <summary>
    /// Defines the parameters of a media frames presenter stream created by
    /// MediaFramesPresenter and its child objects
    /// </summary>
    public class MediaFramesPresenterStreamParameters : ICloneable
    {
        #region Constants

        /// <summary>
        /// Defaults used by the constructor; both lie inside the 0 to 15 second range the setters
        /// enforce, so a new object starts valid.
        /// </summary>
        public static readonly TimeSpan DEFAULT_MIN_FRAMES_QUEUE_LATENCY = TimeSpan.FromMilliseconds(150);
        public static readonly TimeSpan DEFAULT_MAX_FRAMES_QUEUE_LATENCY = TimeSpan.FromMilliseconds(400);
        /// <summary>
        /// Inclusive bounds checked by both latency setters; a value exactly equal to either bound,
        /// such as zero or 15 seconds, is stored as given.
        /// </summary>
        public static readonly TimeSpan MIN_FRAMES_QUEUE_LATENCY = TimeSpan.Zero;
        public static readonly TimeSpan MAX_FRAMES_QUEUE_LATENCY = TimeSpan.FromSeconds(15);

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Writes the fields directly instead of going through the setters, which changes nothing
        /// here because both defaults are already in range.
        /// </summary>
        public MediaFramesPresenterStreamParameters()
        {
            Uid = Guid.Empty;
            minFrameQueuesLatency = DEFAULT_MIN_FRAMES_QUEUE_LATENCY;
            maxFrameQueuesLatency = DEFAULT_MAX_FRAMES_QUEUE_LATENCY;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A unique identifier for the created stream object
        /// </summary>
        public Guid Uid { get; set; }

        private TimeSpan minFrameQueuesLatency;
        /// <summary>
        /// Minimum frames queue latency, a stream pauses output until queue contains media elapsed time of
        /// queue latency whan another frame arrives
        /// </summary>
        public TimeSpan MinFrameQueuesLatency
        {
            get { return minFrameQueuesLatency; }
            set
            {
                if (value < MIN_FRAMES_QUEUE_LATENCY || value > MAX_FRAMES_QUEUE_LATENCY)
                    minFrameQueuesLatency = MIN_FRAMES_QUEUE_LATENCY;
                else minFrameQueuesLatency = value;
            }
        }

        private TimeSpan maxFrameQueuesLatency;
        /// <summary>
        /// Maximum frames queue latency, a stream starts outputting a frame when queue contains media elapsed
        /// time of queue latency no earlier than when last frame arrived
        /// </summary>
        public TimeSpan MaxFrameQueuesLatency
        {
            get { return maxFrameQueuesLatency; }
            set
            {
                if (value < MIN_FRAMES_QUEUE_LATENCY || value > MAX_FRAMES_QUEUE_LATENCY)
                    maxFrameQueuesLatency = MAX_FRAMES_QUEUE_LATENCY;
                else maxFrameQueuesLatency = value;
            }
        }

        #endregion

        #region Overrided operators and methods

        public static bool operator ==(MediaFramesPresenterStreamParameters a, MediaFramesPresenterStreamParameters b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            // Casting to object makes these null tests compare references instead of calling this
            // operator again, which would recurse without end.
            if ((object)a == null || (object)b == null) return false;

            return a.Uid == b.Uid &&
                   a.minFrameQueuesLatency == b.minFrameQueuesLatency && a.maxFrameQueuesLatency == b.maxFrameQueuesLatency;
        }

        public static bool operator !=(MediaFramesPresenterStreamParameters a, MediaFramesPresenterStreamParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Comparing exact runtime types means an instance of a derived class never equals a
            // base instance, even when all three values match.
            if ((obj == null) || (GetType() != obj.GetType()))
                return false;

            MediaFramesPresenterStreamParameters parameters = (MediaFramesPresenterStreamParameters)obj;
            return (this == parameters);
        }

        public override int GetHashCode()
        {
            // Built from the same three values the equality operator compares, so objects that
            // compare equal always hash alike.
            return HashCodeHelper.GetHashCode(Uid, minFrameQueuesLatency, maxFrameQueuesLatency);
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Make a deep copy of the parameters object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Guid and TimeSpan are value types, so each assignment copies the value itself. The
            // setters re-check the range, but stored values already pass that check and are kept
            // unchanged.
            return new MediaFramesPresenterStreamParameters()
            {
                Uid = Uid,
                MinFrameQueuesLatency = minFrameQueuesLatency,
                MaxFrameQueuesLatency = maxFrameQueuesLatency
            };
        }

        #endregion
    }
}
