/*
 * Extends MapCIAS with a read-write sensor type that is stored as a string element and converted
 * to and from CIASSensorType.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Utils.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("CIASWidget")]
    internal class MapCIASWidget : MapCIAS, IMapCIASWidget
    {
        public MapCIASWidget(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// The type of sensor Ex: optical/thermal.
        /// </summary>
        [ElementName("sensortype")]
        public CIASSensorType SensorType
        {
            get
            {
                // When the element is missing, the "unknown" enum name is used as the default
                // before conversion.
                return GetElementValue(() => SensorType, CIASSensorType.unknown.ToString()).ToSdkCIASSensorType();
            }
            set
            {
                SetElementValue(() => SensorType, value.ToSdkString());
            }
        }
    }
}
