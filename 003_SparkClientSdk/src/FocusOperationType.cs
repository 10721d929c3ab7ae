/*
 * Focus commands, where None is 0 and so is the default.
 */
namespace Spark.Client.Sdk
{
	public enum FocusOperationType
	{
		None,
		AutoFocus,
		FocusIn,
		FocusOut,
		FocusStop,
		FocusMore,
		FocusLess,
	}
}
