/*
 * Pairs a device Guid with a WPF ImageSource snapshot. The constructor sets both, and each stays
 * publicly settable afterwards.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class NewThumbnailLiveSnapshotAvailable
    {
        public NewThumbnailLiveSnapshotAvailable(Guid deviceId, System.Windows.Media.ImageSource thumbnailLiveSnapshotStream)
        {
            DeviceId = deviceId;
            ThumbnailLiveSnapshotStream = thumbnailLiveSnapshotStream;
        }

        public Guid DeviceId { get; set; }

        public System.Windows.Media.ImageSource ThumbnailLiveSnapshotStream { get; set; }
    }
}
