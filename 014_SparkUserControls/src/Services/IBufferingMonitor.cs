using System;
using Spark.DAL.ObjectModel;

namespace Spark.UserControls.Services
{
    /// <summary>
    /// Which camera encoders are buffering recordings locally, and for which entity; the local buffering cache.
    /// </summary>
    public interface IBufferingMonitor : IDisposable
    {
        Boolean IsCleaningBufferingCache { get; }
        Boolean IsBufferingCacheEmpty { get; }

        void NotifyBufferingForCameraEncoderStarted(Guid cameraEncoderId, Object bufferingEntity);
        void NotifyBufferingForCameraEncoderStarted(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity);
        void NotifyBufferingForCameraEncoderEnded(Guid cameraEncoderId, Object bufferingEntity);
        void NotifyBufferingForCameraEncoderEnded(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity);

        Boolean IsBufferingRunningForCameraEncoder(Guid cameraEncoderId);
        Boolean IsBufferingRunningForCameraEncoder(MediaSourceEncoder mediaSourceEncoder);
        Boolean IsBufferingRunningForCameraEncoderOnThisEntity(Guid cameraEncoderId, Object bufferingEntity);
        Boolean IsBufferingRunningForCameraEncoderOnThisEntity(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity);
        Boolean IsBufferingRunningForCameraEncoderOnAnotherEntity(Guid cameraEncoderId, Object bufferingEntity);
        Boolean IsBufferingRunningForCameraEncoderOnAnotherEntity(MediaSourceEncoder mediaSourceEncoder, Object bufferingEntity);

        void StartCleaningBufferingCache();
        void AbortCleaningBufferingCache();
    }
}
