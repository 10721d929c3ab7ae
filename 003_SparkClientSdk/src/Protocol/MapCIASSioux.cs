/*
 * Concrete map resource tagged "CIASSioux"; it adds nothing beyond the MapCIAS members.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Windows;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("CIASSioux")]
    internal class MapCIASSioux : MapCIAS, IMapCIASSioux
    {
        public MapCIASSioux(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
    }
}
