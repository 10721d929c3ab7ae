/*
 * Wraps one device Guid, set once in the constructor and read-only from outside.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class CameraIsUnreachable
    {
        public CameraIsUnreachable(Guid deviceId)
        {
            DeviceId = deviceId;
        }

        public Guid DeviceId { get; private set; }
    }
}
