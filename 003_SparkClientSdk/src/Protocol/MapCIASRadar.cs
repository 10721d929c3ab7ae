/*
 * Concrete map resource tagged "CIASRadar"; it adds nothing beyond the MapCIAS members.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Windows;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("CIASRadar")]
    internal class MapCIASRadar : MapCIAS, IMapCIASRadar
    {
        public MapCIASRadar(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
    }
}
