namespace Spark.Interop.MediaSources
{
  public static partial class UnmanagedLogInitializer
  {
    /// <summary>
    /// Starts the native log of the application under the folder.
    /// </summary>
    public static void Initialize(string folder, string applicationName, string productName)
    {
      Spark.Interop.MediaSources.Wrapper.UnmanagedLogInitializerWrapper.Initialize(folder, applicationName, productName);
    }
  }
}
