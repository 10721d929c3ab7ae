/*
 * Binds the "auxinput" resource type to the Aux base and adds no members, so all behaviour comes
 * from Aux.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("auxinput")]
    internal class AuxInput : Aux, IAuxInput
    {
        #region Constructors

        public AuxInput(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion
    }
}
