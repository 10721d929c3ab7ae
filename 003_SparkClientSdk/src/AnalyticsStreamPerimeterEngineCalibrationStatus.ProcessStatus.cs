/*
 * Lists the calibration states that an analytics perimeter stream's engine reports.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public enum AnalyticsStreamPerimeterEngineCalibrationStatus
	{
		Starting,
		Aborted,
		Completed,
		Running,
		Unknown,
	}
}
