using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Spark.Utils.Cpp;

namespace Spark.Interop.MediaSources
{
  #region FFmpeg configuration
  static class FFmpegConfigurationInitializer
  {
    public static FFmpegConfiguration Configuration
    {
        get { return configuration; }
    }

    public static bool IsInitialized
    {
        get { return isInitialized; }
    }

    public static void Initialize(
      String ffmpegConfigurationFilename)
    {
      XmlSerializer serializer = null;
      FileStream fileStream = null;
      if (!isInitialized)
      {
          try
          {
              serializer = new XmlSerializer(typeof(FFmpegConfiguration));
              // load the configuration
              fileStream = new FileStream(ffmpegConfigurationFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
              configuration = serializer.Deserialize(fileStream) as FFmpegConfiguration;
              // we are done with that
              isInitialized = true;
              fileStream.Close();
          }
          catch (Exception)
          {
              // just use the null configuration
              configuration = new FFmpegConfiguration();
          }
          finally
          {
              if (fileStream != null)
                  fileStream.Close();
          }

          // initialize the native code with the log level
          FFmpegInitializer.Initialize((int)configuration.LogLevel);
      }
    }

    private static bool isInitialized = false;
    private static FFmpegConfiguration configuration = null;
  };
  #endregion
  //===========================================================================
  // UnmanagedLogInitializer
  //---------------------------------------------------------------------------
  #region UnmanagedLogInitializer
  /// <summary>
  /// Initializer class for the unmanaged log object.
  /// </summary>
  public static partial class UnmanagedLogInitializer
  {
    /// <summary>
    /// Initializes the unmanaged log objects.
    /// </summary>
    public static void Initialize()
    {
      string pathToLogFile = "";

      UnmanagedLogInitializer.Initialize(
        pathToLogFile,
        pathToLogFile,
        pathToLogFile);
    }

    /// <summary>
    /// Stores whether the unmanaged log object is initialized.
    /// </summary>
    public static bool IsInitialized
    { get { return Spark.Interop.MediaSources.Wrapper.UnmanagedLogInitializerWrapper.IsInitialized(); } }
  }
  #endregion
}
