using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	/// <summary>
    /// Cias group resource.
    /// Use to aggregate sensors.
	/// </summary>
    public interface ICIASGroup : IResource
    {
        /// <summary>
        /// Gets the group unique identifier.
        /// </summary>
        string Id { get; }

        ICIASIP Ip { get; }

        IEnumerable<ICIASSensor> Sensors { get; }

    }
}
