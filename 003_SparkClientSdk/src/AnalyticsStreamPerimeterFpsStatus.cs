#pragma warning disable 1591

using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum AnalyticsStreamPerimeterFpsStatus
	{
		[Description("OPTIMAL")]
		Optimal,

		[Description("CRITICAL")]
		Critical,

		[Description("UNKNOW")]
        Unknown,
        // members that callers in other parts use
        Correct = Optimal,
	}
}
