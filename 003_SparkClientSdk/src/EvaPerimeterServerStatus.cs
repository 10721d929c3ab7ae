#pragma warning disable 1591

using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum EvaPerimeterServerStatus
	{
		[Description("UNREACHABLE")]
		Unreachable,

		[Description("AVAILABLE")]
		Available,

		[Description("LOST")]
		Lost,
		// members that callers in other parts use
		Running = Available,
	}
}
