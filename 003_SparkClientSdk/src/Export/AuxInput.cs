/*
 * Registers the "auxinput" resource type as an Aux subtype that adds nothing beyond its
 * constructor.
 */
using log4net;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
	[ResourceType("auxinput")]
	internal class AuxInput : Aux, IAuxInput
	{
		public AuxInput(ResourcesFactory resourcesFactory)
			: base(resourcesFactory)
		{
		}
	}
}
