using System;

namespace Spark.Cameras
{
    /// <summary>
    /// A camera firmware version and its date, as the catalogue states the latest tested one.
    /// </summary>
    public class CameraFirmwareVersion
    {
        public CameraFirmwareVersion()
            : this(string.Empty, DateTime.MinValue)
        {
        }

        public CameraFirmwareVersion(string version, DateTime date)
        {
            Version = version;
            Date = date;
        }

        public string Version { get; set; }

        public DateTime Date { get; set; }

        public override string ToString()
        {
            return Version;
        }
    }
}
