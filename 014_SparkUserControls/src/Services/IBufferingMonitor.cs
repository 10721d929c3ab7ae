using System;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// Keeps track of the encoders (streams) whose recordings are being buffered, and by which tile.
    /// </summary>
    public interface IBufferingMonitor : IDisposable
    {
        void NotifyBufferingForCameraEncoderStarted(Guid cameraEncoderId, Object bufferingEntity);

        void NotifyBufferingForCameraEncoderEnded(Guid cameraEncoderId, Object bufferingEntity);

        Boolean IsBufferingRunningForCameraEncoder(Guid cameraEncoderId);

        Boolean IsBufferingRunningForCameraEncoderOnThisEntity(Guid cameraEncoderId, Object bufferingEntity);

        Boolean IsBufferingRunningForCameraEncoderOnAnotherEntity(Guid cameraEncoderId, Object bufferingEntity);
    }
}
