/*
 * Abstract map device with a field-of-view shape. It adds the "shape" complex element as a
 * MapShape and exposes the same object through IMapDeviceFOV.Shape, typed as IMapShape. The CIAS
 * device classes build on it.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Windows;

    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    internal abstract class MapDeviceFOV : MapDevice, IMapDeviceFOV
    {
        public MapDeviceFOV(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("shape")]
        public MapShape Shape
        {
            get
            {
                return this.GetComplexElement<MapShape>(() => this.Shape);
            }
        }

        #region ISDKMapDeviceFOV Members

        IMapShape IMapDeviceFOV.Shape
        {
            get
            {
                return this.Shape;
            }
        }
        #endregion //ISDKMapDeviceFOV Members
    }
}
