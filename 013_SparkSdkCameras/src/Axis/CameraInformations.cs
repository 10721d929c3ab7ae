/*
 * Holds one camera's identifier together with its image size and view area, as plain settable
 * values with no logic of their own.
 */
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Spark.Sdk.Cameras.VirtualPtz;

namespace Spark.Sdk.Cameras.Axis
{
  internal class CameraInformations
  {
    public string Id
    {
      get;
      set;
    }

    public Size ImageSize
    {
      get;
      set;
    }

    public ViewArea ViewArea
    {
      get;
      set;
    }

  }
}
