namespace Spark.UserControls
{
    /// <summary>
    /// Watches the rendering performances of the video tiles.
    /// </summary>
    public interface IRenderingPerfomanceMonitor
    {
        bool IsRenderingOverloaded { get; }
    }
}
