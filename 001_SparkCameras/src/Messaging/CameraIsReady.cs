/*
 * Wraps one device Guid, fixed at construction by a private setter.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class CameraIsReady
    {
        public CameraIsReady(Guid deviceId)
        {
            DeviceId = deviceId;
        }

        public Guid DeviceId { get; private set; }
    }
}
