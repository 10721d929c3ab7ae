/*
 * Message carrying one device id, fixed at construction and not changeable afterward.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class SwitchToLiveRequested
    {
        public SwitchToLiveRequested(Guid deviceId)
        {
            DeviceId = deviceId;
        }

        public Guid DeviceId { get; private set; }
    }
}
