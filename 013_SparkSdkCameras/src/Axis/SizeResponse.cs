/*
 * Response object carrying a single size, created up front so Size is not null on a fresh
 * instance.
 */
using Spark.Sdk.Cameras.VirtualPtz;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Axis
{
  internal class SizeResponse : BaseResponse
  {
    public SizeResponse()
    {
      Size = new Size();
    }

    public Size Size
    {
          get;
          set;
    }
  }
}
