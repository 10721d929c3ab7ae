/*
 * Message asking for instant replay of one recorded stream of a device. The two ids are fixed,
 * while the zoomed top-left point and the zoom level can still be adjusted after construction.
 */
using System;
using System.Windows;

namespace Spark.UserControls.Messaging
{
    public class SwitchToInstantReplayRequest
    {
        public SwitchToInstantReplayRequest(Guid deviceUid, Guid recordedStreamUid, Point topLeftZoommed, double zoomLevel)
        {
            DeviceUid = deviceUid;
            RecordedStreamUid = recordedStreamUid;
            TopLeftZoommed = topLeftZoommed;
            ZoomLevel = zoomLevel;
        }

        public Guid DeviceUid { get; private set; }

        public Guid RecordedStreamUid { get; private set; }

        public Point TopLeftZoommed { get; set; }

        public double ZoomLevel { get; set; }
    }
}
