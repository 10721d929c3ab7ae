using System;

namespace Spark.Client.Sdk.Export
{
  /// <summary>
  /// Represents an action resource.
  /// </summary>
  internal class Action: Resource, IAction
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Action"/> class.
    /// </summary>
    /// <param name="resourcesFactory">The <see cref="Spark.Export.Factories.ResourcesFactory"/> instance used by this resource.</param>
    public Action(Spark.Client.Sdk.Export.Factories.ResourcesFactory resourcesFactory)
      : base(resourcesFactory)
    {
    }
  }
}
