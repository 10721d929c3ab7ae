using System.Xml.Serialization;

namespace Spark.Interop.MediaSources
{
  /// <summary>
  /// The FFmpeg configuration
  /// </summary>
  public class FFmpegConfiguration
  {
    public FFmpegLogLevel LogLevel = FFmpegLogLevel.Disabled;
  };
}
