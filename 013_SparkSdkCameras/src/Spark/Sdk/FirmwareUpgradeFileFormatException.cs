/*
 * A FormatException that also carries the name of the firmware upgrade file whose format was
 * wrong. Constructors that take no filename set Filename to an empty string rather than leaving it
 * null. Filename has a private setter and can only be given through a constructor.
 */
using System;

namespace Spark.Sdk {
    /// <summary>
    /// FirmwareUpgradeFileFormatException, used to signal that the firmware upgrade file has a wrong file format.
    /// </summary>
    public class FirmwareUpgradeFileFormatException : FormatException {
        public FirmwareUpgradeFileFormatException() : base() {
            Filename = string.Empty;
        }
        
        public FirmwareUpgradeFileFormatException(string message) : base(message) {
            Filename = string.Empty;
        }
        
        public FirmwareUpgradeFileFormatException(string message, Exception innerException) : base(message, innerException) {
            Filename = string.Empty;
        }
        
        public FirmwareUpgradeFileFormatException(string message, string filename) : base(message) {
            Filename = filename;
        }
        
        public FirmwareUpgradeFileFormatException(string message, string filename, Exception innerException) : base(message, innerException) {
            Filename = filename;
        }
        
        public string Filename { get; private set; }
    }
}
