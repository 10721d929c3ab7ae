/*
 * Encoder qualities selectable on the command line. The values are explicit and not sequential, so
 * conversions must use the stated numbers rather than member order.
 */
namespace Spark.Client.Utils.CommandLineHelpers
{
    /// <summary>
    /// <see cref="MediaSourceEncoderType"/>
    /// </summary>
    public enum CmdLineMediaSourceEncoderType
    {
        LiveHighQuality = 15,

        LiveMediumQuality = 5,
        LiveLowQuality = 0,
        LiveFloatingWindow = 10,

        RecordedHighQuality = 40,
        RecordedLowQuality = 35,
        RecordedThumbnail = 30,
        LiveAuto = 50
    }
}
