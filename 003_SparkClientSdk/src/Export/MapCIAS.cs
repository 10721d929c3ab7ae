/*
 * Abstract map device base for the CIAS barrier, radar and Sioux resources. It adds a sensor id
 * Guid on top of MapDeviceFOV.
 */
using System;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    internal abstract class MapCIAS : MapDeviceFOV, IMapCIAS
    {
        #region Public Constructors

        public MapCIAS(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region IMapCIAS Members

        [ElementName("sensorid")]
        public Guid SensorID
        {
            // Stored as text and converted with ToSdkGuid and ToSdkString.
            get { return GetElementValue(() => SensorID, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => SensorID, value.ToSdkString()); }
        }

        #endregion
    }
}
