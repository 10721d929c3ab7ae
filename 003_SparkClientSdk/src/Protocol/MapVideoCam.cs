using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
  /// <summary>
  /// Map's video cam.
  /// </summary>
  [ResourceType("videocam")]
  internal class MapVideoCam : MapDeviceFOV, IMapVideoCam
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MapVideoCam"/> class.
    /// </summary>
    /// <param name="resourcesFactory">
    /// The factory to use for the creation of this instance.
    /// </param> 
    public MapVideoCam(ResourcesFactory resourcesFactory) : base(resourcesFactory)
    {
    }

    /// <summary>
    /// Gets or sets the source that is source entity identifier for underlying device.
    /// </summary>
    [ElementName("sourceid")]
    public Guid SourceID
    {
      get
      {
        return GetElementValue(() => SourceID).ToSdkGuid();
      }

      set
      {
        SetElementValue(() => SourceID, value.ToSdkString());
      }
    }
  }
}
