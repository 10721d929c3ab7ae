/*
 * Export state of a device; Unknown is 0, the enum's default value.
 */
namespace Spark.Client.Presentation.ComponentModel
{
    internal enum DeviceExportStatus
    {
        Unknown,
        RecordingsAvailable,
        NoRecordedStreams,
        NoRecordingsAvailable,
        RecordedStreamsNodesDisconnected,
        NoExportPrivileges
    }
}
