using System.Windows.Media;
using Spark.Media;

namespace Spark.Interop.MediaSources
{
  //---------------------------------------------------------------------------
  // Converter classes
  //---------------------------------------------------------------------------

  /// <summary>
  /// Specialized converter class.
  /// </summary>
  internal static partial class Convert
  {
    /// <summary>
    /// Converts the specified .NET date time to an unmanaged one.
    /// </summary>
    /// <param name="ptr">Pointer to the target unmanaged object.</param>
    /// <param name="dateTime">.NET object to convert.</param>
    /// <returns>Pointer to the unmanaged object.</returns>
    public static unsafe Utils.Cpp.DateTime* ToDateTime(Utils.Cpp.DateTime* ptr, System.DateTime dateTime)
    {
      Utils.Cpp.DateTimeWrapper.Construct(ptr, dateTime.Ticks, (Utils.Cpp.DateTimeKind)dateTime.Kind);
      return ptr;
    }

    /// <summary>
    /// Converts the specified .NET time span to an unmanaged one.
    /// </summary>
    /// <param name="ptr">Pointer to the target unmanaged object.</param>
    /// <param name="timeSpan">.NET object to convert.</param>
    /// <returns>Pointer to the unmanaged object.</returns>
    public static unsafe Utils.Cpp.TimeSpan* ToTimeSpan(Utils.Cpp.TimeSpan* ptr, System.TimeSpan timeSpan)
    {
      Utils.Cpp.TimeSpanWrapper.Construct(ptr, timeSpan.Ticks);
      return ptr;
    }

    /// <summary>
    /// Converts the specified unmanaged time span to a .NET one.
    /// </summary>
    /// <param name="ptr">Unmanaged object to convert.</param>
    /// <returns>.NET object.</returns>
    public static unsafe System.TimeSpan ToTimeSpan(Utils.Cpp.TimeSpan* ptr)
    {
      return new System.TimeSpan(Utils.Cpp.TimeSpanWrapper.Ticks(ptr));
    }

    /// <summary>
    /// Converts a pixel format.
    /// </summary>
    /// <param name="pixelFormat">Pixel format to convert.</param>
    /// <returns>Converted pixel format.</returns>
    public static System.Windows.Media.PixelFormat ToPixelFormat(Spark.Media.PixelFormats pixelFormat)
    {
      // video pixel formats to surface (WPF) pixel formats
      switch (pixelFormat)
      {
      case Spark.Media.PixelFormats.Gray8:
        return System.Windows.Media.PixelFormats.Gray8;
      case Spark.Media.PixelFormats.Gray16:
        return System.Windows.Media.PixelFormats.Gray16;
      case Spark.Media.PixelFormats.Rgb24:
        return System.Windows.Media.PixelFormats.Rgb24;
      case Spark.Media.PixelFormats.Bgr24:
        return System.Windows.Media.PixelFormats.Bgr24;
      case Spark.Media.PixelFormats.Bgra32:
        return System.Windows.Media.PixelFormats.Bgra32;
      case Spark.Media.PixelFormats.Rgb48:
        return System.Windows.Media.PixelFormats.Rgb48;
      case Spark.Media.PixelFormats.Bgr32:
        return System.Windows.Media.PixelFormats.Bgr32;
      default:
        return System.Windows.Media.PixelFormats.Bgr24;
      }
    }

    /// <summary>
    /// Converts a pixel format.
    /// </summary>
    /// <param name="pixelFormat">Pixel format to convert.</param>
    /// <returns>Converted pixel format.</returns>
    public static Spark.Media.PixelFormats ToPixelFormat(System.Windows.Media.PixelFormat pixelFormat)
    {
      // surface (WPF) pixel formats to video pixel formats

      if (pixelFormat == System.Windows.Media.PixelFormats.Gray8)
        return Spark.Media.PixelFormats.Gray8;
      if (pixelFormat == System.Windows.Media.PixelFormats.Gray16)
        return Spark.Media.PixelFormats.Gray16;
      if (pixelFormat == System.Windows.Media.PixelFormats.Rgb24)
        return Spark.Media.PixelFormats.Rgb24;
      if (pixelFormat == System.Windows.Media.PixelFormats.Bgr24)
        return Spark.Media.PixelFormats.Bgr24;
      if (pixelFormat == System.Windows.Media.PixelFormats.Bgr32)
        return Spark.Media.PixelFormats.Bgr32;
      if (pixelFormat == System.Windows.Media.PixelFormats.Bgra32)
        return Spark.Media.PixelFormats.Bgra32;
      if (pixelFormat == System.Windows.Media.PixelFormats.Rgb48)
        return Spark.Media.PixelFormats.Rgb48;
      else
        return Spark.Media.PixelFormats.Bgr24;
    }
  }
}
