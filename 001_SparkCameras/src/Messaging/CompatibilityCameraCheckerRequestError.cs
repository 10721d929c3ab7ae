/*
 * Holds the sequence of CameraFirmwareVersion entries passed to the constructor. It stores the
 * reference itself, so the sequence is not copied or enumerated.
 */
using System.Collections.Generic;

namespace Spark.Cameras.Messaging
{
    public class CompatibilityCameraCheckerRequestError
    {
        public CompatibilityCameraCheckerRequestError(IEnumerable<CameraFirmwareVersion> devicesInErrorList)
        {
            DevicesInErrorList = devicesInErrorList;
        }
        public IEnumerable<CameraFirmwareVersion> DevicesInErrorList { get; set; }
    }
}
