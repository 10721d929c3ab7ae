/*
 * Key codes count up from K_1 = 0, but explicit values leave gaps, so K_WIPER is 17 and K_JOG_NEXT
 * is 33.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
	internal enum VideotecDCZKeys
	{
		K_1 = 0,
		K_2,
		K_3,
		K_4,
		K_5,
		K_6,
		K_7,
		K_8,
		K_9,
		K_PREV,
		K_0,
		K_NEXT,
		K_FOCUS_NEAR,
		K_FOCUS_FAR,
		K_FOCUS_AUTO,
		K_PRESET,
		K_WASHER,
		K_WIPER,
		K_REC = 20,
		K_PATROL = 31,
		K_JOG_PREV,
		K_JOG_NEXT,
		K_F1 = 35,
		K_F2,
		K_F3,
		K_F4
	}
}
