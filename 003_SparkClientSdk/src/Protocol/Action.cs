#region Using Directives

using Spark.Client.Sdk.Protocol.Factories;

#endregion

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Class to manage actions and events.
    /// </summary>
    internal class Action : Resource, IAction
    {
        /// <summary>
        /// Constructor to create this resource.
        /// </summary>
        /// <param name="resourcesFactory">factory that creates resource objects</param>
        public Action(ResourcesFactory resourcesFactory) : base(resourcesFactory) {
        }
    }
}
