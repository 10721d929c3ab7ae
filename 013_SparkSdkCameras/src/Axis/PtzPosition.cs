/*
 * Describes a pan, tilt and zoom position with its allowed limits, and wraps one in a response
 * object that starts with a default position.
 */
using Spark.Sdk.Cameras.VirtualPtz;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Axis
{
  internal class PtzPosition
  {
    /// <summary>
    /// Defaults give a centred position, with pan and tilt at 0 inside -180 to 180 and zoom at 1
    /// inside 1 to 9999; nothing here clamps later values to these limits.
    /// </summary>
    public PtzPosition()
    {
      Pan = 0.0;
      MinPan = -180.0;
      MaxPan = 180.0;

      Tilt = 0.0;
      MinTilt = -180.0;
      MaxTilt = 180.0;

      Zoom = 1;
      MinZoom = 1;
      MaxZoom = 9999;
    }

    public double Pan
    {
      get;
      set;
    }

    public double MinPan
    {
      get;
      set;
    }

    public double MaxPan
    {
      get;
      set;
    }

    public double Tilt
    {
      get;
      set;
    }

    public double MinTilt
    {
      get;
      set;
    }

    public double MaxTilt
    {
      get;
      set;
    }

    public int Zoom
    {
      get;
      set;
    }

    public int MinZoom
    {
      get;
      set;
    }

    public int MaxZoom
    {
      get;
      set;
    }
  }

  internal class PtzPositionResponse : BaseResponse
  {
    public PtzPositionResponse()
    {
      // Creating a default position means Position is not null on a fresh response until a caller
      // sets it otherwise.
      Position = new PtzPosition();
    }

    public PtzPosition Position
    {
          get;
          set;
    }
  }
}
