using System;
using System.IO;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;

namespace Spark.Cameras.Export
{
    /// <summary>
    /// What one export task exports: a recorded stream of a device between two UTC times, with the download
    /// parameters of the export's format and the retry rules of its export process.
    /// </summary>
    public class ExportTaskParameters
    {
        public string ExportProcessName { get; set; }

        public string TaskId { get; set; }

        public IDevice Device { get; set; }

        public IRecordedStream RecordedStream { get; set; }

        public bool EnableVideoOverlay { get; set; }

        public ushort RetryAttemptsOnFailure { get; set; }

        public TimeSpan RetryInterval { get; set; }

        public DriveInfo DestinationDriveInfo { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public DownloadParameters DownloadParameters { get; set; }
    }
}
