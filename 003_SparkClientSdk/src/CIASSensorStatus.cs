/*
 * Names the states that a CIAS sensor reports, and each Description gives the lowercase text form.
 */
#pragma warning disable 1591
using System.ComponentModel;

namespace Spark.Client.Sdk
{
	public enum CIASSensorStatus
	{
		[Description("connected")]
		Connected,

		[Description("prealarm")]
		Prealarm,

		[Description("alarm")]
		Alarm,

		[Description("tamper")]
		Tamper,

		[Description("fault")]
		Fault,

		[Description("noanswer")]
		Noanswer,

		[Description("fenceclimb")]
		Fenceclimb,

		[Description("fencealarm")]
		Fencealarm,

		[Description("fenceprealarm")]
		Fenceprealarm,

		[Description("cutalarm")]
		Cutalarm,

		[Description("cutprealarm")]
		Cutprealarm,

		[Description("pinpoint")]
		Pinpoint,

		[Description("unknown")]
		Unknown,
		// members that callers in other parts use
		InputAlarmStatus,
		/// <summary>
		/// InputAlarmStatus is 13 and the two synthetic members are 14 and 15; none of them carries
		/// a Description.
		/// </summary>
		SyntheticAlarmDual2,
		SyntheticAlarmDual3,
		/// <summary>
		/// Each alias below shares its target's value, so Online, Connection and Connected are all
		/// 0 and compare equal.
		/// </summary>
		Alarmed = Alarm,
		Connection = Connected,
		CutAlarmStatus = Cutalarm,
		FenceAlarmStatus = Fencealarm,
		NoAnswer = Noanswer,
		Online = Connected,
		PreAlarm = Prealarm,
		PreAlarmed = Prealarm,
		ReportPinPoint = Pinpoint,
	}
}
