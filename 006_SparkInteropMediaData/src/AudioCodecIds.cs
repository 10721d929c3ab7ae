/*
 * Audio codec identifiers, where the None alias shares NONE's value of zero.
 */
namespace Spark.Interop.MediaData
{
    public enum AudioCodecIds
    {
        NONE = 0,
        COPY = 1,
        PCM = 2,
        AAC = 3,

        None = NONE,
    }
}
