/*
 * Grades a perimeter stream's resolution, and each Description attribute gives that state's text
 * form.
 */
#pragma warning disable 1591

using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum AnalyticsStreamPerimeterResolutionStatus
	{
		[Description("HIGH")]
		High,

		[Description("OPTIMAL")]
		Optimal,

		[Description("LOW")]
		Low,

		[Description("CRITICAL")]
		Critical,

		[Description("UNKNOW")]
        Unknown,
        // members that callers in other parts use
        Correct = Optimal,
        /// <summary>
        /// Correct, HighResolution and LowResolution reuse existing values, so they compare equal
        /// and a single switch cannot list both names.
        /// </summary>
        HighResolution = High,
        LowResolution = Low,
	}
}
