/*
 * Concrete map resource registered under the "CIASRadar" type. It adds no members beyond a
 * constructor, so everything else comes from MapCIAS and MapDeviceFOV.
 */
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("CIASRadar")]
    internal class MapCIASRadar : MapCIAS, IMapCIASRadar
    {
        #region Public Constructors

        public MapCIASRadar(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion
    }
}
