/*
 * Wraps a dictionary keyed by Guid whose values are tuples of a Guid, a string and a
 * CameraFirmwareVersion. The constructor stores the given dictionary reference without copying it.
 */
using System;
using System.Collections.Generic;

namespace Spark.Cameras.Messaging
{
    public class IncompatibleCamerasDetectedMessage
    {
      public IncompatibleCamerasDetectedMessage(Dictionary<Guid, Tuple<Guid, string, CameraFirmwareVersion>> incompatibleCamerasDictionary)
        {
            IncompatibleCamerasDictionary = incompatibleCamerasDictionary;
        }

      public Dictionary<Guid, Tuple<Guid, string, CameraFirmwareVersion>> IncompatibleCamerasDictionary { get; set; }
    }
}
