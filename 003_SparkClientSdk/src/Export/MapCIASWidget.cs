/*
 * Adds a sensor type, stored as a sensortype element, to the CIAS map item it derives from.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{

    [ResourceType("CIASWidget")]
    internal class MapCIASWidget : MapCIAS, IMapCIASWidget
    {
        public MapCIASWidget(ResourcesFactory resourcesFactory):base(resourcesFactory) 
        {
        }

        #region SensorType

        [ElementName("sensortype")]
        public CIASSensorType SensorType
        {
            // When sensortype is absent, the getter converts the name of CIASSensorType.unknown,
            // the default passed here. The setter writes the string form of the value.
            get { return GetElementValue(() => SensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType(); }
            set { SetElementValue(() => SensorType, value.ToSdkString()); }
        }
        #endregion
    }
}
