/*
 * Message pairing a device id with the recorded stream to play back; both Guids are fixed at
 * construction.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class SwitchToPlaybackRequested
    {
        public SwitchToPlaybackRequested(Guid deviceId, Guid recordedStreamUid)
        {
            DeviceId = deviceId;
            RecordedStreamUid = recordedStreamUid;
        }

        public Guid DeviceId { get; private set; }

        public Guid RecordedStreamUid { get; private set; }
    }
}
