#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum DayNames
	{
		Everyday=1,
        Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday =0,
		// members that callers in other parts use
		All = Everyday,

	}
}
