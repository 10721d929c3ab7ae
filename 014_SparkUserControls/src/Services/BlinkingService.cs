namespace Spark.UserControls.Services
{
    /// <summary>
    /// The blinking service the video tiles are handed; the tiles call no member of it.
    /// </summary>
    public class BlinkingService : IBlinkingService
    {
    }
}
