using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>Represents a map video camera resource received from the server.</summary>
    [ResourceType("videocam")]
    internal class MapVideoCam : MapDeviceFOV, IMapVideoCam
    {
        public MapVideoCam(ResourcesFactory resourcesFactory) : base(resourcesFactory) { }

        /// <summary>Getter and setter for the 'sourceid' element of the resource.</summary>
        [ElementName("sourceid")]
        public Guid SourceID
        {
            get { return GetElementValue(() => SourceID).ToSdkGuid(); }
            set { SetElementValue(() => SourceID, ((Guid)value).ToSdkString()); }
        }
    }
}
