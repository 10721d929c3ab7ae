/*
 * Pairs a device Guid with a flag telling whether that device is recording; both stay publicly
 * settable.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class CameraRecordingStatus
    {
        public CameraRecordingStatus(Guid deviceId, bool isInRecording)
        {
            DeviceId = deviceId;
            IsInRecording = isInRecording;
        }

        public Guid DeviceId { get; set; }
        public bool IsInRecording { get; set; }
    }
}
