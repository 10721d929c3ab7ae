namespace Spark.Media
{
    /// <summary>
    /// Pixel formats of the frames a media pipeline decodes.
    /// </summary>
    public enum PixelFormats
    {
        None = -1,
        Gray8 = 0,
        Gray16,
        Rgb24,
        Bgr24,
        Bgra32,
        Bgr32,
        Rgb48
    }
}
