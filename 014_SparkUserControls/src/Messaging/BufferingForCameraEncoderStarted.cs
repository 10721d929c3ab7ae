using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message for fact that buffering for camera was started
    /// </summary>
    public class BufferingForCameraEncoderStarted
    {
        /// <summary>
        /// Initialize the class instance.
        /// </summary>
        /// <param name="cameraEncoderId">CameraMediaSource ID.</param>
        /// <param name="bufferingEntity">Buffering to cache object result.</param>
        public BufferingForCameraEncoderStarted(Guid cameraEncoderId, object bufferingEntity)
        {
            MediaSourceEncoderId = cameraEncoderId;
            BufferingEntity = bufferingEntity;
        }

        public Guid MediaSourceEncoderId { get; private set; }

        public object BufferingEntity { get; private set; }
    }
}
