/*
 * Message that bundles the state needed to open a camera playback snapshot: the camera, encoder
 * id, timestamp, the current recording with the recording list, and the zoom origin and level. The
 * constructor stores each argument unchanged and every property stays settable, so sender and
 * receivers share the same list instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Spark.Client.Sdk;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls.Messaging
{
    public class ActivateCameraPlaybackSnapshot
    {
        public ActivateCameraPlaybackSnapshot(IDevice camera, Guid encoderUid, DateTime timestamp, Recording recording, Point topLeftZoommed, double zoomLevel, List<RecordingViewModel> recordings)
        {
            Camera = camera;
            EncoderUid = encoderUid;
            Timestamp = timestamp;
            Recording = recording;
            TopLeftZoommed = topLeftZoommed;
            ZoomLevel = zoomLevel;
            Recordings = recordings;
        }

        public IDevice Camera { get; set; }

        public Guid EncoderUid { get; set; }

        public DateTime Timestamp { get; set; }

        public Recording Recording { get; set; }

        public List<RecordingViewModel> Recordings { get; set; }

        public Point TopLeftZoommed { get; set; }

        public double ZoomLevel { get; set; }
    }
}
