/*
 * Concrete map resource tagged "CIASBarrier"; it adds nothing beyond the MapCIAS members.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Windows;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("CIASBarrier")]
    internal class MapCIASBarrier : MapCIAS, IMapCIASBarrier
    {
        public MapCIASBarrier(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
    }
}
