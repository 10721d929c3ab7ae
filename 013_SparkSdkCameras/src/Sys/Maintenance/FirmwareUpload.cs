using System;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Maintenance
{
    [XmlRoot("response")]
    [XmlInclude(typeof(FirmwareUpload))]
    public class FirmwareUploadResponse : BaseResponse
    {
        public FirmwareUploadResponse()
        {
            FirmwareUpload = new FirmwareUpload();
        }

        [XmlElement("fwupload")]
        public FirmwareUpload FirmwareUpload { get; set; }
    }

    /// <summary>
    /// What the camera took from an uploaded firmware file: the version (and date) it will run after its reboot.
    /// </summary>
    [XmlRoot("fwupload")]
    public class FirmwareUpload
    {
        public FirmwareUpload()
        {
            Version = new Info.Version();
        }

        [XmlElement("version")]
        public Info.Version Version { get; set; }
    }

    /// <summary>
    /// Version, date and supported product of a firmware (read from a firmware file or from the camera).
    /// </summary>
    public class FirmwareInfo
    {
        public FirmwareInfo()
        {
            FirmwareVersion = string.Empty;
            FirmwareDate = DateTime.MinValue;
            SupportedProductCode = string.Empty;
        }

        public string FirmwareVersion { get; set; }
        public DateTime FirmwareDate { get; set; }
        public string SupportedProductCode { get; set; }

        public override string ToString()
        {
            return string.Format("Version: {0} Date: {1:yyyy-MM-dd}", FirmwareVersion, FirmwareDate);
        }

        public static bool operator ==(FirmwareInfo a, FirmwareInfo b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.FirmwareVersion == b.FirmwareVersion && a.FirmwareDate == b.FirmwareDate;
        }

        public static bool operator !=(FirmwareInfo a, FirmwareInfo b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return this == (FirmwareInfo)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(FirmwareVersion, FirmwareDate);
        }
    }

    /// <summary>
    /// How far a running firmware upgrade has got.
    /// </summary>
    public class FirmwareUpgradeProgress
    {
        public string CurrentOperation { get; set; }
        public byte Percentage { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}%", CurrentOperation, Percentage);
        }
    }
}
