/*
 * License states, where Description attributes give each one's text form.
 */
#pragma warning disable 1591

using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum EvaPerimeterLicenseStatus
	{
		[Description("UNKNOWN")]
		Unknown,

		[Description("NOT_AVAILABLE")]
		NotAvailable,

		[Description("EXPIRED")]
		Expired,

		[Description("AVAILABLE")]
		Available,
		// members that callers in other parts use
		Licensed = Available,
		/// <summary>
		/// Licensed, Valid and NotLicensed share values 3, 3 and 1 with existing members, so they
		/// compare equal.
		/// </summary>
		NotLicensed = NotAvailable,
		Valid = Available,
	}
}
