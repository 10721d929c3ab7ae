/*
 * H.264 preset names: None is zero, then Placebo is one, up to Ultrafast at ten.
 */
namespace Spark.Interop.MediaData
{
    public enum H264Presets
    {
        None = 0,
        Placebo,
        Veryslow,
        Slower,
        Slow,
        Medium,
        Fast,
        Faster,
        Veryfast,
        Superfast,
        Ultrafast
    }
}
