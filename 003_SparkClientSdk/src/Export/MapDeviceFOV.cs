/*
 * Extends MapDevice with a field-of-view shape read as the complex shape element; the explicit
 * IMapDeviceFOV.Shape repeats the lookup instead of returning the public property.
 */
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Export
{
    internal abstract class MapDeviceFOV : MapDevice, IMapDeviceFOV
    {
        public MapDeviceFOV(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("shape")]
        public MapShape Shape
        {
            get { return GetComplexElement<MapShape>(() => Shape); }
        }

        IMapShape IMapDeviceFOV.Shape
        {
            get { return GetComplexElement<MapShape>(() => Shape); }
        }
    }
}
