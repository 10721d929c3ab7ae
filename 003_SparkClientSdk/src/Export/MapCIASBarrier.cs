/*
 * Concrete map resource registered under the "CIASBarrier" type. It adds no members beyond a
 * constructor, so everything else comes from MapCIAS and MapDeviceFOV.
 */
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("CIASBarrier")]
    internal class MapCIASBarrier : MapCIAS, IMapCIASBarrier
    {
        #region Public Constructors

        public MapCIASBarrier(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion
    }
}
