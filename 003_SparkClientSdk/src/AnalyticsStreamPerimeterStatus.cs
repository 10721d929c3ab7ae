/*
 * Lists the states of a perimeter stream, and Description attributes give their text forms.
 */
#pragma warning disable 1591

using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum AnalyticsStreamPerimeterStatus
	{
		[Description("STOPPED")]
		Stopped,

		[Description("STRM_NOT_AVAILABLE")]
		StreamNotAvailable,

		[Description("CRITICAL")]
		Critical,

		[Description("STARTING")]
		Starting,

		[Description("RUNNING")]
		Running,

		[Description("LEARNING")]
		Learning,

		[Description("UNKNOW")]
        Unknown,
        // members that callers in other parts use
        Unconfigured,
        /// <summary>
        /// Unconfigured has no Description and takes the next value, 7, while NotAvailable shares
        /// value 1 with StreamNotAvailable.
        /// </summary>
        NotAvailable = StreamNotAvailable,

	}
}
